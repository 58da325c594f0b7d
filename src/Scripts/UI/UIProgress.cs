/*
 * Loading screen that fills a bar and a percentage text over _countDown seconds while the wing
 * images flap in a loop. When progress reaches 1 it switches to SceneMain. The bar's width at
 * Start is taken as its full length, and Update rescales the width from that value every frame.
 */
using Scripts.Core.Scene;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Scripts.UI
{
    public class UIProgress : MonoBehaviour
    {
        public GameObject _ball;
        public Image _progressBar;
        private float _progress;
        private float _progressBarLength;
        public Text _progressText;
        public float _ballPositionX;
        public float _countDown = 2;
        public Image[] _wings;
        // Use this for initialization
        void Start()
        {
            _progressBarLength = _progressBar.GetComponent<RectTransform>().sizeDelta.x;
            for (int i = 0; i < _wings.Length; i++)
            {
                Sequence resetSequence = DOTween.Sequence();
                _wings[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                resetSequence.Append(_wings[i].transform.DOLocalRotate(new Vector3(0, 0, 120), 0.1f, RotateMode.Fast));
                resetSequence.Append(_wings[i].transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f, RotateMode.Fast));
                resetSequence.Play();
                // Each wing rotates to 120 degrees in 0.1 s and back to 0 in 0.2 s, and -1 repeats
                // this forever.
                resetSequence.SetLoops(-1);
            }
        }
        // Update is called once per frame
        void Update()
        {
            // With _countDown at 2, each second adds 0.5, so after 1 s the bar is half its full
            // width. The label shows the value as a percentage with one decimal place.
            _progress += Time.deltaTime / _countDown;
            _progressBar.GetComponent<RectTransform>().sizeDelta = new Vector2(_progress * _progressBarLength, _progressBar.GetComponent<RectTransform>().sizeDelta.y);
            _progressText.text = string.Format("加载完成{0:P1}", _progress);
            if (_progress >= 1)
            {
                ScenesManager.Instance.ChangeScene("SceneMain", null);
            }
        }
    }
}
