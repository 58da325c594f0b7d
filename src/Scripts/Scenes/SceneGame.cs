using UnityEngine;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using Scripts.Logic.GameObjects;
using Scripts.Core.Resource;
using Scripts.UI;

namespace Scripts.Scenes {
    /// <summary>
    /// Endless game scene. It builds the ball and keeps two hoops ahead of it under one root
    /// object, scores plain shots 1 and swishes 2, 3 and then 4 in a row, and records how the ball
    /// died for the upload that GameManager and UIGameScene run afterwards.
    /// </summary>
    public class SceneGame : SceneBase {
        Ball _ball;
        GameObject _gameObjectsRoot;
        UIGameScene _scene;
        RingBase _lastRing;
        int _switchInRow;

        Camera _camera;

        // The first hoop is this far ahead of the ball, the next ones this far apart.
        static float FIRST_RING_X = 2f;
        static float BETWEEN_RINGS_WIDTH = 2.5f;

        public override string Name() {
            return "SceneGame";
        }

        /// <summary>
        /// Every listener added here is removed in OnExit.
        /// </summary>
        public override void OnEnter() {
            CreateUI();
            InitGame(false);
            MessageHandler.Instance.addListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
            MessageHandler.Instance.addListener<int>(Messages.SWISH_SHOOT, SwitchShoot);
            MessageHandler.Instance.addListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.addListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.addListener(Messages.CONTINUE_GAME, ContinueGame);
        }

        void CreateUI() {
            _scene = ResLoad.Get("prefab/UI/UIGameScene", ResideType.InGame, 0).GetGameObject().GetComponent<UIGameScene>();
            AddDialog(_scene.gameObject, "gameScene");
        }

        /// <summary>
        /// A fresh start resets the score, the counters and the difficulty; with isContinue they
        /// are kept and play resumes at the hoop the ball died at.
        /// </summary>
        void InitGame(bool isContinue) {
            AdManager.Instance.IsPlayingAd = false;
            AdManager.Instance.HasDealedWithCallback = false;
            AdManager.Instance.HasUnhandledCallback = false;

            GameManager.Instance.RankStr = string.Empty;
            MissionManager.Instance.CurrentMissionId = 0;
            if (!isContinue) {
                GameManager.Instance.SetScore(0);
                GameManager.Instance.IsNewRecord = false;
                GameManager.Instance.RebornTime = 0;
                GameManager.Instance.TotalGameTime = 0;
                DataManager.Instance.InitData();
                RingFactory.RingCount = 0;
                AdManager.Instance.ContinuityGameTime++;
                PlayerPrefs.SetInt("ContinuityGameTime", AdManager.Instance.ContinuityGameTime);
            }
            // The timers run again from the first touch (GAME_PLAYING) and the first shot.
            GameManager.Instance.PauseTimer();
            GameManager.Instance.StartedTimer = false;
            GameManager.Instance.ScrollSpeed = Configs.Instance.ScrollSpeed;

            if (_gameObjectsRoot != null) {
                GameObject.DestroyImmediate(_gameObjectsRoot);
                _gameObjectsRoot = null;
            }
            _gameObjectsRoot = new UnityEngine.GameObject();
            _gameObjectsRoot.name = "GameObjects";

            _ball = ResLoad.Get("prefab/ball", ResideType.None, 0).GetGameObject().GetComponent<Ball>();
            _ball.name = "ball";
            _ball.transform.SetParent(_gameObjectsRoot.transform);

            _camera = GameObject.Find("camera").GetComponent<Camera>();
            SetCameraFollowTarget(_ball.gameObject, new Vector3(1.1f, 0, 0));

            SoundManager.instance.PlayAudioEffect("start");

            // The game starts paused. TouchScreen switches it to Playing on the first touch.
            GameManager.Instance.CurrentState = GameManager.GameState.Pause;
            if (!isContinue) {
                MessageHandler.Instance.notify(Messages.GAME_START);
                MessageHandler.Instance.notify<int>(Messages.SCORE_CHANGED, GameManager.Instance.Score());
            }

            InitRings(isContinue);
            _switchInRow = 0;
        }

