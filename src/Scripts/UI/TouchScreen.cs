/*
 * Turns a press on this UI object into game messages: during Playing it sends SCREEN_TOUCHED, and
 * while paused the press switches the game to Playing and sends GAME_PLAYING followed by
 * SCREEN_TOUCHED.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Scripts.Core.Message;

namespace Scripts.UI {
    public class TouchScreen : MonoBehaviour, IPointerDownHandler {

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }


        public void OnPointerDown(PointerEventData eventData) {
            if (GameManager.Instance.CurrentState == GameManager.GameState.Playing) {
                
                MessageHandler.Instance.notify(Messages.SCREEN_TOUCHED);
            }
            // Checked after the Playing branch, so a press that unpauses sends SCREEN_TOUCHED only
            // once.
            if (GameManager.Instance.CurrentState == GameManager.GameState.Pause) {
                GameManager.Instance.CurrentState = GameManager.GameState.Playing;
                MessageHandler.Instance.notify(Messages.GAME_PLAYING);
                MessageHandler.Instance.notify(Messages.SCREEN_TOUCHED);
            }
        }
    }
}
