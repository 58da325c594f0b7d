/*
 * Wraps each game server call in a lazily created singleton: it builds a form from the device,
 * game, session and user state, signs it, posts it and passes the decoded JSON reply to a caller's
 * callback. Most POST methods follow the same order: add fields in alphabetical key order,
 * URL-unescape the encoded body, sign "POST&" + path + "&" + body with NetworkConfig.SIGN_KEY,
 * then append the signature field. RequestCallback sends the request and runs the callback only
 * when the reply carries code 200. The nickname, area and coin updates handle the reply themselves
 * and raise MessageHandler notifications. The score upload also encrypts its payload.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Utils;

/// <summary>
/// Sends no request from a constructor; every call reads the current device, game and session
/// values at the time it is made, so callers must set session and user ids before calling the
/// signed endpoints.
/// </summary>
public class Network {

	/// <summary>
	/// Creates the instance on first access and returns the same object on every later access.
	/// </summary>
	public static Network Instance{
		get{
			if(_instance == null){
				_instance = new Network ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Private, so Instance is the only way to get an object of this class.
	/// </summary>
	private Network() {

	}

    /// <summary>
    /// Receives the reply decoded as a Hashtable. The RequestCallback path invokes it only when the
    /// reply's "code" is 200.
    /// </summary>
    public delegate void ProcessData(Hashtable response);

	#region connect

	/// <summary>
	/// Turns the string into UTF-8 bytes and Base64-encodes them, for example "ab" becomes bytes
	/// 0x61 0x62 and then "YWI=". Used to wrap the JSON lists sent by the skin and achievement
	/// uploads.
	/// </summary>
	public string Base64Encode(string message)
	{
		byte[] bytes = Encoding.GetEncoding("utf-8").GetBytes(message);
		return Convert.ToBase64String(bytes);
	}

	/// <summary>
	/// Reports only whether Unity sees some reachable network. A true result does not mean the
	/// server will answer. Most senders below return silently when this is false, so their
	/// callbacks never run.
	/// </summary>
	public bool HasNetworkConnected()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;

		return true;
	}

    //请求游客账号登录
    public void SendVisitorLogin(ProcessData callback)
	{	
		// Unlike the other senders, this one does not check reachability first. It relies on the
		// try block below to catch errors raised while the request is built.
		Debug.LogWarning("unity_ad:visit" + DeviceManager.Instance.DeviceIDFA);

		// Sends only device, market, platform and version fields, with no session or user id.
		WWWForm form = new WWWForm();
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("version", GameManager.Instance.VersionCode);

		// form.data holds the URL-encoded body "key=value&key=value" in the order fields were
		// added. Unescaping it means the signature covers the plain values, so a value encoded as
		// "%2F" is signed as "/". Adding fields in a different order changes this string and
		// therefore the signature.
		string postParam = WWW.UnEscapeURL (Encoding.Default.GetString(form.data));

		// The signed text is the method, the endpoint path and the body, joined by "&", for
		// example "POST&" + path + "&device_id=...&market=...". The signature is computed before
		// it is added, so it is not part of its own input.
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.VISITOR_LOGIN + "&" + postParam, NetworkConfig.SIGN_KEY);
		// Must come after GetSign. Any field added after this line is sent but not covered by the
		// signature.
		form.AddField ("signature", sign);

		try{
			UnityHTTP.Request req = new UnityHTTP.Request (
				"post",
				NetworkConfig.CommUrl() + NetworkConfig.VISITOR_LOGIN,
				form);
            // The login reply reaches the callback only through RequestCallback's code-200 check.
            RequestCallback(req, callback);
		}catch(Exception e){
			// Exceptions thrown here only cover building and starting the request. Failures in the
			// reply are handled inside RequestCallback.
			Debug.LogWarning ("network error!");
		}

    }

    public void GetUserInfo(ProcessData callback) {
        
    }

	/// <summary>
	/// Sends an unsigned GET to the CDN host. The type value picks which ranking path is used and
	/// how it is suffixed.
	/// </summary>
	public void SendTopListRequest(int type, ProcessData callback){
		if(HasNetworkConnected() == false)
			return;
		string url = string.Empty;
		// 0 gives total/platform, 1 gives province/platform/current province id, and 2 gives
		// city/platform/area. Any other value leaves url as the empty string, and the request is
		// still built and sent with it.
		switch(type){
		case 0:
			url = NetworkConfig.CDNUrl() + NetworkConfig.TOTAL_LIST + "/" + GameManager.Instance.Platform;
			break;
		case 1:
			url = NetworkConfig.CDNUrl() + NetworkConfig.PROVINCE_LIST + "/" + GameManager.Instance.Platform + "/" + LocationManager.Instance.GetCurrentProvinceId();
			break;
		case 2:
			url = NetworkConfig.CDNUrl() + NetworkConfig.CITY_LIST + "/" + GameManager.Instance.Platform + "/" + GameManager.Instance.Area;
			break;
		}

		// A GET with no form, so no signature is computed for leaderboard reads.
		UnityHTTP.Request request = new UnityHTTP.Request("get", url);
		RequestCallback(request, callback);
	}

    /// <summary>
    /// Reports the skins the player currently holds, together with the usual device, session and
    /// user fields.
    /// </summary>
    public void UpLoadSkins(ProcessData callback) {
        if (HasNetworkConnected() == false)
            return;
        WWWForm form = new WWWForm();

        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.Instance.Market);
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("sid", GameManager.Instance.SessionId);

        // Each skin becomes a two-item list [id, timestamp], so two skins with ids 3 and 5 encode
        // as [[3,t],[5,t]]. The whole list is JSON-encoded and then Base64-wrapped. An empty skin
        // list still sends "[]" encoded.
        ArrayList arrayList = new ArrayList();
        List<Skin> list = SkinManager.Instance.GetCurrentSkins();
        for (int i = 0; i < list.Count; i++) {
            ArrayList item = new ArrayList();
            item.Add(list[i].id);
            item.Add(TimeUtil.GetTimeStamp(true));
            arrayList.Add(item);
        }
        // The Base64 text is what goes into the signed body, so the signature covers the encoded
        // list rather than the raw JSON.
        form.AddField("skin_list", Base64Encode(JSON.JsonEncode(arrayList)));
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPLOAD_SKIN + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request request = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.UPLOAD_SKIN,
            form);
        RequestCallback(request, callback);
    }

    /// <summary>
    /// Same signed-form flow as the skin upload. The JSON list is built first because "achievement"
    /// sorts before the other keys.
    /// </summary>
    public void UpLoadAchievement(ProcessData callback) {
        if (HasNetworkConnected() == false)
            return;
        WWWForm form = new WWWForm();
        ArrayList arrayList = new ArrayList();
        List<AchievementProgress> list = AchievementManager.Instance.GetAchievementProgress();
        for (int i = 0; i < list.Count; i++) {
            // Each entry is an object {"achieve_id": id, "info": [progress, level]}. The order
            // inside info is progress and then level.
            Hashtable item = new Hashtable();
            item.Add("achieve_id", list[i].id);
            ArrayList info = new ArrayList();
            info.Add(list[i].progress);
            info.Add(list[i].level);
            item.Add("info", info);
            arrayList.Add(item);
        }
        form.AddField("achievement", Base64Encode(JSON.JsonEncode(arrayList)));
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.Instance.Market);
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("sid", GameManager.Instance.SessionId);
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));

        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPLOAD_ACHIEVEMENT + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request request = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.UPLOAD_ACHIEVEMENT,
            form);
		RequestCallback(request, callback);
    }

    /// <summary>
    /// Builds the signature from a plain form, but sends a different form holding only an
    /// RSA-wrapped key and an AES-encrypted JSON payload.
    /// </summary>
    public void UpLoadScore(GameManager.DeadMethod method, ProcessData callback) {
        if (HasNetworkConnected() == false)
            return;

        // This form is never sent. It exists only so its encoded body can be signed in the same
        // way as the other endpoints.
        WWWForm form = new WWWForm();
		form.AddField("airball", DataManager.Instance.SingleGameSwish);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("die_type", ((int)method).ToString());
        form.AddField("game_time", GameManager.Instance.TotalGameTime.ToString());
        form.AddField("market", GameManager.Instance.Market);
		form.AddField("max_airball", DataManager.Instance.CurrentSwishContinuely.ToString());
		form.AddField("max_stay_time", GameManager.Instance.MaxTimeInterval.ToString());
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("relive", GameManager.Instance.RebornTime);
        form.AddField("score", GameManager.Instance.Score());
        form.AddField("sid", GameManager.Instance.SessionId);
        form.AddField("skin_id", SkinManager.Instance.SelectedSkinId);
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

		// Must hold exactly the same keys and values as the form above. The signature is computed
		// from the form body but travels inside this table, so any field added to only one of them
		// makes the signature describe data that is not sent.
		Hashtable http_param = new Hashtable ();
		http_param.Add("airball", DataManager.Instance.SingleGameSwish);
		http_param.Add("device_id", DeviceManager.Instance.DeviceId);
		http_param.Add("die_type", ((int)method).ToString());
		http_param.Add("game_time", GameManager.Instance.TotalGameTime.ToString());
		http_param.Add("market", GameManager.Instance.Market);
		http_param.Add("max_airball", DataManager.Instance.CurrentSwishContinuely.ToString());
		http_param.Add("max_stay_time", GameManager.Instance.MaxTimeInterval.ToString());
		http_param.Add("platform", GameManager.Instance.Platform);
		http_param.Add("relive", GameManager.Instance.RebornTime);
		http_param.Add("score", GameManager.Instance.Score());
		http_param.Add("sid", GameManager.Instance.SessionId);
		http_param.Add("skin_id", SkinManager.Instance.SelectedSkinId);
		http_param.Add("uid", GameManager.Instance.UserId);
		http_param.Add("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL (Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPLOAD_SCORE + "&" + postParam, NetworkConfig.SIGN_KEY);
		// The signature is added only to the table, after signing, so it travels inside the
		// encrypted payload rather than as a form field.
		http_param.Add ("signature", sign);

		EncryptHelper.GenerateRandomAESKey ();

		WWWForm new_form = new WWWForm ();

		// GetRandomString(16, true, "") draws from the 26 lowercase letters only, giving a
		// 16-character key such as one made of letters a to z. Each call creates a fresh key for
		// this upload.
		string key = GetRandomString(16, true, string.Empty);
		// The random key is RSA-encrypted with EncryptHelper.publicKey so it can be sent next to
		// the data it protects.
		new_form.AddField("aes_key", EncryptHelper.RSAEncrypt(key, EncryptHelper.publicKey));
		// The payload is the JSON of http_param, signature included, AES-encrypted with the same
		// random key. The UTF-8 round trip turns the JSON string into bytes and straight back into
		// a string.
		new_form.AddField("data", EncryptHelper.AESEncrypt(Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(JSON.JsonEncode(http_param))), key, string.Empty, null));


        // The posted body holds only aes_key and data. The plain score fields are not sent in
        // clear.
        UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
            NetworkConfig.CommUrl() + NetworkConfig.UPLOAD_SCORE, new_form);
		RequestCallback(request, callback);
    }

    /// <summary>
    /// Signs and posts like the other senders, but handles the reply itself so it can raise
    /// nickname notifications instead of using RequestCallback.
    /// </summary>
    public void UpdateNickname(string nickname, ProcessData callback) {
        if (HasNetworkConnected() == false)
            return;

        WWWForm form = new WWWForm();

        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.Instance.Market);
        form.AddField("nickname", nickname);
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("sid", GameManager.Instance.SessionId);
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPDATE_USER_INFO + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request req = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.UPDATE_USER_INFO,
            form);

        // The lambda runs when the reply arrives. Any exception inside it, such as a failed cast
        // or a missing "code" key, is caught below, and then neither a notification nor the
        // callback runs.
        req.Send(request =>
        {
            bool parseResult = false;
            try {
                Hashtable jsonObject = (Hashtable)JSON.JsonDecode(request.response.Text, ref parseResult);
                int code = int.Parse(jsonObject["code"].ToString());
                // On any non-200 code, the server's "message" string is broadcast as NAME_ERROR
                // and the callback is skipped.
                if (code != 200) {
					string message = (string)jsonObject["message"];
					MessageHandler.Instance.notify<string> (Messages.NAME_ERROR, message);
					return;
                }
				// NAME_CHANGED is sent with the nickname that was requested, not a value read from
				// the reply, and it is sent before the parseResult check and before the callback.
				if (code == 200) {
					MessageHandler.Instance.notify<string> (Messages.NAME_CHANGED, nickname);
				}

                // Reached only after the code has already been read from the decoded object.
                if (!parseResult) {
                    Debug.LogWarning("Could not parse JSON response!");
                    return;
                }
                if(callback != null)
                    callback(jsonObject);
            }
            catch (Exception e) {
                Debug.LogWarning("UpdateUserInfo fail!");
            }

        });
    }

    /// <summary>
    /// Uses the same UPDATE_USER_INFO endpoint and reply handling as the nickname update, but sends
    /// "area" instead and raises no success notification.
    /// </summary>
    public void UpdateUserArea(string area, ProcessData callback) {

        if (HasNetworkConnected() == false)
            return;

        WWWForm form = new WWWForm();

        form.AddField("area", area);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.Instance.Market);
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("sid", GameManager.Instance.SessionId);
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPDATE_USER_INFO + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request req = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.UPDATE_USER_INFO,
            form);

        req.Send(request =>
        {
            bool parseResult = false;
            try {
                // Logs the raw reply text before decoding it.
                Debug.LogWarning(request.response.Text);
                Hashtable jsonObject = (Hashtable)JSON.JsonDecode(request.response.Text, ref parseResult);
                int code = int.Parse(jsonObject["code"].ToString());
                if (code != 200) {
                    string message = (string)jsonObject["message"];
                    // Area errors are broadcast under NAME_ERROR too, so listeners of that message
                    // get error text from the nickname, area and coin updates alike.
                    MessageHandler.Instance.notify<string>(Messages.NAME_ERROR, message);
                    return;
                }

                if (!parseResult) {
                    Debug.LogWarning("Could not parse JSON response!");
                    return;
                }
                if(callback != null)
                    callback(jsonObject);
            }
            catch (Exception e) {
                Debug.LogWarning("UpdateUserInfo fail!");
            }

        });
    }

    // 更新用户货币
    public void UpdateUserCoin(int coin, ProcessData callback) {
        if (HasNetworkConnected() == false)
            return;

        WWWForm form = new WWWForm();

        form.AddField("coin", coin);
        form.AddField("device_id", DeviceManager.Instance.DeviceId);
        form.AddField("market", GameManager.Instance.Market);
        form.AddField("platform", GameManager.Instance.Platform);
        form.AddField("sid", GameManager.Instance.SessionId);
        form.AddField("uid", GameManager.Instance.UserId);
        form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPDATE_USER_INFO + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request req = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.UPDATE_USER_INFO,
            form);

        req.Send(request =>
        {
            bool parseResult = false;
            try {
                Hashtable jsonObject = (Hashtable)JSON.JsonDecode(request.response.Text, ref parseResult);
                int code = int.Parse(jsonObject["code"].ToString());
                if (code != 200) {
                    string message = (string)jsonObject["message"];
                    // A rejected coin update is also reported under NAME_ERROR with the server's
                    // message.
                    MessageHandler.Instance.notify<string>(Messages.NAME_ERROR, message);
                    return;
                }

                if (!parseResult) {
                    Debug.LogWarning("Could not parse JSON response!");
                    return;
                }
                if (callback != null)
                    callback(jsonObject);
            }
            catch (Exception e) {
                Debug.LogWarning("UpdateUserInfo fail!");
            }

        });
    }

    /// <summary>
    /// Asks for the platform configuration. The caller gets the decoded reply through
    /// RequestCallback.
    /// </summary>
    public void RequestConfig(ProcessData callback)
	{
        if (HasNetworkConnected() == false)
            return;

        WWWForm form = new WWWForm();
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market); 
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        // The signed path is PLATFORM_CONFIG alone, while the URL below adds "/" + version, so the
        // suffix is not part of the signed text.
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.PLATFORM_CONFIG + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request request = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.PLATFORM_CONFIG + "/" + GameManager.Instance.VersionCode,
            form);
        RequestCallback(request, callback);
    }

	/// <summary>
	/// Starts a purchase for goodId on the payment host returned by PayUrl().
	/// </summary>
	public void CreateOrder(string goodId, ProcessData callback)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("goods_id", goodId);
		form.AddField("market", GameManager.Instance.Market);
		// The same GameManager.Platform value is sent twice, as pay_platform and as platform. Both
		// fields are inside the signed body.
		form.AddField("pay_platform", GameManager.Instance.Platform);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.CREATE_ORDER + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.PayUrl() + NetworkConfig.CREATE_ORDER,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Sends the order id and the store receipt string to the payment host. The receipt is signed
	/// in its unescaped form like any other field.
	/// </summary>
	public void OrderVerify(string order_id, string receipt_data, ProcessData callback)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("order_id", order_id);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("receipt_data", receipt_data);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.VERIFY_ORDER + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.PayUrl() + NetworkConfig.VERIFY_ORDER,
			form);
		RequestCallback(request, callback);
	}

	public void RecordShare(ProcessData callback)
	{
        if (HasNetworkConnected() == false)
            return;

        WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market); 
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

        string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
        string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.SHARE_RECORD + "&" + postParam, NetworkConfig.SIGN_KEY);
        form.AddField("signature", sign);

        UnityHTTP.Request request = new UnityHTTP.Request(
            "post",
            NetworkConfig.CommUrl() + NetworkConfig.SHARE_RECORD,
            form);
        RequestCallback(request, callback);
    }

	/// <summary>
	/// Reports how a recommendation performed. A module value of 0 is ignored after the
	/// reachability check, so nothing is logged or sent.
	/// </summary>
	public void ReportRecommendPerform(int module, int type, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;
		if (module == 0)
			return;
		
		// The log casts module and type to their enum types only for display. The form below sends
		// the raw integers.
		Debug.LogWarning (string.Format("unity_ads:{0}_{1}", 
			(AdManager.ModuleType)module,
			(GameManager.RecommendType)type));
		
		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market); 
		form.AddField("module", module);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", type);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.REPORT_RECOMMEND_PERFORM + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.REPORT_RECOMMEND_PERFORM,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Posts a skin claim with a cost value. The reply, if its code is 200, goes to the optional
	/// callback.
	/// </summary>
	public void GetSkin(int cost, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;
		
		WWWForm form = new WWWForm();

		form.AddField("cost", cost);
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market); 
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_SKIN + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_SKIN,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Claims an achievement reward, sending the id as "achieve_id" and the progress the client
	/// reached.
	/// </summary>
	public void GetAchieveReward(int id, int progress, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("achieve_id", id);
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market); 
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("progress", progress);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_ACHIEVE_REWARD + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_ACHIEVE_REWARD,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Claims the comment reward. It sends only the common device, session and user fields.
	/// </summary>
	public void GetCommentReward(ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_COMMENT_REWARD + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_COMMENT_REWARD,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Fetches share information with the common signed fields, using the same flow as RecordShare.
	/// </summary>
	public void GetShareInfo(ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_SHARE_INFO + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_SHARE_INFO,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Asks the server for a revive. The type integer is passed through unchanged.
	/// </summary>
	public void RequestRelive(int type, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", type);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.REQUEST_RELIVE + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.REQUEST_RELIVE,
			form);
		RequestCallback(request, callback);
	}

	//广告列表
	public void RequestAdConfig(ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_AD_CONFIG + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_AD_CONFIG + "/" + GameManager.Instance.Market,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Builds a string of length characters, each picked at random from custom, plus the lowercase
	/// alphabet when useLow is true.
	/// </summary>
	public static string GetRandomString(int length, bool useLow, string custom)
	{
		byte[] buffer = new byte[4];
		RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

		// Starts as null, so a length of 0 returns null rather than an empty string.
		string result = null;

		string str = custom;
		if (useLow)
			str += "abcdefghijklmnopqrstuvwxyz";
		
		for (int i = 0; i < length; i++)
		{
			rng.GetBytes(buffer);
			// Four random bytes are read as an unsigned 32-bit number and reduced modulo the
			// alphabet size. For example, 27 % 26 = 1 picks "b" when the alphabet is "abc…z". If
			// custom is empty and useLow is false, str.Length is 0 and the modulo throws
			// DivideByZeroException.
			int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)str.Length);
			// Strings are appended one character at a time. A 16-character key needs 16
			// iterations.
			result += str.Substring(index, 1);
		}
		return result;
	}

	/// <summary>
	/// Reports an ad event. The caller's platform string is sent as "ad_platform" so it does not
	/// clash with the game "platform" field.
	/// </summary>
	public void UploadAdCount(string platform, string type, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("ad_platform", platform);
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", type);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.UPLOAD_AD_COUNT + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.UPLOAD_AD_COUNT,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Claims a challenge reward. missionId is sent under the key "level", and that key sets its
	/// place in the alphabetical field order.
	/// </summary>
	public void GetChallengeReward(int missionId, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("level", missionId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.GET_CHALLENGE_REWARD + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.GET_CHALLENGE_REWARD,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Requests an ad reward with a fixed type of "1".
	/// </summary>
	public void RequestAdReward(ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", "1");
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.SHOW_AD_REWARD + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.CommUrl() + NetworkConfig.SHOW_AD_REWARD,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Reports a finished ad to the host returned by AdReportUrl() rather than CommUrl(), with a
	/// fixed ad platform name, app_id 2 and type "1". The caller supplies only ad_type.
	/// </summary>
	public void ReportAdComplete(int type, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

		form.AddField("ad_platform", "heyzap");
		form.AddField("ad_type", type);
		form.AddField("app_id", 2);
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", "1");
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.REPORT_AD_COMPLETE + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_AD_COMPLETE,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// Reports a completed order amount to the ad-report host, with the same fixed app_id and type
	/// values as the ad completion report.
	/// </summary>
	public void ReportOrderComplete(int amount, ProcessData callback = null)
	{
		if (HasNetworkConnected() == false)
			return;

		WWWForm form = new WWWForm();

        form.AddField("amount", amount);
		form.AddField("app_id", 2);
		form.AddField("device_id", DeviceManager.Instance.DeviceId);
		form.AddField("market", GameManager.Instance.Market);
		form.AddField("platform", GameManager.Instance.Platform);
		form.AddField("sid", GameManager.Instance.SessionId);
		form.AddField("type", "1");
		form.AddField("uid", GameManager.Instance.UserId);
		form.AddField("version", GameManager.Instance.VersionCode);

		string postParam = WWW.UnEscapeURL(Encoding.Default.GetString(form.data));
		string sign = NetWorkUtil.GetSign("POST&" + NetworkConfig.REPORT_ORDER + "&" + postParam, NetworkConfig.SIGN_KEY);
		form.AddField("signature", sign);

		UnityHTTP.Request request = new UnityHTTP.Request(
			"post",
			NetworkConfig.AdReportUrl() + NetworkConfig.REPORT_ORDER,
			form);
		RequestCallback(request, callback);
	}

	/// <summary>
	/// The shared reply handler. It decodes the reply text as JSON and calls the callback only when
	/// "code" parses to 200 and parseResult is true. Every other outcome returns quietly, except
	/// for the log lines.
	/// </summary>
	public void RequestCallback(UnityHTTP.Request someRequest, ProcessData callback = null)
	{
		someRequest.Send(request => {
			bool parseResult = false;

			try
			{
				// Logs every raw reply before decoding.
				Debug.LogWarning(request.response.Text);
				Hashtable jsonObject = (Hashtable)JSON.JsonDecode(request.response.Text, ref parseResult);
				// Read before the code check but not used afterwards. A missing "message" key
				// still lets the cast succeed, because a Hashtable returns null for missing keys.
				var message  = (string)jsonObject["message"];
				var code = int.Parse(jsonObject["code"].ToString());
				// A non-200 reply returns without logging, and the caller is never told.
				if(code != 200)
				{
					return;
				}
				 
				if (parseResult == false)
				{
					Debug.LogWarning("Could not parse JSON response!");
					return;
				}

				// A null callback, the default, turns this into a fire-and-forget request.
				if(callback != null)
				callback(jsonObject);

			}
			catch(Exception e)
			{
				// Catches a reply that is not a JSON object, a missing or non-numeric "code", and
				// exceptions thrown by the callback itself, since the callback runs inside this
				// try.
				Debug.LogWarning("parse fail!");
			}
		});
	}

	#endregion

	/// <summary>
	/// Stays null until Instance is first read. After that it holds the only object created through
	/// the private constructor.
	/// </summary>
	private static Network _instance = null;

}
