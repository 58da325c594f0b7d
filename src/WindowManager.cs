using Scripts.Core.Scene;
using Scripts.UI;
using UnityEngine;

/// <summary>
/// Opens the game's dialogs from their views (prefab/UI/&lt;class name&gt;) on the UI canvas, and
/// the share cards on the share canvas.
/// </summary>
public class WindowManager
{
    private static WindowManager _instance;
    private UILoadProgress _loadProgress;

    public static WindowManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WindowManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A new copy of the view of T under the UI canvas, recorded with the current scene so a
    /// scene change removes it.
    /// </summary>
    public T Show<T>() where T : Component
    {
        T view = Create<T>(GameManager.Instance.UIRoot.transform);
        SceneBase scene = ScenesManager.Instance.CurrentScene();
        if (scene != null)
        {
            scene.AddDialog(view.gameObject, typeof(T).Name);
        }
        return view;
    }

    private static T Create<T>(Transform parent) where T : Component
    {
        T view = Object.Instantiate(Resources.Load("prefab/UI/" + typeof(T).Name, typeof(T))) as T;
        view.transform.SetParent(parent, false);
        return view;
    }

    public void ShowMessageBox(string message)
    {
        Show<UIMessageBox>().SetMessage(message);
    }

    public void ShowToast(string message)
    {
        Show<UIToast>().SetMessage(message);
    }

    /// <summary>
    /// One spinner at a time; message is shown in a message box if it times out.
    /// </summary>
    public void ShowLoadingProgress(string message)
    {
        if (_loadProgress == null)
        {
            _loadProgress = Show<UILoadProgress>();
        }
        _loadProgress.SetMessage(message);
    }

    public void HideLoadingProgress()
    {
        if (_loadProgress != null)
        {
            Object.DestroyImmediate(_loadProgress.gameObject);
        }
        _loadProgress = null;
    }

    public void ShowSwitch(int score)
    {
        Show<UISwish>().SetSwishPoint(score);
    }

    public void ShowRestartGameDialog()
    {
        Show<UIRestartGame>();
    }

    public void ShowMissionInfo(int id)
    {
        Show<UIMissionInfo>().SetMissionId(id);
    }

    public void ShowMissionComplete(int id, bool hasReward)
    {
        Show<UIMissionComplete>().SetMissionId(id, hasReward);
    }

    public void ShowMissionFail()
    {
        Show<UIMissionFail>();
    }

    public void ShowCharge()
    {
        if (AdManager.Instance.IsAdOpen)
        {
            Show<UIChargeAd>();
        }
        else
        {
            Show<UICharge>();
        }
    }

    public void ShowRemoveAd()
    {
        Show<UIRemoveAd>();
    }

    public void ShowGuide(UIGuide.GuideType type)
    {
        Show<UIGuide>().SetType(type);
    }

    public void ShowNewUserReward(int coin)
    {
        Show<UINewUserReward>().SetCoinCount(coin);
    }

    public void ShareForGift()
    {
        Show<UIShareForGift>();
    }

    public void Share(UIShare.ShareType type)
    {
        Show<UIShare>().SetShareType(type);
    }

    // The share cards are drawn on the share canvas; their UIShareTemplate captures the image.
    public void ShareRank()
    {
        Create<UIShareRankMarket>(GameManager.Instance.ShareCanvas.transform).SetRank(GameManager.Instance.SelfTotalRank);
    }

    public void ShareScore()
    {
        Create<UIShareScoreMarket>(GameManager.Instance.ShareCanvas.transform).SetScore(GameManager.Instance.Score(), 0f);
    }

    public void ShareSkin()
    {
        Create<UIShareSkinMarket>(GameManager.Instance.ShareCanvas.transform);
    }

    public void ShareLink()
    {
        Create<UIShareLink>(GameManager.Instance.ShareCanvas.transform);
    }
}
