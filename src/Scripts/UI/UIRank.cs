/*
 * Leaderboard panel with total, province and city tabs. It slides in, requests all three top
 * lists, and builds each list's cells in batches of ten at most once: when that list is non-empty
 * and either its tab is clicked or RANK_INFO_UPDATED names it. Lists use index 0–2 in
 * GetCurrentRankList, _rankCells, _hasLoadedRank and the tab arrays, while AddAllRankInfo,
 * AddRankInfo and SetUserRank take a rank id one higher. Building the cell that matches the user's
 * uid records the user's position in GameManager, which RefreshSelfInfo shows for the selected
 * tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _2048Base;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Resource;
using DG.Tweening;

namespace Scripts.UI
{
    public class UIRank : MonoBehaviour
    {
        public Button _btnBack;
        public Button _btnShare;
        /// <summary>
        /// One cell parent per list, indexed by rank id minus one. AddRankInfo checks whether the
        /// parent is named "totalRankGrid" to decide on the entry animation.
        /// </summary>
        public GameObject[] _rankContent;
        public Image[] _lines;
        public Text[] _tabs;
        public Text _noRankTitle;
        private int _currentIndex;
        public Text _userName;
        public Text _userScore;
        public Image _imgRank;
        public Text _rankStr;
        public Button _btnReName;
        public Button _btnTip;
        public Text _selfLocation;
        public Button _btnUpLoad;
        /// <summary>
        /// Set on the first native location request, so RequestLocation asks at most once per
        /// panel.
        /// </summary>
        public bool _hasRequestLocation = false;
        public GameObject[] _scrollViews;
        /// <summary>
        /// Counts tip button clicks for the whole life of the panel and is never reset.
        /// </summary>
        private int _tipsCount = 0;
        private ArrayList _currentRank = new ArrayList();
        /// <summary>
        /// Holds every cell built so far, one list each for total, province and city, so
        /// NameChanged can rename the user's own cells.
        /// </summary>
        private List<List<UIRankCell>> _rankCells = new List<List<UIRankCell>>();
        public Vector3 _btnUploadPos = Vector3.zero;
        /// <summary>
        /// One flag per list, filled at the end of Start. A flag becomes true once that list's
        /// cells are being built, so they are never added twice.
        /// </summary>
        public List<bool> _hasLoadedRank = new List<bool>();

        /// <summary>
        /// Batch size for building cells. With 25 entries, AddAllRankInfo runs batches starting at
        /// 0, 10 and 20, covering 10, 10 and 5 cells.
        /// </summary>
        private static int CELL_COUNT = 10;

        private void Start()
        {
            // Slides in by one screen width to the left; BackBtnClicked moves it back by the same
            // distance.
            transform.DOMoveX(transform.position.x - Screen.width, UIMain.tweenTime);

            EventTriggerListener.Get(_btnBack.gameObject).onClick += BackBtnClicked;
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;
            EventTriggerListener.Get(_tabs[0].gameObject).onClick += TotalTabClicked;
            EventTriggerListener.Get(_tabs[1].gameObject).onClick += ProvinceTabClicked;
            EventTriggerListener.Get(_tabs[2].gameObject).onClick += CityTabClicked;
            EventTriggerListener.Get(_btnReName.gameObject).onClick += ReNameBtnClicked;
            // The upload button opens the same rename flow as the rename button.
            EventTriggerListener.Get(_btnUpLoad.gameObject).onClick += ReNameBtnClicked;
            EventTriggerListener.Get(_btnTip.gameObject).onClick += TipBtnClicked;

            MessageHandler.Instance.addListener<string>(Messages.NAME_ERROR, ReNameError);
            MessageHandler.Instance.addListener<string>(Messages.NAME_CHANGED, NameChanged);
            MessageHandler.Instance.addListener<string>(Messages.AREA_CHANGED, AreaChanged);
            MessageHandler.Instance.addListener<int>(Messages.RANK_INFO_UPDATED, RankInfoUpdated);
            MessageHandler.Instance.addListener(Messages.DISAGREE_RULE, DisagreeUserRule);
            // Requests list 0 (total), 1 (province) and 2 (city) once when the panel opens;
            // nothing in this panel requests them again.
            Network.Instance.SendTopListRequest(0,GameManager.Instance.RankInfoCallBack);
            Network.Instance.SendTopListRequest(1, GameManager.Instance.RankInfoCallBack);
            Network.Instance.SendTopListRequest(2, GameManager.Instance.RankInfoCallBack);
            RefreshRankTab();
            RankTabClicked(0);
            _userName.text = GameManager.Instance.NickName;
            // The order of these Add calls fixes which index means total, province and city in
            // _rankCells.
            List<UIRankCell> totalList = new List<UIRankCell>();
            List<UIRankCell> provinceList = new List<UIRankCell>();
            List<UIRankCell> cityList = new List<UIRankCell>();
            _rankCells.Add(totalList);
            _rankCells.Add(provinceList);
            _rankCells.Add(cityList);
            CheckChangedName();
            CheckUserAgreement();
            _btnUploadPos = _btnUpLoad.transform.position;
            UpdateUploadBtn();
            TrackingManager.Instance.RecordEvent("rank.show", "clicked", "1");
            for(int i=0; i<3; i++)
            {
                _hasLoadedRank.Add(false);
            }
            // Counterpart of the UIMainBack notification sent by BackBtnClicked.
            MessageHandler.Instance.notify(Messages.UIMainMove);
        }

        void UpdateUploadBtn()
        {
            // Always hides the button here; NameChanged is the only place in this panel that shows
            // it again.
            _btnUpLoad.gameObject.SetActive(false);
        }

        void RefreshSelfInfo()
        {
            _userName.text = GameManager.Instance.NickName;
            _userScore.text = GameManager.Instance.BestScore.ToString();
            // The medal is hidden and the text shown first, so the zero case only needs to set the
            // text.
            _imgRank.gameObject.SetActive(false);
            _rankStr.gameObject.SetActive(true);
            int nRank = 0;
            switch (_currentIndex)
            {
                case 0:
                    nRank = GameManager.Instance.SelfTotalRank;
                    break;
                case 1:
                    nRank = GameManager.Instance.SelfProvinceRank;
                    break;
                case 2:
                    nRank = GameManager.Instance.SelfCityRank;
                    break;
            }
            // A rank of 0 means no position is recorded and shows a fixed placeholder text. Ranks
            // 1–3 show the medal image rank_1 to rank_3, and anything above 3 shows the number, so
            // 7 shows "7".
            if (nRank == 0)
            {
                _rankStr.text = "未上榜";
            }
            else if (nRank > 3)
            {
                _imgRank.gameObject.SetActive(false);
                _rankStr.text = nRank.ToString();
                _rankStr.gameObject.SetActive(true);
            }
            else
            {
                _imgRank.gameObject.SetActive(true);
                AssetRef.SetImage(_imgRank.GetComponent<Image>(), string.Format("Prefab/Items/rank_{0}", nRank));
                _rankStr.gameObject.SetActive(false);
            }
            _selfLocation.gameObject.SetActive(true);
            _selfLocation.text = LocationManager.Instance.GetLocation(GameManager.Instance.Area);
        }

        void CheckUserAgreement()
        {
            // The dialog opens only in review mode, while the "UserAgreement" pref still reads the
            // default "0", and when a network is reachable. This panel never writes that pref.
            if (Configs.Instance.IsInReview)
            {
                string checkStr = PlayerPrefs.GetString("UserAgreement", "0");
                if (checkStr == "0" && Application.internetReachability != NetworkReachability.NotReachable && Configs.Instance.IsInReview)
                {
                    UIUserAgreement useragreement = Instantiate(Resources.Load("prefab/UI/UIUserAgreement", typeof(UIUserAgreement))) as UIUserAgreement;
                    useragreement.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
                }
            }
            
        }

        void CheckChangedName()
        {
            // The rename dialog opens on entry only for names containing the checked literal,
            // while the "ChangedName" pref is still "0" and a network is reachable.
            if (!GameManager.Instance.NickName.Contains("游客"))
            {
                return;
            }
            string checkStr = PlayerPrefs.GetString("ChangedName", "0");
            if (checkStr == "0" && Application.internetReachability != NetworkReachability.NotReachable)
            {
                UIChangeName uichangename = Instantiate(Resources.Load("prefab/UI/UIChangeName", typeof(UIChangeName))) as UIChangeName;
                uichangename.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            }
        }

        void TotalTabClicked(GameObject obj)
        {
            // Unlike the province and city tabs, this does not start building cells; the total
            // list is built only through RankInfoUpdated.
            RankTabClicked(0);
        }

        private void RequestLocation()
        {
            // The event is recorded on every call. The native request runs only when the area is
            // empty and this panel has not asked yet, and it calls StartSingleLocation on the
            // current Android activity.
            TrackingManager.Instance.RecordEvent("rank.noadd.show", "clicked", "1");
            if (GameManager.Instance.Area == string.Empty &&
            !_hasRequestLocation)
            {
                _hasRequestLocation = true;
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("StartSingleLocation");
            }
        }

        void ProvinceTabClicked(GameObject obj)
        {
            RankTabClicked(1);
            // Builds province cells at most once, with rank id 2. If the list is still empty,
            // nothing is built and the flag stays false, so a later click or RANK_INFO_UPDATED can
            // still build it.
            if (!_hasLoadedRank[1] && GetCurrentRankList(1).Count>0)
            {
                _hasLoadedRank[1] = true;
                StartCoroutine(AddAllRankInfo(2));
            }
            RequestLocation();
        }

        void CityTabClicked(GameObject obj)
        {
            RankTabClicked(2);
            // Same as the province tab, for index 2 and rank id 3.
            if (!_hasLoadedRank[2] && GetCurrentRankList(2).Count > 0)
            {
                _hasLoadedRank[2] = true;
                StartCoroutine(AddAllRankInfo(3));
            }
            RequestLocation();
        }

        void ReNameBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("rank.rename", "clicked", "1");
            
            // When offline, only a message box is shown and no dialog opens.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法修改名字!");
            }
            else
            {
                UIChangeName uichangename = Instantiate(Resources.Load("prefab/UI/UIChangeName", typeof(UIChangeName))) as UIChangeName;
                uichangename.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            }
        }

        void TipBtnClicked(GameObject obj)
        {
            _tipsCount++;
            // Clicks one to four open the tips popup; the fifth click and every later one open
            // UIConfig instead.
            if(_tipsCount>=5)
            {
                UIConfig uiconfig = Instantiate(Resources.Load("prefab/UI/UIConfig", typeof(UIConfig))) as UIConfig;
                uiconfig.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            }
            else
            {
                UIRankTips uirankTip = Instantiate(Resources.Load("prefab/UI/UIRankTips", typeof(UIRankTips))) as UIRankTips;
                uirankTip.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            }
        }

        // Change the rank list
        private void RankTabClicked(int index)
        {

            // Tabs switch through CanvasGroup instead of deactivating objects. All scroll views
            // stay active, and hidden ones are invisible and receive no raycasts.
            for (int i = 0; i < _scrollViews.Length; i++)
            {
                if (i == index)
                {
                    _scrollViews[i].GetComponent<CanvasGroup>().alpha = 1;
                    _scrollViews[i].GetComponent<CanvasGroup>().blocksRaycasts = true;
                }
                else
                {
                    _scrollViews[i].GetComponent<CanvasGroup>().alpha = 0;
                    _scrollViews[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
            }
            // Shows the empty-list title for the chosen list; RefreshNoRankTitle repeats this
            // check after cells are built.
            _noRankTitle.gameObject.SetActive(GetCurrentRankList(index).Count == 0);
            _currentIndex = index;
            RefreshRankTab();
            RefreshSelfInfo();
        }

        /// <summary>
        /// The selected tab shows its underline and one text color; every other tab is hidden-lined
        /// and uses a second color.
        /// </summary>
        void RefreshRankTab()
        {
            for (int i = 0; i < _lines.Length; i++)
            {
                _lines[i].gameObject.SetActive(_currentIndex == i);
            }
            for (int i = 0; i < _tabs.Length; i++)
            {
                if (i == _currentIndex)
                {
                    _tabs[i].color = new Color(0.384f, 0.808f, 1f, 1f);
                }
                else
                {
                    _tabs[i].color = new Color(0.573f, 0.663f, 0.725f, 1f);
                }
            }
        }

        private void Update()
        {

        }

        public void BackBtnClicked(GameObject obj)
        {
            MessageHandler.Instance.notify(Messages.UIMainBack);
            // The panel is destroyed only after the slide-out tween completes.
            transform.DOMoveX(transform.position.x + Screen.width, UIMain.tweenTime).OnComplete(delegate
            {
                DestroyImmediate(gameObject);
            });
        }

        public void ShareBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("rank.sharerank", "clicked", "1");
            UIShare us = Instantiate(Resources.Load("prefab/UI/UIShare", typeof(UIShare))) as UIShare;
            us.SetShareType(UIShare.ShareType.Rank);
            ScenesManager.Instance.CurrentScene().AddDialog(us.gameObject, "UIShare(Clone)");
        }

        public void ReNameError(params object[] objs)
        {
            // These handlers accept exactly one argument and ignore any other call.
            if (objs == null || objs.Length != 1)
            {
                return;
            }
            string strResult = objs[0].ToString();
            WindowManager.Instance.ShowMessageBox(strResult);
        }

        public void NameChanged(params object[] objs)
        {
            if (objs == null || objs.Length != 1)
            {
                return;
            }
            string strName = objs[0].ToString();
            _userName.text = strName;
            GameManager.Instance.NickName = strName;
            // The new name is saved under the "NickName" pref as well as in GameManager.
            PlayerPrefs.SetString("NickName", strName);
            // The upload button is shown only while the name still contains the checked literal.
            if (!GameManager.Instance.NickName.Contains("游客"))
            {
                _btnUpLoad.gameObject.SetActive(false);
            }
            else
            {
                _btnUpLoad.gameObject.SetActive(true);
            }
            RefreshSelfRankInfo();
        }

        /// <summary>
        /// Rewrites the name on every built cell, in all three lists, whose uid equals the current
        /// user id.
        /// </summary>
        void RefreshSelfRankInfo()
        {
            for (int i = 0; i < _rankCells.Count; i++)
            {
                for (int j = 0; j < _rankCells[i].Count; j++)
                {
                    if (_rankCells[i][j]._uId == GameManager.Instance.UserId)
                    {
                        _rankCells[i][j]._name.text = GameManager.Instance.NickName;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores its arguments and re-reads the area from GameManager.
        /// </summary>
        public void AreaChanged(params object[] objs)
        {
            _selfLocation.gameObject.SetActive(true);
            _selfLocation.text = LocationManager.Instance.GetLocation(GameManager.Instance.Area);
        }

        public void RankInfoUpdated(params object[] objs)
        {
            if (objs == null || objs.Length != 1)
            {
                return;
            }
            // The argument is a 1-based rank id. For example, "2" checks _hasLoadedRank[1] and the
            // province list, then builds into _rankContent[1]. int.Parse throws on text that is
            // not an integer.
            int rank = int.Parse(objs[0].ToString());
            if (!_hasLoadedRank[rank - 1] && GetCurrentRankList(rank-1).Count>0)
            {
                _hasLoadedRank[rank - 1] = true;
                StartCoroutine(AddAllRankInfo(rank));
            }
        }

        private IEnumerator AddAllRankInfo(int rankId)
        {
            // The count is read again at each step, and each batch is awaited before the next one
            // starts, so batches appear in order.
            for (int i = 0; i < GetCurrentRankList(rankId-1).Count; i += CELL_COUNT)
            {
                yield return StartCoroutine(AddRankInfo(rankId, i));
            }
        }

        public void DisagreeUserRule(params object[] objs)
        {
            DestroyImmediate(gameObject);
        }

        private IEnumerator AddRankInfo(int rankId,int startIndex)
        {
            ArrayList rankInfos = GetCurrentRankList(rankId - 1);
            GameObject _content = _rankContent[rankId - 1];
            // Mathf.Min stops the last batch at the end of the list; startIndex 20 with 25 entries
            // covers indices 20 to 24.
            for (int i = startIndex; i < Mathf.Min(startIndex + CELL_COUNT, rankInfos.Count); i++)
            {
                // Each entry is read as a Hashtable with nickname, score, uid and area keys.
                Hashtable info = rankInfos[i] as Hashtable;
                UIRankCell uiRankCell = Instantiate(Resources.Load("prefab/UI/UIRankCell", typeof(UIRankCell))) as UIRankCell;
                uiRankCell.transform.SetParent(_content.transform, false);
                uiRankCell._name.text = info["nickname"].ToString();
                uiRankCell._score.text = info["score"].ToString();
                uiRankCell._uId = info["uid"].ToString();
                _rankCells[rankId - 1].Add(uiRankCell);
                uiRankCell._location.text = LocationManager.Instance.GetLocation(info["area"].ToString());
                // The stored position is the index plus one, so the first entry records rank 1.
                if (info["uid"].ToString() == GameManager.Instance.UserId)
                {
                    SetUserRank(rankId, i + 1);
                }
                // Positions 1–3 get the medal image in place of the number text.
                if (i >= 0 && i < 3)
                {
                    uiRankCell._rankTitle.gameObject.SetActive(true);
                    uiRankCell._rank.gameObject.SetActive(false);
                    AssetRef.SetImage(uiRankCell._rankTitle.GetComponent<Image>(), string.Format("Prefab/Items/rank_{0}", i + 1));
                }
                else
                {
                    uiRankCell._rankTitle.gameObject.SetActive(false);
                    uiRankCell._rank.gameObject.SetActive(true);
                    uiRankCell._rank.text = (i + 1).ToString();
                }

                // Only cells in the grid named "totalRankGrid" play the entry animation; other
                // cells just move their first child to the origin.
                if (uiRankCell.transform.parent.name == "totalRankGrid")
                {
                    StartCoroutine(RankAnimationPlayOnce(uiRankCell));
                }
                else
                {
                    uiRankCell.transform.GetChild(0).transform.localPosition = new Vector3(0f, 0f, 0f);
                }
                // Waits 0.1 s per cell only in batches starting at 0, 10 or 20. The first 30 cells
                // therefore appear one at a time over about 3 s, while later batches appear
                // without a pause.
                if (startIndex <= 20)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            // After each batch, refreshes the empty title and the user's own info, so a rank found
            // in this batch shows at once.
            RefreshNoRankTitle();
            RefreshSelfInfo();
            yield break;
        }

        IEnumerator RankAnimationPlayOnce(UIRankCell uiRankCell)
        {
            // Runs the first child's Animator for 0.133 s, then stops it and zeroes the child's
            // local position so the cell comes to rest at the origin.
            uiRankCell.transform.GetChild(0).GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(0.133f);
            uiRankCell.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            uiRankCell.transform.GetChild(0).transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        void RefreshNoRankTitle()
        {
            _noRankTitle.gameObject.SetActive(GetCurrentRankList(_currentIndex).Count == 0);
        }

        public void OnDestroy()
        {
            // Removes the five listeners added in Start; the two lists have to stay matched.
            MessageHandler.Instance.removeListener<string>(Messages.NAME_ERROR, ReNameError);
            MessageHandler.Instance.removeListener<string>(Messages.NAME_CHANGED, NameChanged);
            MessageHandler.Instance.removeListener<string>(Messages.AREA_CHANGED, AreaChanged);
            MessageHandler.Instance.removeListener<int>(Messages.RANK_INFO_UPDATED, RankInfoUpdated);
            MessageHandler.Instance.removeListener(Messages.DISAGREE_RULE, DisagreeUserRule);
        }

        ArrayList GetCurrentRankList(int index)
        {
            switch (index)
            {
                case 0:
                    return GameManager.Instance.TotalRank;
                case 1:
                    return GameManager.Instance.ProvinceRank;
                case 2:
                    return GameManager.Instance.CityRank;
            }
            // Any index outside 0–2 returns null.
            return null;
        }

        void SetUserRank(int rankId, int rank)
        {
            // Takes the 1-based rank id; any other value changes nothing.
            switch (rankId)
            {
                case 1:
                    GameManager.Instance.SelfTotalRank = rank;
                    break;
                case 2:
                    GameManager.Instance.SelfProvinceRank = rank;
                    break;
                case 3:
                    GameManager.Instance.SelfCityRank = rank;
                    break;
            }
        }
    }
}
