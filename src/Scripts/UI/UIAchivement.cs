/*
 * Achievement page that moves left by one screen width on Start, fills its list with one cell per
 * achievement and redraws them whenever ACHIEVEMENT_STATE_CHANGED arrives. InitAchievement creates
 * the cells once and RefreshCells writes each AchievementInfo into the cell at the same index, so
 * the info list must not outgrow the cell list. A coroutine starts the cells' animations one after
 * another, and Back moves the page back and destroys it.
 */
using UnityEngine;
using System.Collections;
using Scripts.Core.Resource;
using System.Collections.Generic;
using UnityEngine.UI;
using Scripts.Core.Message;
using DG.Tweening;

namespace Scripts.UI {
    public class UIAchivement : MonoBehaviour {

        public Button _btnBack;
        public GameObject _content;
        public Text _achieved;

        public List<UIAchievementCell> _cell = new List<UIAchievementCell>();

        /// <summary>
        /// Smallest bar fraction shown for any nonzero progress.
        /// </summary>
        private float MIN_PROGRESS = 0.15f;

        // Use this for initialization
        void Start() {
            transform.DOMoveX(this.transform.position.x - Screen.width, UIMain.tweenTime);
            EventTriggerListener.Get(_btnBack.gameObject).onClick += BackBtnClicked;
            MessageHandler.Instance.addListener<int, int>(Messages.ACHIEVEMENT_STATE_CHANGED, AchievementChanged);
            InitAchievement();
            StartCoroutine(DynamicCellMove());
            MessageHandler.Instance.notify(Messages.UIMainMove);
        }

