// Stand-in for the game's servers: the endpoints and the users kept in memory. Each handler
// returns the "data" of a {"code":200,"message":"ok","data":…} reply or throws Refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Routes maps each path to a handler, and all handlers share static in-memory state: the
    /// users, the orders keyed by id, the next uid and one counter that both orders equal best
    /// scores and numbers new order ids. ResetState creates that state, and the handlers need it to
    /// have run first. Most handlers start with Auth, which checks the signature, matches uid and
    /// sid, and resets the daily share and ad counters on a new local date. UploadScore decrypts
    /// its request before Auth, while login, the lists and the config endpoints check no session.
    /// </summary>
    public class User
    {
        public string Uid, Sid, DeviceId, Platform, Nickname, Area = string.Empty;
        public int Coin, BestScore, LastScore, Games, AdState;
        public long BestSeq;
        public JsonArray Skins = new JsonArray();
        public JsonArray Achievements = new JsonArray();
        public List<int> Challenges = new List<int>();
        public HashSet<string> AchieveRewards = new HashSet<string>();
        public bool CommentRewarded;
        public string Day = string.Empty;
        public int ShareCoinToday, AdRewardsToday;
    }

    public class Order
    {
        public string Id, Uid;
        public JsonObject Goods;
        public bool RemoveAd, Delivered;
    }

    public static partial class Server
    {
        static List<User> _users;
        static Dictionary<string, Order> _orders;
        static int _nextUid;
        static long _seq;

        static readonly Dictionary<string, Func<Request, object>> Routes = new Dictionary<string, Func<Request, object>>
        {
            ["/user/visitor_login"] = VisitorLogin,
            ["/user/update_info"] = UpdateUserInfo,
            ["/user/upload_skin"] = UploadSkin,
            ["/user/upload_achievement"] = UploadAchievement,
            ["/game/upload_score"] = UploadScore,
            ["/game/relive"] = RequestRelive,
            ["/rank/total"] = TotalList,
            ["/rank/province"] = ProvinceList,
            ["/rank/city"] = CityList,
            ["/config/platform"] = PlatformConfig,
            ["/config/ad"] = AdConfig,
            ["/pay/create_order"] = CreateOrder,
            ["/pay/verify_order"] = VerifyOrder,
            ["/share/record"] = ShareRecord,
            ["/share/info"] = ShareInfo,
            ["/skin/get"] = GetSkin,
            ["/achievement/reward"] = AchieveReward,
            ["/comment/reward"] = CommentReward,
            ["/challenge/reward"] = ChallengeReward,
            ["/ad/reward"] = AdReward,
            ["/ad/upload_count"] = Report,
            ["/report/recommend_perform"] = Report,
            ["/report/ad_complete"] = Report,
            ["/report/order"] = Report,
        };

        static void ResetState()
        {
            _users = new List<User>();
            _orders = new Dictionary<string, Order>();
            _nextUid = 100001;
            _seq = 0;
        }

        /// <summary>Checks the signature and the session, and starts a new day's counters.</summary>
        static User Auth(Request req)
        {
            CheckSign(req);
            User user = _users.FirstOrDefault(u => u.Uid == req["uid"]);
            if (user == null || user.Sid != req["sid"]) throw new Refused(401, "invalid session");
            string today = DateTime.Now.ToString("yyyyMMdd");
            if (user.Day != today)
            {
                user.Day = today;
                user.ShareCoinToday = 0;
                user.AdRewardsToday = 0;
            }
            return user;
        }

        static object Remain(User user)
        {
            return new Dictionary<string, object> { ["remain"] = user.Coin };
        }

        static object VisitorLogin(Request req)
        {
            CheckSign(req);
            string device = req["device_id"];
            if (string.IsNullOrEmpty(device)) throw new Refused(400, "missing device_id");
            User user = _users.FirstOrDefault(u => u.DeviceId == device);
            int newCoin = 0;
            if (user == null)
            {
                newCoin = ConfigInt("server", "new_user_coin");
                string uid = (_nextUid++).ToString();
                user = new User { Uid = uid, DeviceId = device, Sid = Guid.NewGuid().ToString("N"), Nickname = "游客" + uid, Coin = newCoin };
                _users.Add(user);
            }
            user.Platform = req["platform"];
            return new Dictionary<string, object>
            {
                ["sid"] = user.Sid,
                ["new_coin"] = newCoin,
                ["user_info"] = new Dictionary<string, object> { ["uid"] = user.Uid, ["nickname"] = user.Nickname, ["area"] = user.Area, ["score"] = user.BestScore },
                ["user_currency"] = new Dictionary<string, object> { ["coin"] = user.Coin },
                ["user_skin"] = user.Skins,
                ["user_achieve"] = user.Achievements,
                ["challenge"] = user.Challenges,
                ["ad_state"] = user.AdState,
            };
        }

        /// <summary>One of nickname, area or coin changes per request.</summary>
        static object UpdateUserInfo(Request req)
        {
            User user = Auth(req);
            if (req["nickname"] != null)
            {
                string name = req["nickname"].Trim();
                if (name.Length == 0 || name.Length > 12) throw new Refused(400, "昵称长度须为1到12个字");
                if (_users.Any(u => u != user && u.Nickname == name)) throw new Refused(400, "该昵称已被使用");
                user.Nickname = name;
                return new Dictionary<string, object> { ["nickname"] = name };
            }
            if (req["area"] != null)
            {
                string area = req["area"];
                if (area.Length != 6 || !area.All(char.IsDigit)) throw new Refused(400, "地区编码无效");
                user.Area = area;
                return new Dictionary<string, object> { ["area"] = area };
            }
            user.Coin = Math.Max(0, Int(req, "coin"));
            return new Dictionary<string, object> { ["coin"] = user.Coin };
        }

        static JsonArray DecodeList(Request req, string name)
        {
            string json = Encoding.UTF8.GetString(Base64(req[name]));
            return JsonNode.Parse(json).AsArray();
        }

        /// <summary>skin_list is Base64 of [[skin id, time], …]; login returns it as user_skin.</summary>
        static object UploadSkin(Request req)
        {
            User user = Auth(req);
            JsonArray skins = new JsonArray();
            foreach (JsonNode item in DecodeList(req, "skin_list"))
            {
                skins.Add(new JsonObject { ["skin_id"] = Num(item[0]), ["time"] = item[1].DeepClone() });
            }
            user.Skins = skins;
            return new Dictionary<string, object> { ["count"] = skins.Count };
        }

        /// <summary>achievement is Base64 of [{"achieve_id":id,"info":[progress, level]}, …].</summary>
        static object UploadAchievement(Request req)
        {
            User user = Auth(req);
            JsonArray list = new JsonArray();
            foreach (JsonNode item in DecodeList(req, "achievement"))
            {
                list.Add(new JsonObject { ["achieve_id"] = Num(item["achieve_id"]), ["info"] = new JsonArray(Num(item["info"][0]), Num(item["info"][1])) });
            }
            user.Achievements = list;
            return new Dictionary<string, object> { ["count"] = list.Count };
        }

        /// <summary>
        /// Records the round and answers rank (the share of other players whose best is below
        /// this score, e.g. "75%") and desc (the line the result dialog shows).
        /// </summary>
        static object UploadScore(Request req)
        {
            Request inner = Decrypt(req);
            User user = Auth(inner);
            int score = Int(inner, "score");
            user.Games++;
            user.LastScore = score;
            if (score > user.BestScore)
            {
                user.BestScore = score;
                user.BestSeq = ++_seq;
            }
            List<User> others = _users.Where(u => u != user && u.Games > 0).ToList();
            int beaten = others.Count(u => u.BestScore < score);
            int percent = others.Count == 0 ? (score > 0 ? 100 : 0) : beaten * 100 / others.Count;
            // The place on the lists: higher bests, and equal bests recorded earlier, come first.
            int place = 1 + _users.Count(u => u != user && u.Games > 0 && u.Platform == user.Platform
                && (u.BestScore > user.BestScore || (u.BestScore == user.BestScore && u.BestSeq < user.BestSeq)));
            return new Dictionary<string, object>
            {
                ["rank"] = percent + "%",
                ["desc"] = string.Format("打败了全国{0}%的玩家，最高分排名第{1}", percent, place),
            };
        }

        /// <summary>type 1 is the endless game (relive_coin), 2 a mission level (level_relive_coin).</summary>
        static object RequestRelive(Request req)
        {
            User user = Auth(req);
            int type = Int(req, "type");
            if (type != 1 && type != 2) throw new Refused(400, "bad relive type");
            int cost = ConfigInt("platform_config", "common_config", type == 1 ? "relive_coin" : "level_relive_coin");
            if (user.Coin < cost) throw new Refused(400, "金币不足");
            user.Coin -= cost;
            return Remain(user);
        }

        /// <summary>Unsigned GETs: best scores above 0, highest first, earlier record first on a tie.</summary>
        static object TopList(int listId, string platform, Func<User, bool> filter)
        {
            var list = _users.Where(u => u.BestScore > 0 && u.Platform == platform && filter(u))
                .OrderByDescending(u => u.BestScore).ThenBy(u => u.BestSeq)
                .Take(ConfigInt("server", "top_list_size"))
                .Select(u => new Dictionary<string, object> { ["uid"] = u.Uid, ["nickname"] = u.Nickname, ["score"] = u.BestScore, ["area"] = u.Area });
            return new Dictionary<string, object> { ["list_id"] = listId, ["top_list"] = list.ToList() };
        }

        static string Segment(Request req, int i)
        {
            return req.Rest.Length > i ? req.Rest[i] : string.Empty;
        }

        static object TotalList(Request req)
        {
            return TopList(1, Segment(req, 0), u => true);
        }

        /// <summary>The province id is the area's first two digits followed by "0000".</summary>
        static object ProvinceList(Request req)
        {
            string province = Segment(req, 1);
            return TopList(2, Segment(req, 0), u => u.Area.Length == 6 && u.Area.Substring(0, 2) + "0000" == province);
        }

        static object CityList(Request req)
        {
            string city = Segment(req, 1);
            return TopList(3, Segment(req, 0), u => city.Length > 0 && u.Area == city);
        }

        static object PlatformConfig(Request req)
        {
            // The game asks for its config while the login reply is read, before it holds a session.
            CheckSign(req);
            return _config["platform_config"];
        }

        static object AdConfig(Request req)
        {
            CheckSign(req);
            return _config["ad_config"];
        }

        static IEnumerable<JsonObject> Goods(string listName)
        {
            JsonNode config = _config["platform_config"];
            JsonArray list = listName == "remove_ad" ? config["order_config"]["remove_ad"].AsArray() : config["goods_config"].AsArray();
            return list.Select(g => g.AsObject());
        }

        static object CreateOrder(Request req)
        {
            User user = Auth(req);
            string goodsId = req["goods_id"];
            Order order = NewOrder(user, goodsId, "O" + DateTime.Now.ToString("yyyyMMddHHmmss") + (++_seq));
            if (order == null) throw new Refused(404, "商品不存在");
            return new Dictionary<string, object> { ["order_id"] = order.Id, ["goods_id"] = goodsId, ["goods_price"] = ConfigIntOf(order.Goods, "goods_price") };
        }

        /// <summary>Records an order of these goods for the user; null when the goods are unknown.</summary>
        static Order NewOrder(User user, string goodsId, string id)
        {
            JsonObject goods = Goods("remove_ad").FirstOrDefault(g => Text(g["goods_id"]) == goodsId);
            bool removeAd = goods != null;
            goods = goods ?? Goods("goods").FirstOrDefault(g => Text(g["goods_id"]) == goodsId);
            if (goods == null) return null;
            Order order = new Order { Id = id, Uid = user.Uid, Goods = goods, RemoveAd = removeAd };
            _orders[order.Id] = order;
            return order;
        }

        /// <summary>
        /// The store's receipt for this order id when its signature (HMAC-SHA1 with store_key of
        /// "order_id&amp;goods_id") is the store's; otherwise null.
        /// </summary>
        static JsonObject StoreReceipt(string receiptData, string orderId)
        {
            JsonObject receipt;
            try { receipt = JsonNode.Parse(receiptData ?? "null") as JsonObject; }
            catch (System.Text.Json.JsonException) { return null; }
            if (receipt == null || Text(receipt["order_id"]) != orderId) return null;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes((string)_config["server"]["store_key"])))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(orderId + "&" + Text(receipt["goods_id"])));
                return Convert.ToHexString(hash).ToLowerInvariant() == Text(receipt["signature"]) ? receipt : null;
            }
        }

        static int ConfigIntOf(JsonObject obj, string name)
        {
            return Num(obj[name]);
        }

        /// <summary>
        /// An order of this user with the store's signed receipt is paid; it is delivered once. A
        /// store order paid straight from the shop, never created here, is learned from its receipt.
        /// </summary>
        static object VerifyOrder(Request req)
        {
            User user = Auth(req);
            string orderId = req["order_id"] ?? string.Empty;
            JsonObject receipt = StoreReceipt(req["receipt_data"], orderId);
            Order order;
            if (!_orders.TryGetValue(orderId, out order) && receipt != null)
            {
                order = NewOrder(user, Text(receipt["goods_id"]), orderId);
            }
            if (order == null || order.Uid != user.Uid) throw new Refused(404, "订单不存在");
            if (receipt == null) throw new Refused(400, "订单未支付");
            if (order.Delivered) throw new Refused(400, "订单已发货");
            order.Delivered = true;
            int coin = ConfigIntOf(order.Goods, "coin");
            user.Coin += coin;
            if (order.RemoveAd) user.AdState = 1;
            return new Dictionary<string, object> { ["order_id"] = order.Id, ["coin"] = coin, ["total_coin"] = user.Coin, ["ad_state"] = user.AdState };
        }

        /// <summary>Each recorded share pays share_per_reward coins up to share_reward_day_limit a day.</summary>
        static object ShareRecord(Request req)
        {
            User user = Auth(req);
            int per = ConfigInt("platform_config", "share_config", "share_per_reward");
            int limit = ConfigInt("platform_config", "share_config", "share_reward_day_limit");
            int coin = Math.Min(per, limit - user.ShareCoinToday);
            if (coin <= 0) throw new Refused(400, "今日分享奖励已达上限");
            user.ShareCoinToday += coin;
            user.Coin += coin;
            return new Dictionary<string, object> { ["coin"] = coin, ["remain"] = user.Coin, ["today_reward"] = user.ShareCoinToday };
        }

        static object ShareInfo(Request req)
        {
            User user = Auth(req);
            return new Dictionary<string, object>
            {
                ["share_url"] = ((string)_config["server"]["share_url"]).Replace("{uid}", user.Uid),
                ["today_reward"] = user.ShareCoinToday,
                ["total_reward"] = ConfigInt("platform_config", "share_config", "share_reward_day_limit"),
            };
        }

        /// <summary>Takes the lottery cost; the skin itself is drawn by the game and uploaded later.</summary>
        static object GetSkin(Request req)
        {
            User user = Auth(req);
            int cost = Int(req, "cost");
            if (cost <= 0) throw new Refused(400, "bad cost");
            if (user.Coin < cost) throw new Refused(400, "金币不足");
            user.Coin -= cost;
            return Remain(user);
        }

        /// <summary>
        /// The game sends the achievement level as "progress"; each level pays once the coins that
        /// config's achieve_reward lists for that achievement id and level.
        /// </summary>
        static object AchieveReward(Request req)
        {
            User user = Auth(req);
            string id = Int(req, "achieve_id").ToString(), level = Int(req, "progress").ToString();
            int reward = ConfigInt("server", "achieve_reward", id, level);
            if (!user.AchieveRewards.Add(id + ":" + level)) throw new Refused(400, "奖励已领取");
            user.Coin += reward;
            return Remain(user);
        }

        static object CommentReward(Request req)
        {
            User user = Auth(req);
            if (user.CommentRewarded) throw new Refused(400, "奖励已领取");
            user.CommentRewarded = true;
            user.Coin += ConfigInt("server", "comment_reward");
            return Remain(user);
        }

        /// <summary>A mission level pays its own reward once; login lists the completed levels as "challenge".</summary>
        static object ChallengeReward(Request req)
        {
            User user = Auth(req);
            int level = Int(req, "level");
            if (user.Challenges.Contains(level)) throw new Refused(400, "奖励已领取");
            int reward = ConfigInt("server", "challenge_reward", level.ToString());
            user.Challenges.Add(level);
            user.Coin += reward;
            return new Dictionary<string, object> { ["remain_coin"] = user.Coin, ["level"] = level };
        }

        /// <summary>A watched rewarded video pays ad_reward coins, ad_reward_day_count times a day.</summary>
        static object AdReward(Request req)
        {
            User user = Auth(req);
            int limit = ConfigInt("server", "ad_reward_day_count");
            if (user.AdRewardsToday >= limit) throw new Refused(400, "今日次数已用完");
            user.AdRewardsToday++;
            int coin = ConfigInt("server", "ad_reward");
            user.Coin += coin;
            return new Dictionary<string, object> { ["coin"] = coin, ["remain"] = user.Coin, ["remain_count"] = limit - user.AdRewardsToday };
        }

        /// <summary>Reports (recommend performance, ad counts, ad and order completion) are only logged.</summary>
        static object Report(Request req)
        {
            Auth(req);
            return new Dictionary<string, object>();
        }
    }
}