        /// <summary>
        /// Two hoops ahead of the ball. On a continue the first is the hoop the ball was heading
        /// for, rebuilt from RingFactory's cache.
        /// </summary>
        void InitRings(bool isContinue) {
            Vector3 position = new Vector3(_ball.transform.position.x + FIRST_RING_X, 0, 0);
            RingBase first = isContinue ? RingFactory.Instance.GetLastRing(position) : null;
            if (first == null) {
                first = RingFactory.Instance.CreateRingObject(position);
            }
            AddRing(first);
            AddRing(RingFactory.Instance.CreateRingObject(new Vector3(position.x + BETWEEN_RINGS_WIDTH, 0, 0)));
        }

        void AddRing(RingBase ring) {
            ring.SetFollowTarget(_ball.gameObject);
            ring.transform.SetParent(_gameObjectsRoot.transform);
            ring.Passed = RingPassed;
            _lastRing = ring;
        }

        /// <summary>
        /// Each hoop scored (or decoy passed) brings a new one in behind the last.
        /// </summary>
        void RingPassed(RingBase ring) {
            if (_lastRing == null || GameManager.Instance.CurrentState == GameManager.GameState.Dead) {
                return;
            }
            AddRing(RingFactory.Instance.CreateRingObject(new Vector3(_lastRing.transform.position.x + BETWEEN_RINGS_WIDTH, 0, 0)));
        }

        /// <summary>
        /// A plain pass scores 1 and breaks the swish streak.
        /// </summary>
        public void NormalShoot(params object[] objs) {
            _switchInRow = 0;
            AddScore(1);
        }

        /// <summary>
        /// Swishes in a row score 2, 3 and then 4 (Configs.MAX_SWITSH_POINT) each.
        /// </summary>
        public void SwitchShoot(params object[] objs) {
            _switchInRow++;
            int score = Mathf.Min(_switchInRow + 1, Configs.MAX_SWITSH_POINT);
            AddScore(score);
            if (objs != null && objs.Length == 1) {
                MessageHandler.Instance.notify(Messages.SHOOT_INROW, score, int.Parse(objs[0].ToString()));
            }
            WindowManager.Instance.ShowSwitch(score);
        }

        void AddScore(int score) {
            GameManager.Instance.AddScore(score);
            GameManager.Instance.TotalScore += score;
            MessageHandler.Instance.notify<int>(Messages.SCORE_CHANGED, GameManager.Instance.Score());
        }

        /// <summary>
        /// Records the death method for the score upload, stops the timers and releases the
        /// camera. GameManager moves to Restart and UIGameScene offers a revive or uploads.
        /// </summary>
        void BallDead(params object[] objs) {
            if (objs == null || objs.Length != 1) {
                return;
            }
            DataManager.Instance.CurrentDeadMethod = (GameManager.DeadMethod)objs[0];
            GameManager.Instance.PauseTimer();
            GameManager.Instance.StartedTimer = false;
            SetCameraFollowTarget(null, Vector3.zero);
        }

        void RestartGame(params object[] objs) {
            InitGame(false);
        }

        /// <summary>
        /// Rebuilds the game after a revive, keeping the score.
        /// </summary>
        void ContinueGame(params object[] objs) {
            InitGame(true);
            if (_scene != null) {
                _scene.SetScoreVisible(true);
            }
            MessageHandler.Instance.notify(Messages.GAME_REBORN);
        }

        void SetCameraFollowTarget(GameObject gameObject, Vector3 offset) {
            if (_camera != null && _camera.GetComponent<FollowTarget>() != null) {
                _camera.GetComponent<FollowTarget>().SetFollowTarget(gameObject, offset);
            }
        }

        public override void OnExit() {
            MessageHandler.Instance.removeListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
            MessageHandler.Instance.removeListener<int>(Messages.SWISH_SHOOT, SwitchShoot);
            MessageHandler.Instance.removeListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.removeListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.removeListener(Messages.CONTINUE_GAME, ContinueGame);

            SetCameraFollowTarget(null, Vector3.zero);
            if (_gameObjectsRoot != null) {
                DestroyImmediate(_gameObjectsRoot);
                _gameObjectsRoot = null;
            }
            _lastRing = null;
        }
    }
}
