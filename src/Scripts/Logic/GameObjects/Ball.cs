/*
 * Drives the player ball: Start applies physics values from Configs, dresses the ball, wings and
 * trails in the selected skin, and subscribes to game messages that OnDestroy unsubscribes. A
 * screen touch makes it jump by setting its vertical velocity and flapping the wings. FixedUpdate
 * limits horizontal speed, gives a one-time push on death and keeps jumping during MissionWinning.
 * Hitting a "Boarder" object sets the game to Dead and broadcasts which side was hit, while
 * "Frame" hits play a sound throttled by Update. The floor-collision message that carries a border
 * type launches the parabola pieces once.
 */
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    public class Ball : MonoBehaviour
    {

        private float _rotateSpeed = 0;
        private static float MAX_ROTATE_SPEED=10;

        public SpriteRenderer[] _wings;
        public SpriteRenderer _ball;

        /// <summary>
        /// Set on the first physics step in Dead and never cleared, so the death push in
        /// FixedUpdate happens at most once for this ball.
        /// </summary>
        private bool _checked = false;

        /// <summary>
        /// Frame-hit sound cooldown: Update adds time while _canPlayFrameSound is false and
        /// re-enables it once more than 0.2 s has passed; since the flag starts false, no frame
        /// sound plays in the first 0.2 s.
        /// </summary>
        private float _currentCDTime = 0.0f;
        private float _frameSoundCD = 0.2f;
        private bool _canPlayFrameSound;

        public ParabolaMovement[] _parabolaMovement;
        private DG.Tweening.Sequence[] _wingSequence = new Sequence[2];
        public Rigidbody2D _rigidBodyBall;
        public Collider2D _colliderBall;
        public Material _mat;
        float altitude = 0.01f;
        /// <summary>
        /// Cleared two seconds after the ball dies by RestoreGravity, which silences border-hit
        /// sounds from then on.
        /// </summary>
        bool _needPlayCollider = true;
        private bool jumped;

        public GameObject _trail1;
        public GameObject _trail2;
        public GameObject _trail3;

        // Use this for initialization
        void Start()
        {
            // InitBall runs before _rigidBodyBall is reassigned below, so it depends on
            // _rigidBodyBall and _colliderBall already being assigned.
            InitBall();

            Skin selectedSkin = SkinManager.Instance.GetSkinById(SkinManager.Instance.SelectedSkinId);


            AssetRef.SetSpriteRender(_ball.GetComponent<SpriteRenderer>(), selectedSkin.icon_normal);
            _ball.GetComponent<SpriteRenderer>().transform.localScale=new Vector3(0.13f, 0.13f, 0.13f);

            _trail1 = (GameObject)Instantiate(Resources.Load("Prefab/Trails/smoke_effect1"), transform);
            _trail2 = (GameObject)Instantiate(Resources.Load("Prefab/Trails/smoke_effect2"), transform);
            _trail3 = (GameObject)Instantiate(Resources.Load(selectedSkin.trail_color_path), transform);

            // Trim removes surrounding whitespace from the skin's path before the resource lookup.
            Texture trail_texture = (Texture)Resources.Load(selectedSkin.trail_img_path.Trim());

            _trail3.GetComponent<ParticleSystemRenderer>().material.mainTexture = trail_texture;
            
            for(int i=0;i<_wings.Length;i++){
                AssetRef.SetSpriteRender(_wings[i].GetComponent<SpriteRenderer>(), selectedSkin.wing_path);
            }


            _rigidBodyBall = gameObject.GetComponent<Rigidbody2D>();
            // It stays asleep only briefly, because the next FixedUpdate outside Pause wakes it
            // again.
            _rigidBodyBall.Sleep();

            MessageHandler.Instance.addListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.addListener(Messages.SCREEN_TOUCHED, BallClicked);
            MessageHandler.Instance.addListener<Border.BoarderType>(Messages.COLLIDE_WITH_FLOOR, CollideWithFloor);
            MessageHandler.Instance.addListener(Messages.GAME_PAUSE, GamePause);
            MessageHandler.Instance.addListener(Messages.GAME_RESUME, GameResume);
        }

        private void InitBall()
        {
            _rigidBodyBall.gravityScale = Configs.Instance.GravityScale;
            _rigidBodyBall.angularDrag = Configs.Instance.AngularDrag;
            _rigidBodyBall.drag = Configs.Instance.LinearDrag;
            // These write to sharedMaterial, so every collider using that physics material gets
            // the new friction and bounciness.
            _colliderBall.sharedMaterial.friction = Configs.Instance.Fraction;
            _colliderBall.sharedMaterial.bounciness = Configs.Instance.Reboundness;
        }

        public void Jump()
        {
            float upSpeed = Configs.Instance.UpSpeed;
            // With a negative UpSpeed the normal jump pushes along -y; during MissionWinning
            // gravity is forced positive and the velocity negated, so with UpSpeed = -5 the ball
            // gets y velocity 5 instead of -5.
            if (GameManager.Instance.CurrentState == GameManager.GameState.MissionWinning && upSpeed < 0)
            {
                if (transform.GetComponent<Rigidbody2D>().gravityScale < 0)
                {
                    transform.GetComponent<Rigidbody2D>().gravityScale *= -1;
                }
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -upSpeed);
            }
            else
            {
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0, upSpeed);
            }
            jumped = true;
            SoundManager.instance.PlayAudioEffect("click");
            // Each jump replaces the wing tween: the old one is killed, the wing reset to 0°, then
            // it flaps to 120° in 0.1 s and back in 0.2 s. _wingSequence has two slots, so there
            // must be no more than two wings.
            for (int i = 0; i < _wings.Length; i++)
            {
                // On the first jump the slots are still null, so this Kill goes through the
                // DOTween extension method rather than an instance call.
                _wingSequence[i].Kill();
                _wingSequence[i] = DOTween.Sequence();
                _wings[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                _wingSequence[i].Append(_wings[i].transform.DOLocalRotate(new Vector3(0, 0, 120), 0.1f));
                _wingSequence[i].Append(_wings[i].transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));
                _wingSequence[i].Play();
            }
        }

        void FixedUpdate()
        {
            if (GameManager.Instance.CurrentState != GameManager.GameState.Pause)
            {
                // Woken every physics step outside Pause, undoing the Sleep calls in Start and
                // GamePause.
                gameObject.GetComponent<Rigidbody2D>().WakeUp();

                if (GameManager.Instance.CurrentState == GameManager.GameState.Dead)
                {
                    if (!_checked)
                    {
                        _checked = true;
                        // Only a rightward speed below 3 is changed: x = 0.25 becomes 2, while x =
                        // 3.5 or x = -1 stay as they are.
                        if (gameObject.GetComponent<Rigidbody2D>().velocity.x >= 0)
                        {
                            if (gameObject.GetComponent<Rigidbody2D>().velocity.x < 3)
                            {
                                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(2, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                            }
                        }
                    }
                }
                else if (GameManager.Instance.CurrentState != GameManager.GameState.Dead)
                {
                    // Outside Dead the rightward speed is capped at 0.25; leftward speed is not
                    // limited.
                    if (gameObject.GetComponent<Rigidbody2D>().velocity.x > 0.25)
                    {
                        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(0.25f, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                    }
                }

                // During MissionWinning the ball jumps whenever it is below y = 0 or its gravity
                // is negative, and if both hold in one step Jump is called twice. Jump only flips
                // gravity back when UpSpeed is negative.
                if (GameManager.Instance.CurrentState == GameManager.GameState.MissionWinning)
                {
                    if (transform.position.y < 0)
                    {
                        Jump();
                    }
                    if (transform.GetComponent<Rigidbody2D>().gravityScale < 0)
                    {
                        Jump();
                    }
                }
            }
        }

        void Update()
        {
            if (!_canPlayFrameSound)
            {
                _currentCDTime = _currentCDTime + Time.deltaTime;

                if (_currentCDTime > _frameSoundCD)
                {
                    _canPlayFrameSound = true;
                    _currentCDTime = 0.0f;
                }
            }
        }

        void OnTriggerEnter2D(Collider2D mCollider2D)
        {
            // Rises by one on every trigger entry, capped at MAX_ROTATE_SPEED (10).
            _rotateSpeed = _rotateSpeed + 1;
            if (_rotateSpeed > MAX_ROTATE_SPEED)
            {
                _rotateSpeed = MAX_ROTATE_SPEED;
            }
        }

        void OnCollisionEnter2D(Collision2D mCollision2D)
        {
            // Once the mission is won, border contacts no longer kill the ball or play sounds.
            if (GameManager.Instance.CurrentState == GameManager.GameState.MissionWinning)
            {
                return;
            }
            if (mCollision2D.transform.tag == "Boarder")
            {
                // The hit sound needs a y speed above 0.5 and plays only until RestoreGravity has
                // run.
                if (gameObject.GetComponent<Rigidbody2D>().velocity.y > 0.5f && _needPlayCollider)
                {
                    SoundManager.instance.PlayAudioEffect("collidewithfloor");
                }

                // Border also sends this message, with its BoarderType as the single argument that
                // CollideWithFloor requires.
                MessageHandler.Instance.notify(Messages.COLLIDE_WITH_FLOOR);

                // Switching to Dead here makes later border hits skip this block, so
                // GAME_BALL_DEAD is sent once; an Up border reports TouchTop and any other reports
                // TouchBottom.
                if (GameManager.Instance.CurrentState != GameManager.GameState.Dead && GameManager.Instance.CurrentState != GameManager.GameState.Restart)
                {
                    GameManager.Instance.CurrentState = GameManager.GameState.Dead;
                    if (mCollision2D.gameObject.GetComponent<Border>().BoardType == Border.BoarderType.Up)
                    {
                        MessageHandler.Instance.notify(Messages.GAME_BALL_DEAD, GameManager.DeadMethod.TouchTop);
                    }
                    else
                    {
                        MessageHandler.Instance.notify(Messages.GAME_BALL_DEAD, GameManager.DeadMethod.TouchBottom);
                    }
                }
            }
            if (mCollision2D.transform.tag == "Frame")
            {
                // Plays at most once per cooldown; Update turns the flag back on after 0.2 s.
                if (_canPlayFrameSound == true)
                {
                    SoundManager.instance.PlayAudioEffect("collidewithframe");
                    _canPlayFrameSound = false;
                }
            }
        }

        private void BallDead(params object[] objs)
        {
            // Started by its string name; after two seconds it only clears _needPlayCollider.
            StartCoroutine("RestoreGravity");

            SoundManager.instance.PlayAudioEffect("end");
        }

        void GamePause(params object[] objs)
        {
            gameObject.GetComponent<Rigidbody2D>().Sleep();
        }
        void GameResume(params object[] objs)
        {
            gameObject.GetComponent<Rigidbody2D>().WakeUp();
        }
        void CollideWithFloor(params object[] objs)
        {
            // Needs exactly one argument, the border type.
            if (objs == null || objs.Length != 1)
            {
                return ;
            }
            // The enum is compared by its name, so only Up and Down set a direction; for any other
            // value SetDirection is not called.
            string borderType = objs[0].ToString();

            if (_parabolaMovement != null)
            {
                for (int i = 0; i < _parabolaMovement.Length; i++)
                {
                    // The world position is read before reparenting and written back after, so
                    // each piece stays where it was but no longer follows the ball.
                    Vector3 origin = _parabolaMovement[i].transform.position;
                    _parabolaMovement[i].SetActive(true);
                    if (borderType == "Up")
                    {
                        _parabolaMovement[i].SetDirection(ParabolaMovement.Direction.Up);
                    }
                    else if (borderType == "Down")
                    {
                        _parabolaMovement[i].SetDirection(ParabolaMovement.Direction.Down);
                    }
                    _parabolaMovement[i].transform.SetParent(gameObject.transform.parent.transform);
                    _parabolaMovement[i].transform.position = origin;
                }
                // Clearing the array makes the launch happen once; later messages skip the loop.
                _parabolaMovement = null;
            }
        }

        void BallClicked(params object[] objs)
        {
            Jump();
        }

        void OnDestroy()
        {
            // Each removal mirrors the addListener call in Start, with the same generic argument.
            MessageHandler.Instance.removeListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.removeListener(Messages.SCREEN_TOUCHED, BallClicked);
            MessageHandler.Instance.removeListener<Border.BoarderType>(Messages.COLLIDE_WITH_FLOOR, CollideWithFloor);
            MessageHandler.Instance.removeListener(Messages.GAME_PAUSE, GamePause);
            MessageHandler.Instance.removeListener(Messages.GAME_RESUME, GameResume);
        }

        public IEnumerator RestoreGravity()
        {
            yield return new WaitForSeconds(2);
            _needPlayCollider = false;
        }
        
    }
}
