/*
 * Acts as a top or bottom wall that follows the camera's x each physics step, except in Restart or
 * Dead. When the ball hits it outside MissionWinning, it sets the fade flag on each of the ball's
 * active trails. It then broadcasts COLLIDE_WITH_FLOOR with its BoarderType, which the ball uses
 * to launch its parabola pieces.
 */
using Scripts.Core.Message;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    public class Border : MonoBehaviour
    {

        public enum BoarderType
        {
            Up,
            Down
        }

        /// <summary>
        /// BoardType reads and writes this same field, and Ball uses it to report TouchTop or
        /// TouchBottom.
        /// </summary>
        public BoarderType _boardType;

        public BoarderType BoardType
        {
            get { return _boardType; }
            set { _boardType = value; }
        }

        // Use this for initialization
        void Start()
        {

        }

        void FixedUpdate()
        {
            if (GameManager.Instance.CurrentState != GameManager.GameState.Restart && GameManager.Instance.CurrentState != GameManager.GameState.Dead)
            {
                gameObject.transform.position = new Vector3(GameManager.Instance.GetCameraPos().x, gameObject.transform.position.y, gameObject.transform.position.z);
            }
        }

        void OnCollisionEnter2D(Collision2D mCollision2D)
        {
            if (GameManager.Instance.CurrentState == GameManager.GameState.MissionWinning)
            {
                return;
            }
            if (mCollision2D.transform.tag == "Ball")
            {
                // Each active trail must carry a TrailFade component, since its _isfade flag is
                // set without a null check.
                if (mCollision2D.gameObject.GetComponent<Ball>()._trail1.gameObject.activeSelf)
                {
                    mCollision2D.gameObject.GetComponent<Ball>()._trail1.gameObject.GetComponent<TrailFade>()._isfade = true;
                }
                if (mCollision2D.gameObject.GetComponent<Ball>()._trail2.gameObject.activeSelf)
                {
                    mCollision2D.gameObject.GetComponent<Ball>()._trail2.gameObject.GetComponent<TrailFade>()._isfade = true;
                }
                if (mCollision2D.gameObject.GetComponent<Ball>()._trail3.gameObject.activeSelf)
                {
                    mCollision2D.gameObject.GetComponent<Ball>()._trail3.gameObject.GetComponent<TrailFade>()._isfade = true;
                }
                // The enum is passed as the message argument, and Ball's CollideWithFloor compares
                // its name with "Up" and "Down".
                MessageHandler.Instance.notify(Messages.COLLIDE_WITH_FLOOR, _boardType);
            }
        }
    }
}
