/*
 * Shows a percentage on a filled Image: each frame the fill amount is set to targetProcess / 100,
 * which starts at 100 and which SetTargetProcess changes only to values from 0 to 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI {
    public class CircleProcess : MonoBehaviour {
        [SerializeField]
        private float speed;
        [SerializeField]
        private Transform process;
        public int targetProcess { get; set; }
        private float currentAmout;

        void Awake() {
            targetProcess = 100;
        }

        void Update() {
            process.GetComponent<Image>().fillAmount = targetProcess / 100f;
        }

        public void SetTargetProcess(int target) {
            if (target >= 0 && target <= 100) {
                targetProcess = target;
            }
        }
    }
}
