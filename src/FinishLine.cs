/*
 * Moves a finish marker along with the scrolling level and ends the mission when the ball reaches
 * it. Entering its trigger while Playing switches the game to MissionWinning, plays a sound, shows
 * the first child and starts one of two coroutines. The coroutine is chosen by whether the current
 * mission was already completed, and both set BackFromMission and load SceneMain after 2.3
 * seconds.
 */
using UnityEngine;
using System.Collections;
using Scripts.Core.Scene;
public class FinishLine : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.CurrentState != GameManager.GameState.Pause && GameManager.Instance.CurrentState != GameManager.GameState.Restart && GameManager.Instance.CurrentState != GameManager.GameState.Dead)
        {
            // ScrollSpeed is added once per frame, not scaled by Time.deltaTime, so it is a
            // distance per frame.
            gameObject.transform.position = new Vector3(gameObject.transform.position.x + GameManager.Instance.ScrollSpeed, gameObject.transform.position.y, gameObject.transform.position.z);
        }

    }

    void OnTriggerEnter2D(Collider2D mCollider2D)
    {
        // Requiring Playing means the state change below stops any later entry from triggering a
        // second win.
        if (mCollider2D.gameObject.tag == "Ball" && GameManager.Instance.CurrentState == GameManager.GameState.Playing)
        {
            Configs.MissionExit = false;
            GameManager.Instance.CurrentState = GameManager.GameState.MissionWinning;
            SoundManager.instance.PlayAudioEffect("mission_complete");
            transform.GetChild(0).gameObject.SetActive(true);

            if (!MissionManager.Instance.HasCompleteMission(MissionManager.Instance.CurrentMissionId))
            {
                StartCoroutine("ReportMissionCompleteFirstTime");
            }
            else
            {
                StartCoroutine("ReportMissionComplete");
            }
        }
    }
    public IEnumerator ReportMissionCompleteFirstTime()
    {
        // Only the first completion requests the challenge reward, and MissionManager's callback
        // handles the reply.
        Network.Instance.GetChallengeReward(MissionManager.Instance.CurrentMissionId, MissionManager.Instance.MissionCompleteCallBack);
        GameManager.Instance.BackFromMission = true;
        yield return new WaitForSeconds(2.3f);
        ScenesManager.Instance.ChangeScene("SceneMain", null, 0, true);
    }
    public IEnumerator ReportMissionComplete()
    {
        GameManager.Instance.BackFromMission = true;
        MissionManager.Instance.NeedShowMissionComplete = true;
        yield return new WaitForSeconds(2.3f);
        ScenesManager.Instance.ChangeScene("SceneMain", null, 0, true);
    }
}
