/*
 * Message names shared by senders and listeners of MessageHandler, which keys listeners by the
 * exact string, so a literal spelled differently from a constant here reaches nobody.
 */
namespace Scripts.Core.Message
{
    /// <summary>
    /// Message names for MessageHandler; each value is the constant's own name.
    /// </summary>
    public static class Messages
    {
        public const string ACHIEVEMENT_STATE_CHANGED = "ACHIEVEMENT_STATE_CHANGED";
        public const string AD_STATE_CHANGED = "AD_STATE_CHANGED";
        public const string AREA_CHANGED = "AREA_CHANGED";
        public const string BACK_FROM_VIDEO_AD = "BACK_FROM_VIDEO_AD";
        public const string BEST_SCORE_UPDATED = "BEST_SCORE_UPDATED";
        /// <summary>
        /// Notified with no arguments by PurchaseManager once ads are removed by a purchase or a
        /// restore.
        /// </summary>
        public const string CHARGE_GIFT_UPDATE = "CHARGE_GIFT_UPDATE";
        /// <summary>
        /// Carries a coin source code as its second argument; the codes come from
        /// GameManager.CoinChangeType, SourceType and ResourceFlowManager.FlowType.
        /// </summary>
        public const string COIN_CHANGED = "COIN_CHANGED";
        public const string COLLIDE_WITH_FLOOR = "COLLIDE_WITH_FLOOR";
        /// <summary>
        /// Sent with no arguments by RingBase.FrameTouched while playing; the touch also turns that
        /// hoop's next pass into a plain shot.
        /// </summary>
        public const string COLLIDE_WITH_FRAME = "COLLIDE_WITH_FRAME";
        public const string COMMENT_SUCCESS = "COMMENT_SUCCESS";
        public const string CONTINUE_GAME = "CONTINUE_GAME";
        public const string DELAY_MISSION_RESTART_GAME = "DELAY_MISSION_RESTART_GAME";
        public const string DELAY_SHOW_RESTART_GAME = "DELAY_SHOW_RESTART_GAME";
        public const string DISAGREE_RULE = "DISAGREE_RULE";
        public const string FAIL_TO_FINISH_AD = "FAIL_TO_FINISH_AD";
        /// <summary>
        /// Carries one GameManager.DeadMethod; SceneGame.BallDead ignores the message unless
        /// exactly one argument comes with it.
        /// </summary>
        public const string GAME_BALL_DEAD = "GAME_BALL_DEAD";
        public const string GAME_PAUSE = "GAME_PAUSE";
        public const string GAME_PLAYING = "GAME_PLAYING";
        /// <summary>
        /// Sent by SceneGame.ContinueGame after InitGame(true) has rebuilt the ball and hoops for a
        /// revive.
        /// </summary>
        public const string GAME_REBORN = "GAME_REBORN";
        public const string GAME_RESUME = "GAME_RESUME";
        public const string GAME_START = "GAME_START";
        public const string GAME_STATE_RESTART = "GAME_STATE_RESTART";
        public const string GET_ACHIEVEMENT_COIN = "GET_ACHIEVEMENT_COIN";
        public const string GET_ACHIEVEMENT_REWARD = "GET_ACHIEVEMENT_REWARD";
        public const string GET_COMMENT_COIN = "GET_COMMENT_COIN";
        public const string GET_SHARE_INFO = "GET_SHARE_INFO";
        public const string NAME_CHANGED = "NAME_CHANGED";
        public const string NAME_ERROR = "NAME_ERROR";
        public const string NEW_USER_REWARD = "NEW_USER_REWARD";
        /// <summary>
        /// Carries the id of the scored hoop; SceneGame scores it 1 and resets the swish streak.
        /// </summary>
        public const string NORMAL_SHOOT = "NORMAL_SHOOT";
        public const string RANK_INFO_UPDATED = "RANK_INFO_UPDATED";
        public const string REFRESH_ACHIEVEMENT = "REFRESH_ACHIEVEMENT";
        public const string RESTART_GAME = "RESTART_GAME";
        public const string RESTART_MISSION = "RESTART_MISSION";
        public const string SCORE_CHANGED = "SCORE_CHANGED";
        public const string SCREEN_TOUCHED = "SCREEN_TOUCHED";
        public const string SCROLL_RESUME = "SCROLL_RESUME";
        public const string SCROll_PAUSE = "SCROll_PAUSE";
        public const string SHARE_CANCEL = "SHARE_CANCEL";
        public const string SHARE_FAIL = "SHARE_FAIL";
        public const string SHARE_READY = "SHARE_READY";
        public const string SHARE_SUCCESS = "SHARE_SUCCESS";
        /// <summary>
        /// Carries the swish's score and the ball's offset from the hoop centre in hundredths, for
        /// example 3 and -12.
        /// </summary>
        public const string SHOOT_INROW = "SHOOT_INROW";
        public const string SKIN_CHANGED = "SKIN_CHANGED";
        public const string SKIN_UPDATED = "SKIN_UPDATED";
        /// <summary>
        /// Carries that offset alone, as an int; SceneGame passes it on in SHOOT_INROW.
        /// </summary>
        public const string SWISH_SHOOT = "SWISH_SHOOT";
        public const string UIMainBack = "UIMainBack";
        public const string UIMainMove = "UIMainMove";
        public const string UIMissionExitMove = "UIMissionExitMove";
        public const string UIMissionSelfExit = "UIMissionSelfExit";
    }
}