        /// <summary>
        /// Enables the Animator on each cell's first child 0.1 seconds apart, so the cells animate
        /// in one after another.
        /// </summary>
        System.Collections.IEnumerator DynamicCellMove() {
            for (int i = 0; i < _cell.Count; i++) {
                _cell[i].transform.GetChild(0).GetComponent<Animator>().enabled = true;
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// Bar fraction: exactly 0 stays 0, anything up to 0.15 shows as 0.15, and above 1 is
        /// clamped to 1. Example: 3 of 50 is 0.06 and shows 0.15; 60 of 50 shows 1. A condition of
        /// 0 gives infinity, clamped to 1, or NaN for 0/0, which passes no test and is returned as
        /// is.
        /// </summary>
        float GetProgress(int currentProgress, int condition) {
            float p = (float)currentProgress / (float)condition;
            if (p == 0) {
                p = 0;
            } else if (p <= MIN_PROGRESS) {
                p = MIN_PROGRESS;
            } else if (p > 1) {
                p = 1;
            }
            return p;
        }

        private void RefreshCells() {
            List<AchievementInfo> infos = AchievementManager.Instance.GenerateAchievementsInfo();
            for (int i = 0; i < infos.Count; i++) {
                _cell[i].SetAchievementInfo(infos[i].id, infos[i].level);
                // Normal achievements show name and level; others show the name only, and Hiding
                // ones below max level show a placeholder instead of their real description.
                if (infos[i].hideType == Achievement.AchivementHideType.Normal) {
                    _cell[i]._name.text = string.Format("{0} 等级.{1}", infos[i].name, infos[i].level);
                    _cell[i]._desc.text = infos[i].desc;
                } else {
                    _cell[i]._name.text = string.Format("{0}", infos[i].name);
                    if (!infos[i].isMaxLevel && infos[i].hideType == Achievement.AchivementHideType.Hiding) {
                        _cell[i]._desc.text = "成就达成后可获知详细说明";
                    } else {
                        _cell[i]._desc.text = infos[i].desc;
                    }
                }

                // The shown count is capped at the condition, so 12 of 10 reads 10/10.
                _cell[i]._progress.text = string.Format("{0}/{1}", infos[i].currentProgress > infos[i].condition ? infos[i].condition : infos[i].currentProgress, infos[i].condition);

                float progress = GetProgress(infos[i].currentProgress, infos[i].condition);

                // The bar width is the fraction of the background width; its height is kept.
                _cell[i]._progressBar.GetComponent<RectTransform>().sizeDelta = new Vector2(progress * _cell[i]._progressBarBg.GetComponent<RectTransform>().sizeDelta.x, _cell[i]._progressBar.GetComponent<RectTransform>().sizeDelta.y);
                _cell[i]._coin.text = string.Format("+{0}", infos[i].coin);

                // The reward button is shown only when a reward can be claimed, and its image
                // switches between enabled and disabled art.
                if (infos[i].canGetReward) {
                    _cell[i]._getReward.gameObject.SetActive(true);
                    AssetRef.SetImage(_cell[i]._imgGetReward.GetComponent<Image>(), "Prefab/Items/btnEnabled");
                } else {
                    _cell[i]._getReward.gameObject.SetActive(false);
                    AssetRef.SetImage(_cell[i]._imgGetReward.GetComponent<Image>(), "Prefab/Items/btnDisabled");
                }
                // Max level overrides the step above: button and its image are hidden, the check
                // mark and completed background are shown and the texts turn orange.
                if (infos[i].isMaxLevel) {
                    _cell[i]._getReward.gameObject.SetActive(false);
                    _cell[i]._imgGetReward.gameObject.SetActive(false);
                    _cell[i]._checked.gameObject.SetActive(true);
                    AssetRef.SetImage(_cell[i]._cellBg.GetComponent<Image>(), "Prefab/Items/achievementBg");
                    _cell[i]._name.color = new Color(0.98f, 0.486f, 0.118f);
                    _cell[i]._desc.color = new Color(1f, 0.647f, 0.388f);
                } else {
                    _cell[i]._imgGetReward.gameObject.SetActive(true);
                    _cell[i]._checked.gameObject.SetActive(false);
                    AssetRef.SetImage(_cell[i]._cellBg.GetComponent<Image>(), "Prefab/Items/achievementCell");
                    _cell[i]._name.color = new Color(0.275f, 0.302f, 0.416f);
                    _cell[i]._desc.color = new Color(0.573f, 0.663f, 0.725f);
                }

            }

            // The achieved and total counts are wrapped in a rich-text colour tag.
            _achieved.text = string.Format("已达成成就 <color=#FA7C1E>{0}/{1}</color>", AchievementManager.Instance.AchievementCount, AchievementManager.Instance.TotalAchievements);
        }

        void InitAchievement() {
            List<AchievementInfo> infos = (AchievementManager.Instance.GenerateAchievementsInfo());

            for (int i = 0; i < infos.Count; i++) {
                // Cells are created only here, one per info at Start; later refreshes reuse them.
                UIAchievementCell cell = Instantiate(Resources.Load("prefab/UI/UIAchievementCell", typeof(UIAchievementCell))) as UIAchievementCell;
                cell.transform.SetParent(_content.transform, false);
                _cell.Add(cell);
            }
            RefreshCells();
        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Sends UIMainBack at once, then moves right by one screen width and destroys the page
        /// when the tween completes.
        /// </summary>
        public void BackBtnClicked(GameObject obj) {
            MessageHandler.Instance.notify(Messages.UIMainBack);
            transform.DOMoveX(this.transform.position.x + Screen.width, UIMain.tweenTime).OnComplete(() => {
                DestroyImmediate(this.gameObject);
            });
        }

        /// <summary>
        /// Removes the listener added in Start.
        /// </summary>
        private void OnDestroy() {
            MessageHandler.Instance.removeListener(Messages.ACHIEVEMENT_STATE_CHANGED, AchievementChanged);
        }

        /// <summary>
        /// Message arguments are ignored; any change redraws every cell.
        /// </summary>
        void AchievementChanged(params object[] objs) {
            RefreshCells();
        }
    }
}
