/*
 * Coin reward popup whose close button, wired in Start, destroys it immediately.
 */
using _2048Base;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UINewUserReward : MonoBehaviour {
        public Button _btnClose;
        public Text _coinCount;
        // Use this for initialization
        void Start () {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }
	// Update is called once per frame
	void Update () {
		
	}

        void OnDestroy()
        {
    }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }
        public void SetCoinCount(int count)
        {
            // Prefixes the amount, so a count of 30 shows "x 30".
            _coinCount.text = string.Format("x {0}",count);
        }
    }
}
