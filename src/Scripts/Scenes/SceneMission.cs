/*
 * Runs one mission level: on entry it shows the mission UI, builds a fresh play field and
 * subscribes to shot, death, restart, continue and frame-collision messages, and on exit it
 * unsubscribes and tears the field down. InitGame is the shared rebuild path for entry, restart,
 * continue and mission restart; it destroys the previous root object, spawns the ball under a new
 * root, points the camera at it, sets the game to Pause and lays out rings from the level file
 * starting at MissionManager's current ring id. Shot handlers advance that ring id and count
 * swishes, and the mission fails as soon as the remaining rings can no longer meet the swish
 * requirement.
 */
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using Scripts.Logic.GameObjects;
using Scripts.Core.Resource;
using Scripts.UI;
using DG.Tweening;

namespace Scripts.Scenes {
    public class SceneMission : SceneBase {
        Ball _ball;
        /// <summary>
        /// Parent of the ball, every ring and the finish line, so destroying it clears the whole
        /// play field in one call.
        /// </summary>
        GameObject _gameObjectsRoot;
        bool _switch;
        /// <summary>
        /// Count of consecutive swishes; a normal shot and every InitGame reset it, and it sets the
        /// swish score.
        /// </summary>
        int _switchInRow;

        Camera _camera;

        /// <summary>
        /// Number of non-empty lines in the level file, meaning all rings of the mission, including
        /// those skipped when resuming.
        /// </summary>
        int _totalRingCount;
		/// <summary>
		/// Swishes made in this attempt; kept when continuing, zeroed on any fresh start.
		/// </summary>
		int _currentSwishNum;

        public SceneMission() {
            
        }

        public override string Name() {
            return "SceneMission";
        }

        public override void OnEnter() {
            CreateUI();
            InitGame(false);
            MessageHandler.Instance.addListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
            MessageHandler.Instance.addListener<int>(Messages.SWISH_SHOOT, SwitchShoot);
            MessageHandler.Instance.addListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.addListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.addListener(Messages.CONTINUE_GAME, ContinueGame);
            MessageHandler.Instance.addListener(Messages.RESTART_MISSION, RestartMission);
			MessageHandler.Instance.addListener (Messages.COLLIDE_WITH_FRAME, CheckSwish);

            // colorfulId 1 turns on the glitch effect and 3 the lo-fi palette; any other value
            // leaves the camera unchanged.
            int coloeFulId = MissionManager.Instance.GetMissionConfigById(MissionManager.Instance.CurrentMissionId).colorfulId;
            if (coloeFulId == 1) {
                CameraColorfulStyle.AwakeGlitch();
            } else if (coloeFulId == 3) {
                CameraColorfulStyle.AwakeLoFiPalette();
            }
            
        }

        void CreateUI() {
            UIMissionScene _scene = ResLoad.Get("prefab/UI/UIMissionScene", ResideType.InGame, 0).GetGameObject().GetComponent<UIMissionScene>();
			_scene.SetScoreVisible (false);
            AddDialog(_scene.gameObject, "missionScene");
            
        }

        /// <summary>
        /// With isContinue true the swish count, current ring id and reborn count are kept so play
        /// resumes at the ring where the ball died; otherwise they restart from ring 1 and the
        /// consecutive-game counter is increased and saved to PlayerPrefs.
        /// </summary>
        void InitGame(bool isContinue) {
            // 广告又好了
            AdManager.Instance.IsPlayingAd = false;
            AdManager.Instance.HasDealedWithCallback = false;
            AdManager.Instance.HasUnhandledCallback = false;

            GameManager.Instance.RankStr = string.Empty;
            if (!isContinue) {
                _currentSwishNum = 0;
                MissionManager.Instance.CurrentRingId = 1;
                GameManager.Instance.RebornTime = 0;
                AdManager.Instance.ContinuityGameTime++;
                PlayerPrefs.SetInt("ContinuityGameTime", AdManager.Instance.ContinuityGameTime);
            }
            GameManager.Instance.ScrollSpeed = Configs.Instance.ScrollSpeed;

            // Removes the ball, rings and finish line of the previous attempt before new ones are
            // spawned.
            if (_gameObjectsRoot != null) {
                GameObject.DestroyImmediate(_gameObjectsRoot.gameObject);
                _gameObjectsRoot = null;
            }
            _gameObjectsRoot = new UnityEngine.GameObject();
            _gameObjectsRoot.name = "GameObjects";

            _ball = ResLoad.Get("prefab/ball", ResideType.None, 0).GetGameObject().GetComponent<Ball>();
            if (_ball) {
                _ball.name = "ball";
                _ball.transform.SetParent(_gameObjectsRoot.transform);
            }

            // Requires a scene object named camera; the ball is then given as the follow target
            // with a horizontal offset of 1.1.
            _camera = GameObject.Find("camera").gameObject.GetComponent<Camera>();
            SetCameraFollowTarget(_ball.gameObject, new Vector3(1.1f, 0, 0));

            SoundManager.instance.PlayAudioEffect("start");

            // The game waits in Pause until the first touch, which TouchScreen turns into Playing.
            GameManager.Instance.CurrentState = GameManager.GameState.Pause;
            DataManager.Instance.InitData();
            RingFactory.RingCount = 0;

            MessageHandler.Instance.notify(Messages.GAME_START);

            // Rings are spawned after GAME_START is sent, and InitMissionConfig then applies the
            // mission config, its music and its reborn allowance.
            InitRings(MissionManager.Instance.CurrentRingId);
            InitMissionConfig();

            _switchInRow = 0;
            
        }

