/*
 * Loading spinner that turns a ring every frame and removes itself after three seconds. If a
 * message was set, it then shows that message in a message box.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UILoadProgress : MonoBehaviour
    {

        public Image _loadingRing;
        public float _time;
        public float _speed = 6.0f;
        private string _msg = string.Empty;

        // Use this for initialization
        void Start()
        {
            Debug.LogWarning("unity_purchase_show_loading");
            StartCoroutine("TimeOutCallback");
        }

        // Update is called once per frame
        void Update()
        {
            // A negative z angle turns the ring clockwise. With the default _speed of 6 that is
            // 300 degrees per second, whatever the frame rate.
            _loadingRing.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * _speed * 50));
        }


        public void SetMessage(string msg)
        {
            _msg = msg;
        }

        private IEnumerator TimeOutCallback()
        {
            Debug.LogWarning("unity_purchase_timeoutin");
            yield return new WaitForSeconds(3);
            Debug.LogWarning("unity_purchase_timeoutout");
            DestroyImmediate(this.gameObject);
            // An empty message, the default, means the spinner closes without showing anything.
            if (_msg != string.Empty)
            {
                WindowManager.Instance.ShowMessageBox(_msg);
            }

        }
    }
}
