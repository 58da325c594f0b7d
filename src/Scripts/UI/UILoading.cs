/*
 * Startup screen that shows the version code and switches to SceneMain after half a second.
 */
using Scripts.Core.Scene;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UILoading : MonoBehaviour
    {
        public Text _versionCode;

        void Start()
        {
            StartCoroutine(ChangeToMainScene());
            _versionCode.text = "version " + GameManager.Instance.VersionCode;
        }

        void Update()
        {

        }

        private IEnumerator ChangeToMainScene()
        {
            // Waits half a second of scaled game time before asking ScenesManager for SceneMain.
            yield return new WaitForSeconds(0.5f);
            ScenesManager.Instance.ChangeScene("SceneMain");
        }
    }
}