        void InitMissionConfig() {
            // 初始化关卡配置
            MissionManager.Instance.SetMissionConfigById(MissionManager.Instance.CurrentMissionId);
            // 根据关卡播放bgm
            MissionManager.Instance.PlayMission(MissionManager.Instance.CurrentMissionId);
            // 关卡可重生次数
			MissionConfig missionConfig = MissionManager.Instance.GetMissionConfigById(MissionManager.Instance.CurrentMissionId);
			MissionManager.Instance.CanRebornTime = missionConfig.canRebornTime; 

        }

        /// <summary>
        /// Each level-file line holds space-separated fields: ring id, ring type, rotation, line
        /// rotation, x, y, z and scale. Only rings whose id is at or above the current ring id are
        /// spawned, and x is shifted by beginX, taken from the line whose id equals the current
        /// ring, plus 2. Example: resuming at ring 5 with file x 40 gives beginX 40, so ring 5 sits
        /// at x 2 and a ring with file x 44 at 6. Floats parse with the invariant culture, so
        /// decimal points read the same on any device locale.
        /// </summary>
        public void InitRings(int ringId) {

            string text = FileReader.ReadFile("/Tables/Levels/level_" + MissionManager.Instance.CurrentMissionId + ".txt");
            Debug.LogWarning("unity_levels:" + text);
            string[] lines = text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
            float lastX = 0;
            float beginX = 0;
            float betweenRingsWidth = 2f;
            _totalRingCount = lines.Length;
            for (int i = 0; i < lines.Length; i++) {
                string[] row = lines[i].Split(' ');
                if (int.Parse(row[0]) >= MissionManager.Instance.CurrentRingId) {
                    RingFactory.RingConfig config = new RingFactory.RingConfig();
                    config._ringType = (RingFactory.RingType)int.Parse(row[1]);
                    config._rotation = float.Parse(row[2], System.Globalization.CultureInfo.InvariantCulture);
                    config._lineRotation = float.Parse(row[3], System.Globalization.CultureInfo.InvariantCulture);
                    config._scale = float.Parse(row[7], System.Globalization.CultureInfo.InvariantCulture);
                    if (MissionManager.Instance.CurrentRingId == int.Parse(row[0])) {
                        beginX = float.Parse(row[4], System.Globalization.CultureInfo.InvariantCulture);
                    }
                    RingBase ringObj = RingFactory.GetRingByConfig(config,
                        new Vector3(float.Parse(row[4], System.Globalization.CultureInfo.InvariantCulture) - beginX + betweenRingsWidth, float.Parse(row[5], System.Globalization.CultureInfo.InvariantCulture), float.Parse(row[6], System.Globalization.CultureInfo.InvariantCulture)));
                    lastX = float.Parse(row[4], System.Globalization.CultureInfo.InvariantCulture) - beginX + betweenRingsWidth;
                    ringObj.RingId = int.Parse(row[0]);
                    ringObj.SetFollowTarget(_ball.gameObject);
                    ringObj.transform.SetParent(_gameObjectsRoot.transform);
                }
            }

            FinishLine finishLine = ResLoad.Get("prefab/Mission/finishLine", ResideType.None, 0).GetGameObject().GetComponent<FinishLine>();
            // The finish line goes 2 units past the last spawned ring; if no ring was spawned
            // lastX stays 0 and it lands at x 2.
            finishLine.transform.position = new Vector3(lastX + 2, finishLine.transform.position.y, finishLine.transform.position.z);
            finishLine.transform.SetParent(_gameObjectsRoot.transform);

        }

        /// <summary>
        /// Compares the best case, swishes so far plus rings still ahead, with the requirement;
        /// callers advance CurrentRingId first, so rings ahead are total - current + 1. Example: 10
        /// rings, 5 required, 1 swish, current 7 gives 1 + 4 = 5, still reachable; one more normal
        /// shot makes current 8 and 4 &lt; 5, so it fails.
        /// </summary>
        public bool HasFailToSwishRequire() {
            Debug.LogWarning("HasFailToSwishRequire");
            MissionConfig missionConfig = MissionManager.Instance.GetMissionConfigById(MissionManager.Instance.CurrentMissionId);
			if (_currentSwishNum + _totalRingCount - MissionManager.Instance.CurrentRingId + 1 < missionConfig.swishRequire) {
				return true;
			}
			return false;
        }

