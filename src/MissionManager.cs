/*
 * Loads three space-separated mission tables, builds Mission entries that pair a physics config
 * with its list of ring placements, and pushes a chosen mission's physics values into the game
 * settings. It also tracks which missions the player has played, kept in PlayerPrefs as a comma
 * list, and which are complete, kept only in this object's list. Init must run before any lookup,
 * because it creates every collection and loads mission configs and ring configs before missions,
 * which resolve their ids against both. Instance creates the shared object lazily but does not
 * call Init. A server reply for a finished mission updates coins, flags the reward screen and
 * records the completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Scripts.Core.Message;

public class MissionManager {
	/// <summary>
	/// Backing field for Instance; it is public, so other code can also replace or clear it
	/// directly.
	/// </summary>
	public static MissionManager _instance = null;
	private List<int> _playedMissions;
	private List<int> _completeMissions;
	private List<Mission> _missions;
	private List<MissionConfig> _missionConfigs;
	/// <summary>
	/// Keyed by ring id, and each key holds every row with that id in file order.
	/// </summary>
	private Dictionary<int, List<MissionRingConfig>> _missionRingConfigs;
	private int _currentMissionId;
	private bool _needShowMissionReward;
	private int _completeMissionId;
	private int _canRebornTime;
	private int _leftRing;
	private int _levelRelieveCoin;
	private bool _needShowMissionComplete;
	private int _currentRingId;
	private List<Color> _colors;

	public MissionManager() { }

	#region LoadConfig
	public List<Mission> Missions {
		get {
			return _missions;
		} set {
			_missions = value;
		}
	}

	public List<MissionConfig> MissionConfigs {
		get {
			return _missionConfigs;
		} set {
			_missionConfigs = value;
		}
	}

	public Dictionary<int, List<MissionRingConfig>> MissionRingConfigs {
		get {
			return _missionRingConfigs;
		} set {
			_missionRingConfigs = value;
		}
	}

	/// <summary>
	/// Linear search that returns null when no config has this id.
	/// </summary>
	public MissionConfig GetMissionConfigById(int id) {
		for (int i = 0; i < _missionConfigs.Count; i++)
        {
			if (_missionConfigs[i].id == id) {
				return _missionConfigs[i];
			}
        }
		return null;
	}

	/// <summary>
	/// Callers must pass an id that exists in the config table, since the result is used without a
	/// null check; scroll speed goes to both GameManager and Configs.
	/// </summary>
	public void SetMissionConfigById(int id) {
		MissionConfig missionConfig = GetMissionConfigById(id);
		GameManager.Instance.ScrollSpeed = missionConfig.scrollSpeed;

		Configs.Instance.ScrollSpeed = missionConfig.scrollSpeed;
		Configs.Instance.GravityScale = missionConfig.gravityScale;
		Configs.Instance.UpSpeed = missionConfig.upSpeed;
		Configs.Instance.LinearDrag = missionConfig.linearDrag;
		Configs.Instance.AngularDrag = missionConfig.angularDrag;
		Configs.Instance.Fraction = missionConfig.fraction;
		Configs.Instance.Reboundness = missionConfig.reboundness;
		Configs.Instance.RestoreSpeed = missionConfig.restoreSpeed;
	}


	/// <summary>
	/// Returns null for an unknown ring id, so a Mission's ringConfig can be null.
	/// </summary>
	private List<MissionRingConfig> GetMissionRingConfigById(int id) {
		if (_missionRingConfigs.ContainsKey(id)) {
			return _missionRingConfigs[id];
		}
		return null;
	}

	

	/// <summary>
	/// Row 0 is a header and is skipped; each later row needs at least 14 space-separated fields.
	/// Only the file read is inside the try, so a short row or bad number throws out of this method
	/// instead of returning false.
	/// </summary>
	private bool LoadMissionConfig() {
		string[] lines = null;
		try
		{
			string text = FileReader.ReadFile("/Tables/mission_config.txt");
			// RemoveEmptyEntries drops blank lines, such as the one a trailing newline would
			// leave.
			lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		}
		catch (System.Exception)
		{
			Debug.LogWarning("Read file fail" + "/Tables/mission_config.txt");
			return false;
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] words = lines[i].Split(' ');
			MissionConfig missionConfig = new MissionConfig();
			missionConfig.id = int.Parse(words[0]);
			// Floats are parsed with the invariant culture so "0.5" reads the same on every device
			// locale.
			missionConfig.scrollSpeed = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.gravityScale = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.upSpeed = float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.linearDrag = float.Parse(words[4], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.angularDrag = float.Parse(words[5], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.fraction = float.Parse(words[6], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.reboundness = float.Parse(words[7], System.Globalization.CultureInfo.InvariantCulture);
			missionConfig.restoreSpeed = float.Parse(words[8], System.Globalization.CultureInfo.InvariantCulture);
			// The description is a single field, so it cannot contain spaces.
			missionConfig.missionDesc = words[9];
			missionConfig.missionReward = int.Parse(words[10]);
			missionConfig.colorfulId = int.Parse(words[11]);
			missionConfig.swishRequire = int.Parse(words[12]);
			missionConfig.canRebornTime = int.Parse(words[13]);
			_missionConfigs.Add(missionConfig);
		}
		return true;
	}

	private bool LoadMissionRingConfig() {
		string[] lines = null;
		try
		{
			string text = FileReader.ReadFile("/Tables/mission_ring_config.txt");
			lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		}
		catch (System.Exception)
		{
			Debug.LogWarning("Read file fail" + "/Tables/mission_ring_config.txt");
			return false;
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] words = lines[i].Split(' ');

			MissionRingConfig missionRingConfig = new MissionRingConfig();

			//Skip id == 0
			if(int.Parse(words[0]) == 0) {
				continue;
			}
			missionRingConfig.id = int.Parse(words[0]);
			missionRingConfig.type = int.Parse(words[1]);
			missionRingConfig.distance = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
			missionRingConfig.scale = float.Parse(words[3], System.Globalization.CultureInfo.InvariantCulture);
			missionRingConfig.rotation = float.Parse(words[4], System.Globalization.CultureInfo.InvariantCulture);

			// Groups rows by id: three rows with id 5 end up as one list of three under key 5, in
			// file order.
			if(_missionRingConfigs.ContainsKey(missionRingConfig.id)) {
				_missionRingConfigs[missionRingConfig.id].Add(missionRingConfig);
			} else {
				List<MissionRingConfig> missionRingConfigs = new List<MissionRingConfig>();
				_missionRingConfigs[missionRingConfig.id] = missionRingConfigs;
				_missionRingConfigs[missionRingConfig.id].Add(missionRingConfig);
			}
		}
		return true;
	}

	/// <summary>
	/// Each row holds a mission config id and a ring id, so both earlier tables must already be
	/// loaded.
	/// </summary>
	private bool LoadMissions() {
		string[] lines = null;
		try
		{
			string text = FileReader.ReadFile("/Tables/missions.txt");
			lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		}
		catch (System.Exception)
		{
			Debug.LogWarning("Read file fail" + "/missions.txt");
			return false;
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] words = lines[i].Split(' ');
			Mission mission = new Mission();
			mission.missionConfig = GetMissionConfigById(int.Parse(words[0]));
			mission.ringConfig = GetMissionRingConfigById(int.Parse(words[1]));
			_missions.Add(mission);
		}
		return true;
	}

	/// <summary>
	/// The load order matters because LoadMissions looks up configs and rings; the loaders' bool
	/// results are ignored, so a failed read just leaves that collection empty.
	/// </summary>
	public void Init() {
		_playedMissions = new List<int>();
		_completeMissions = new List<int>();
		_missions = new List<Mission>();
		_missionConfigs = new List<MissionConfig>();
		_missionRingConfigs = new Dictionary<int, List<MissionRingConfig>>();

		LoadMissionConfig();
		LoadMissionRingConfig();
		LoadPlayedMissions();
		LoadMissions();

		_colors = new List<Color>();
		// Four fixed colors, so GetMissionColor accepts indices 0 to 3.
		_colors.Add(new Color(0.6039216f, 0.8509804f, 0.3019608f));
		_colors.Add(new Color(1f, 0.8039216f, 0.20392157f));
		_colors.Add(new Color(0.99607843f, 0.65882355f, 0.07058824f));
		_colors.Add(new Color(0.90588236f, 0.33333334f, 0.36862746f));
	}
    #endregion

    /// <summary>
    /// Creates the object on first access only; Init still has to be called separately to load the
    /// tables.
    /// </summary>
    public static MissionManager Instance {
		get {
			if (_instance == null) {
				_instance = new MissionManager();
			}
			return _instance;
		}
	}

	public int CurrentMissionId {
		get {
			return _currentMissionId;
		} set {
			_currentMissionId = value;
		}
	}

	public int CompleteMissionId {
		get {
			return _completeMissionId;
		} set {
			_completeMissionId = value;
		}
	}

	public bool NeedShowMissionReward {
		get {
			return _needShowMissionReward;
		} set {
			_needShowMissionReward = value;
		}
	}

	public int LeftRing {
		get {
			return _leftRing;
		} set {
			_leftRing = value;
		}
	}

	public List<Color> Colors {
		get {
			return _colors;
		} set {
			_colors = value;
		}
	}

	public int CanRebornTime {
		get {
			return _canRebornTime;
		} set {
			_canRebornTime = value;
		}
	}

	public int LevelRelieveCoin {
		get {
			return _levelRelieveCoin;
		} set {
			_levelRelieveCoin = value;
		}
	}

	public bool NeedShowMissionComplete {
		get {
			return _needShowMissionComplete;
		} set {
			_needShowMissionComplete = value;
		}
	}

	public int CurrentRingId {
		get {
			return _currentRingId;
		} set {
			_currentRingId = value;
		}
	}

	public bool HasCompleteMission(int id) {
		for (int i = 0; i < _completeMissions.Count; i++)
        {
			if (id == _completeMissions[i]) {
				return true;
			}
        }
		return false;
	}

	public bool HasPlayedMission(int id) {
		for (int i = 0; i < _playedMissions.Count; i++)
        {
			if (id == _playedMissions[i]) {
				return true;
			}
        }
		return false;
	}

	public int GetPlayedMissionCount() {
		return _playedMissions.Count;
	}

	/// <summary>
	/// Counts config rows, not the built Mission entries.
	/// </summary>
	public int GetMissionCount() {
		return _missionConfigs.Count;
	}

	/// <summary>
	/// Adds the id only once but saves on every call, even for an already played mission.
	/// </summary>
	public void PlayMission(int id) {
		if (!HasPlayedMission(id)) {
			_playedMissions.Add(id);
		}
		SavePlayedMissions();
	}

	/// <summary>
	/// Writes each id followed by a comma, so ids 3 and 7 become "3,7,", then reloads the list from
	/// what was saved.
	/// </summary>
	public void SavePlayedMissions() {
		string playedMissions = string.Empty;
		for (int i = 0; i < _playedMissions.Count; i++)
        {
			playedMissions += _playedMissions[i] + ",";
        }
		PlayerPrefs.SetString("PlayedMissions", playedMissions);
		// load again
		LoadPlayedMissions();
	}

	/// <summary>
	/// Splitting "3,7," gives "3", "7" and an empty last part; the loop stops before that last
	/// part. An empty saved string splits into one empty part, so nothing is added.
	/// </summary>
	private void LoadPlayedMissions() {
		_playedMissions.Clear();
		string playedMissions = PlayerPrefs.GetString("PlayedMissions", string.Empty);
		string[] words = playedMissions.Split(',');
		if (words.Length == 0) {
			return;
		}
		for (int i = 0; i < words.Length - 1; i++)
        {
			_playedMissions.Add(int.Parse(words[i]));
        }
	}

	/// <summary>
	/// Only code "200" has any effect; any other reply leaves coins, flags and completion
	/// unchanged.
	/// </summary>
	public void MissionCompleteCallBack(Hashtable response) {
		string code = response["code"].ToString();
		if (code == "200") {
			
			Hashtable data = (Hashtable)response["data"];
			int coin =int.Parse(data["remain_coin"].ToString());
			GameManager.Instance.CoinCount = coin;
			// Tells listeners the coin count changed, tagged with the challenge-mode flow type.
			MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED,0, (int)ResourceFlowManager.FlowType.ChallengeMode);
			NeedShowMissionReward = true;
			// The mission that was current when the reply arrived is the one recorded as complete.
			_completeMissionId = _currentMissionId;
			Instance.AddCompleteMission(_completeMissionId);
		}
	}

	public void UpLoadMissionResult() {
		// CurrentMissionId must be set before this call; MissionCompleteCallBack handles the
		// reply.
		Network.Instance.GetChallengeReward(Instance.CurrentMissionId, Instance.MissionCompleteCallBack);
	}

	/// <summary>
	/// Achievement progress is the number of distinct completed ids, and it is reported and saved
	/// even when the id was already complete.
	/// </summary>
	public void AddCompleteMission(int id) {
		if (!HasCompleteMission(id)) {
			_completeMissions.Add(id);
		}
		AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.MissionComplete, _completeMissions.Count);
		AchievementManager.Instance.SaveAchievementProgress();
	}

	#region color
	/// <summary>
	/// type is used directly as an index into _colors, so a value outside 0 to 3 throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Color GetMissionColor(int type) {
		return _colors[type];
	}
	#endregion
}
