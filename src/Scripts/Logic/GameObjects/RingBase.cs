using System;
using Scripts.Core.Message;
using UnityEngine;
using DG.Tweening;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// A hoop. It scrolls with the level while keeping its distance to the ball it follows, reports
    /// the ball passing through its hoop once (a swish when no frame was touched), and ends the run
    /// when it passes the ball unscored.
    /// </summary>
    public class RingBase : MonoBehaviour
    {
        // Distance behind the ball at which the ring counts as passed, and at which it is removed.
        protected static float PASS_DISTANCE = 0.8f;
        protected static float REMOVE_DISTANCE = 4f;

        public float _rotationRing;
        public float _rotationLine;

        /// <summary>
        /// Called once when the ring is done with: scored, or passed when it is a decoy.
        /// </summary>
        public Action<RingBase> Passed;

        private int _ringId;
        private GameObject _target;
        private float _offsetX;
        private float _baseY;
        private bool _touched;
        private bool _done;
        protected Sequence _sequence;

        /// <summary>
        /// The object is named after its id, so "ring3/hoop" names one ring's trigger.
        /// </summary>
        public int RingId
        {
            get { return _ringId; }
            set
            {
                _ringId = value;
                name = "ring" + value;
            }
        }

        /// <summary>
        /// A decoy does not score and may be passed.
        /// </summary>
        protected virtual bool IsDecoy
        {
            get { return false; }
        }

        public void SetFollowTarget(GameObject go)
        {
            _target = go;
            _offsetX = go != null ? transform.position.x - go.transform.position.x : transform.position.x;
        }

        protected virtual void Start()
        {
            if (_target == null)
            {
                _offsetX = transform.position.x;
            }
            _baseY = transform.position.y;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, _rotationRing));
        }

        protected void FixedUpdate()
        {
            GameManager.GameState state = GameManager.Instance.CurrentState;
            if (state == GameManager.GameState.Pause || state == GameManager.GameState.Restart || state == GameManager.GameState.Dead)
            {
                return;
            }
            _offsetX += GameManager.Instance.ScrollSpeed;
            float baseX = _target != null ? _target.transform.position.x : 0f;
            Vector3 shift = Shift(Time.deltaTime);
            transform.position = new Vector3(baseX + _offsetX + shift.x, _baseY + shift.y, transform.position.z);

            if (_target != null && !_done && _offsetX < -PASS_DISTANCE)
            {
                _done = true;
                if (IsDecoy)
                {
                    if (Passed != null) Passed(this);
                }
                else if (state == GameManager.GameState.Playing)
                {
                    // The ring went by without catching the ball.
                    GameManager.Instance.CurrentState = GameManager.GameState.Dead;
                    MessageHandler.Instance.notify(Messages.GAME_BALL_DEAD, GameManager.DeadMethod.BelowIn);
                }
            }
            if (_offsetX < -REMOVE_DISTANCE)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Offset from the scrolling position for this fixed step; rings that move override it.
        /// </summary>
        protected virtual Vector3 Shift(float deltaTime)
        {
            return Vector3.zero;
        }

        /// <summary>
        /// The ball entered the hoop's trigger.
        /// </summary>
        public void BallEntered(GameObject ball)
        {
            if (_done || IsDecoy || GameManager.Instance.CurrentState != GameManager.GameState.Playing)
            {
                return;
            }
            _done = true;
            if (_touched)
            {
                MessageHandler.Instance.notify<int>(Messages.NORMAL_SHOOT, RingId);
            }
            else
            {
                // The swish carries how far from the hoop's centre the ball went through, in 1/100.
                int deltaX = (int)((ball.transform.position.x - transform.position.x) * 100);
                MessageHandler.Instance.notify<int>(Messages.SWISH_SHOOT, deltaX);
            }
            if (Passed != null) Passed(this);
        }

        /// <summary>
        /// The ball hit one of the frames.
        /// </summary>
        public void FrameTouched()
        {
            if (GameManager.Instance.CurrentState != GameManager.GameState.Playing)
            {
                return;
            }
            _touched = true;
            MessageHandler.Instance.notify(Messages.COLLIDE_WITH_FRAME);
        }

        protected void OnDestroy()
        {
            if (_sequence != null)
            {
                _sequence.Kill();
            }
        }
    }
}