        /// <summary>
        /// A shot through a ring without a swish: advances the ring, breaks the streak and ends the
        /// game once the requirement is out of reach.
        /// </summary>
        public void NormalShoot(params object[] objs) {
            MissionManager.Instance.CurrentRingId++;
            _switchInRow = 0;
            if (HasFailToSwishRequire()) {
                GameManager.Instance.CurrentState = GameManager.GameState.Dead;
                MessageHandler.Instance.notify(Messages.GAME_BALL_DEAD, GameManager.DeadMethod.MissionFailToSwish);
            }
        }

        /// <summary>
        /// The ring id and swish count advance before the argument check, so they change even when
        /// no deltaX arrives. Score is streak + 1 capped at Configs.MAX_SWITSH_POINT: the first
        /// swish in a row scores 2, the second 3, and so on.
        /// </summary>
        public void SwitchShoot(params object[] objs) {
            MissionManager.Instance.CurrentRingId++;
			_currentSwishNum++;
            if (objs == null || objs.Length != 1) {
                return;
            }
            int deltaX = int.Parse(objs[0].ToString());

            _switchInRow++;
            _switch = true;

            int score = (_switchInRow + 1 > Configs.MAX_SWITSH_POINT) ? Configs.MAX_SWITSH_POINT : _switchInRow + 1;
            GameManager.Instance.TotalScore += score;
            MessageHandler.Instance.notify(Messages.SHOOT_INROW, score, deltaX);
            _switch = false;

            WindowManager.Instance.ShowSwitch(score);
        }

        /// <summary>
        /// Records the death cause, stops the timer, stores how many rings were left counting the
        /// current one, and stops the camera following the ball.
        /// </summary>
        void BallDead(params object[] objs) {
            if (objs == null || objs.Length != 1) {
                return;
            }
            DataManager.Instance.CurrentDeadMethod = (GameManager.DeadMethod)objs[0];
            GameManager.Instance.PauseTimer();
            GameManager.Instance.StartedTimer = false;
            
			MissionManager.Instance.LeftRing = _totalRingCount - MissionManager.Instance.CurrentRingId + 1;

            SetCameraFollowTarget(null, Vector3.zero);
        }

        void RestartGame(params object[] objs) {
            DestroyImmediate(_gameObjectsRoot.gameObject);
            InitGame(false);
        }

        /// <summary>
        /// Passing null as the target is how BallDead stops the follow; without a FollowTarget
        /// component the camera is moved to the origin instead.
        /// </summary>
        void SetCameraFollowTarget(GameObject gameObject, Vector3 offset) {

            if(_camera != null) {
                if (_camera.GetComponent<FollowTarget>() != null) {
                    _camera.GetComponent<FollowTarget>().SetFollowTarget(gameObject, offset);
                } else {
                    _camera.transform.position = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Rebuilds with isContinue true, so rings are spawned from the ring where play stopped.
        /// </summary>
        void ContinueGame(params object[] objs) {
            
            DestroyImmediate(_gameObjectsRoot.gameObject);
            InitGame(true);
        }

        /// <summary>
        /// Rebuilds the mission from ring 1 with all counters reset.
        /// </summary>
        void RestartMission(params object[] objs) {
            MissionManager.Instance.CurrentRingId = 1;
            DestroyImmediate(_gameObjectsRoot.gameObject);
            InitGame(false);
        }

		/// <summary>
		/// Touching a frame ends the game at once in any mission that requires at least one swish;
		/// missions with a requirement of 0 ignore it.
		/// </summary>
		void CheckSwish(params object[] objs) {
						
			MissionConfig missionConfig = MissionManager.Instance.GetMissionConfigById(MissionManager.Instance.CurrentMissionId);
			int swishRequire = missionConfig.swishRequire;
			if (swishRequire > 0) {
				GameManager.Instance.CurrentState = GameManager.GameState.Dead;
				MessageHandler.Instance.notify(Messages.GAME_BALL_DEAD, GameManager.DeadMethod.MissionFailToSwish);
			}
		}

        /// <summary>
        /// Removes every listener added in OnEnter, reloads Configs, resets to ring 1, destroys the
        /// play field and turns the camera effects off.
        /// </summary>
        public override void OnExit() {
            MessageHandler.Instance.removeListener<int>(Messages.NORMAL_SHOOT, NormalShoot);
            MessageHandler.Instance.removeListener<int>(Messages.SWISH_SHOOT, SwitchShoot);
            MessageHandler.Instance.removeListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.removeListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.removeListener(Messages.CONTINUE_GAME, ContinueGame);
            MessageHandler.Instance.removeListener(Messages.RESTART_MISSION, RestartMission);
			MessageHandler.Instance.removeListener (Messages.COLLIDE_WITH_FRAME, CheckSwish);
            Configs.Instance.LoadConfig();

            MissionManager.Instance.CurrentRingId = 1;
            DestroyImmediate(_gameObjectsRoot.gameObject);
            CameraColorfulStyle.ShutDownColorful();

        }
        public override void OnStop() {
            
        }
        public override void OnResume() {
            
        }
        

        public virtual void OnEnterTransitionDidFinish() {
        }

        public virtual void Intialize() {
        }

        public virtual void OnAwake() {
        }

        public override void OnResourceLoad(System.Collections.Generic.Dictionary<string, int> resList) {
        }
    }
}
