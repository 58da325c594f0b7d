/*
 * Runs the skin lottery screen. A draw button checks, in this order, that no draw is animating,
 * the daily limit, the coin balance against that draw's cost, whether SkinManager can still draw
 * that type, and the network. Only then does it ask the server, passing the cost. The server
 * callback stores the remaining coins, LotteryResult picks and grants a skin, and Lottery plays
 * the capsule animation, which ends by opening a UINewSkin dialog. _isPlaying stays set from
 * LotteryResult until that animation ends.
 */
using System;
using System.Collections;
using Scripts.Core.Message;
using Scripts.Core.Sound;
using Scripts.Core.Resource;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	public class UITomas : MonoBehaviour
	{
		public Button _btnBack;
		public GameObject _ballNode;
		public Button _lotteryNormal;
		public Button _lotterySpecial;
		public Image _ball;
		public UIAnimation _tomasBall;
		public UIAnimation _tomasBar;
		public Image _ballBg;
		public Image _question;
		/// <summary>
		/// While true, both draw buttons return at once; it is cleared when the reveal ends or in
		/// SoldOut.
		/// </summary>
		private bool	_isPlaying;
		/// <summary>
		/// Position of the ball node at Start; Lottery restores it before each draw, so every
		/// reveal starts from the same place.
		/// </summary>
		private Vector3 _ballInitPosition;

		public Button _charge;
		public Text	_coin;

		public Button _tips;
		// Use this for initialization
		void Start ()
		{
			EventTriggerListener.Get(_btnBack.gameObject).onClick += this.BackBtnClicked;
			EventTriggerListener.Get(_lotteryNormal.gameObject).onClick += this.LotteryNormalClicked;
			EventTriggerListener.Get(_lotterySpecial.gameObject).onClick += this.LotterySpecialClicked;
			EventTriggerListener.Get(_charge.gameObject).onClick += this.ChargeBtnClicked;
			EventTriggerListener.Get(_tips.gameObject).onClick += this.TipBtnClicked;
			_coin.text = GameManager.Instance.CoinCount.ToString();
			MessageHandler.Instance.addListener<int,int>(Messages.COIN_CHANGED, CoinChanged);
			_ballInitPosition = _ballNode.transform.position;

			// The tips popup shows on the first visit, tracked by a PlayerPrefs flag set to 1
			// here, or on every visit while Configs reports review mode.
			if(PlayerPrefs.GetInt("IsFirstTimeInTomas", 0) == 0 || Configs.Instance.IsInReview)
			{
				PlayerPrefs.SetInt("IsFirstTimeInTomas", 1);
				UITomasTips uiTips = Instantiate(Resources.Load("prefab/UI/UITomasTips", typeof(UITomasTips))) as UITomasTips;
				uiTips.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
			}
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void BackBtnClicked(GameObject obj)
		{
			DestroyImmediate(this.gameObject);
		}

		public void LotterySpecialClicked(GameObject obj)
		{
			if(_isPlaying == true)
			{
				// 扭蛋中
				return;
			}
			if(GameManager.Instance.HasReachedLotteryLimit())
			{
				WindowManager.Instance.ShowMessageBox("今天抽奖次数已达上限!");
				return;
			}
			// 检测金币是否足够
			if(GameManager.Instance.CoinCount >= Configs.Instance.SpecialLotteryCost)
			{
				// 检测皮肤是否可以抽取
				if(SkinManager.Instance.CanLottery(LotteryType.Special))
				{
					if(Network.Instance.HasNetworkConnected())
					{
						// The loading indicator stays up until GetSpecialSkinCallback hides it.
						WindowManager.Instance.ShowLoadingProgress("网络连接超时，请稍后重试");
						Network.Instance.GetSkin(Configs.Instance.SpecialLotteryCost, GetSpecialSkinCallback);
					}
					else
					{
						WindowManager.Instance.ShowMessageBox("当前没有网络连接，请联网后重试");
					}
				}
				else
				{
					// SoldOut also restores both button images and clears _isPlaying.
					this.SoldOut(LotteryType.Special);
				}
			}
			else
			{
				// 跳出金币不足的提示
				UILackMoney uiLackMoney = Instantiate(Resources.Load("prefab/UI/UILackMoney", typeof(UILackMoney))) as UILackMoney;
				// Passing false keeps the popup's prefab layout under the UI root.
				uiLackMoney.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
				return;
			}
		}

		/// <summary>
		/// Mirrors LotterySpecialClicked with the normal cost and type; the server reply goes to
		/// GetNormalSkinCallback.
		/// </summary>
		public void LotteryNormalClicked(GameObject obj)
		{
			if(_isPlaying == true) 
			{
				return;
			}
			
			if(GameManager.Instance.HasReachedLotteryLimit())
			{
				WindowManager.Instance.ShowMessageBox("今天抽奖次数已达上限!");
				return;
			}
			// 检测金币是否足够
			if(GameManager.Instance.CoinCount >= Configs.Instance.NormalLotteryCost)
			{
				// 检测皮肤是否可以抽取
				if(SkinManager.Instance.CanLottery(LotteryType.Normal))
				{
					if(Network.Instance.HasNetworkConnected())
					{
						WindowManager.Instance.ShowLoadingProgress("网络连接超时，请稍后重试");
						Network.Instance.GetSkin(Configs.Instance.NormalLotteryCost, GetNormalSkinCallback);
					}
					else
					{
						WindowManager.Instance.ShowMessageBox("当前没有网络连接，请联网后重试");
					}
				}
				else
				{
					this.SoldOut(LotteryType.Normal);
				}
			}
			else
			{
				// 跳出金币不足的提示
				UILackMoney uiLackMoney = Instantiate(Resources.Load("prefab/UI/UILackMoney", typeof(UILackMoney))) as UILackMoney;
				uiLackMoney.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
				return;
			}
		}

		private void Lottery(LotteryType type, int skinId)
		{
			// Resets the stage at once: the ball is hidden, the zero-length fades make the
			// background and question mark fully opaque, and the ball returns to its cached start
			// position.
			_ballNode.SetActive(false);
			_ballBg.DOFade(1, 0);
			_question.DOFade(1, 0);
			_ballNode.transform.position = new Vector3(_ballInitPosition.x, _ballInitPosition.y, _ballInitPosition.z);
			// The completion callback of the ball animation drives the reveal. The background and
			// question mark fade together over 1 s, and then the ball appears with the drawn
			// skin's icon and bounces.
			_tomasBall.Play(()=>{
				Sequence seq = DOTween.Sequence();
				seq.Append(_ballBg.DOFade(0, 1));
				seq.Join(_question.DOFade(0,1));
				seq.AppendCallback(()=>{
					Skin skin = SkinManager.Instance.GetSkinById(skinId);
					_ballNode.SetActive(true);
					AssetRef.SetImage(_ball.GetComponent<Image>(), skin.icon_normal);
					SoundManager.instance.PlayAudioEffect("getskin");
					Sequence seq2 = DOTween.Sequence();
					// The ball bounces in local Y through 10, 25, 10, 15 and 10, taking 0.4, 0.3,
					// 0.3, 0.1 and 0.1 s, 1.2 s in all, before the dialog opens.
					seq2.Append(_ballNode.transform.DOLocalMoveY(10, 0.4f));
					seq2.Append(_ballNode.transform.DOLocalMoveY(25, 0.3f));
					seq2.Append(_ballNode.transform.DOLocalMoveY(10, 0.3f));
					seq2.Append(_ballNode.transform.DOLocalMoveY(15, 0.1f));
					seq2.Append(_ballNode.transform.DOLocalMoveY(10, 0.1f));
					seq2.AppendCallback(()=>{
						// The draw buttons are unlocked and their normal images restored only
						// here, after the bounce.
						_isPlaying = false;
						AssetRef.SetImage(_lotterySpecial.GetComponent<Image>(), @"Prefab/Items/btn_tomas_normal");
						AssetRef.SetImage(_lotteryNormal.GetComponent<Image>(), @"Prefab/Items/btn_tomas_normal");

						UINewSkin uiNewSkin = Instantiate(Resources.Load("prefab/UI/UINewSkin", typeof(UINewSkin))) as UINewSkin;
						uiNewSkin.SetSkinId(skinId);
						Scripts.Core.Scene.ScenesManager.Instance.CurrentScene().AddDialog(uiNewSkin.gameObject, "share");
					});
					seq2.Play();
				});
				seq.Play();
				// This sound starts with the fade, before the reveal's own sound.
				SoundManager.instance.PlayAudioEffect("getingskin");
			});
			// The bar animation and the lottery background music start together with the ball
			// animation.
			_tomasBar.Play();
			SoundManager.instance.PlayBGaudio("lottery");
		}

		/// <summary>
		/// Runs when SkinManager cannot draw the given type. It leaves the screen ready for another
		/// try and names the sold-out type in a message box.
		/// </summary>
		public void SoldOut(LotteryType type)
		{
			AssetRef.SetImage(_lotterySpecial.GetComponent<Image>(), @"Prefab/Items/btn_tomas_normal");
			AssetRef.SetImage(_lotteryNormal.GetComponent<Image>(), @"Prefab/Items/btn_tomas_normal");
			_isPlaying = false;
			if(type == LotteryType.Normal)
			{
				WindowManager.Instance.ShowMessageBox("普通扭蛋已经全部售空啦!");
			}
			else if(type == LotteryType.Special)
			{
				WindowManager.Instance.ShowMessageBox("高级扭蛋已经全部售空啦!");
			}
		}

		/// <summary>
		/// Routes the same way as the skin panel's charge button: the charge window when
		/// StoreSwitch is on, otherwise share-for-gift, or a message box when the device reports no
		/// reachability.
		/// </summary>
		public void ChargeBtnClicked(GameObject obj)
		{
			if(GameManager.Instance.StoreSwitch == true)
			{
				WindowManager.Instance.ShowCharge();
			}
			else
			{
				if(Application.internetReachability == NetworkReachability.NotReachable)
				{
					WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法进行分享!");
				}
				else
				{
					WindowManager.Instance.ShareForGift();
				}
			}
		}

		public void TipBtnClicked(GameObject obj)
		{
			UITomasTips uiTips = Instantiate(Resources.Load("prefab/UI/UITomasTips", typeof(UITomasTips))) as UITomasTips;
			uiTips.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
		}

		private void CoinChanged(params object[] objs)
		{
			_coin.text = GameManager.Instance.CoinCount.ToString();
		}

		void OnDestroy()
		{
			MessageHandler.Instance.removeListener<int,int>(Messages.COIN_CHANGED, CoinChanged);
		}

		private void LotteryResult(LotteryType type)
		{
			// The skin is picked and granted from SkinManager after the server reply, and recorded
			// as NewSkinId.
			int skinId = SkinManager.Instance.GetRandomBall(type);
			SkinManager.Instance.AddSkin(skinId);
			SkinManager.Instance.NewSkinId = skinId;
			
			// 抽奖次数
			GameManager.Instance.AddLotteryTime();
			
			SoundManager.instance.PlayAudioEffect("button");
			// Locks both draw buttons until the reveal that Lottery starts below has ended.
			_isPlaying = true;
			if(type == LotteryType.Normal)
			{
				AssetRef.SetImage(_lotteryNormal.GetComponent<Image>(), @"Prefab/Items/btn_tomas_pressed");
				// The second argument, Lottery, is passed through unchanged to COIN_CHANGED listeners.
				MessageHandler.Instance.notify(Messages.COIN_CHANGED, -Configs.Instance.NormalLotteryCost, (int)GameManager.CoinChangeType.Lottery);
			}
			else if(type == LotteryType.Special)
			{
				AssetRef.SetImage(_lotterySpecial.GetComponent<Image>(), @"Prefab/Items/btn_tomas_pressed");
				MessageHandler.Instance.notify(Messages.COIN_CHANGED, -Configs.Instance.SpecialLotteryCost, (int)GameManager.CoinChangeType.Lottery);
			}
			Lottery(type, skinId);
		}

		private void GetNormalSkinCallback(System.Collections.Hashtable response)
		{
			WindowManager.Instance.HideLoadingProgress();
			Hashtable data = response["data"] as Hashtable;
			// The response must hold a data table with a remain value. CoinCount is set to it
			// before LotteryResult, so this screen's COIN_CHANGED handler, which rereads
			// CoinCount, shows the server balance.
			int remain = int.Parse(data["remain"].ToString());
			GameManager.Instance.CoinCount = remain;
			LotteryResult(LotteryType.Normal);
			// Called after LotteryResult, so the count of owned skins already includes the new
			// one.
			AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalSkinCount, SkinManager.Instance.GetCurrentSkins().Count);
			MessageHandler.Instance.notify(Messages.REFRESH_ACHIEVEMENT);
		}

		private void GetSpecialSkinCallback(System.Collections.Hashtable response)
		{
			WindowManager.Instance.HideLoadingProgress();
			Hashtable data = response["data"] as Hashtable;
			int remain = int.Parse(data["remain"].ToString());
			GameManager.Instance.CoinCount = remain;
			LotteryResult(LotteryType.Special);
			AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalSkinCount, SkinManager.Instance.GetCurrentSkins().Count);
			MessageHandler.Instance.notify(Messages.REFRESH_ACHIEVEMENT);
		}
	}

}
