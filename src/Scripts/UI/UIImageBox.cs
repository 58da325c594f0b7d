/*
 * Popup that displays an image loaded by path at its native pixel size, and closes itself when the
 * close button is clicked.
 */
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIImageBox : MonoBehaviour
    {
        public Image _image;
        public Button _btnClose;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        void Update()
        {

        }

        public void SetImage(string path)
        {
            _image.GetComponent<Image>().SetImage(path);
            // Resizes the Image to the loaded sprite's own pixel dimensions.
            _image.SetNativeSize();
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }
        
    }
}
