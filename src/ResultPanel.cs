/*
 * Shows the mission result and completes the mission log. It starts the log update and later shows
 * the reward and totals from the response.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour {
    public TextMeshProUGUI text_result;
    public TextMeshProUGUI text_score;
    public TextMeshProUGUI text_reward;
    public TextMeshProUGUI text_total;
    public Button button_home;
    public Button button_retry;
    public Button button_leaderboard;

    /// <summary>
    /// Starts hidden and routes home, retry and leaderboard clicks to the PlayManager; the
    /// leaderboard uses the current mission id.
    /// </summary>
    public void InitResultPanel () {
        gameObject.SetActive (false);
        PlayManager play = FindObjectOfType<PlayManager> ();
        button_home.onClick.AddListener (play.OnHomeButtonClick);
        button_retry.onClick.AddListener (play.OnRetryButtonClick);
        button_leaderboard.onClick.AddListener (() => play.OnLeaderboardButtonClick (GameManager.Instance.missionId));
    }

    public void OpenResultPanel (ResultType type, float delay) {
        PlayManager play = FindObjectOfType<PlayManager> ();
        // Runs on the PlayManager because a coroutine cannot start on this panel while it is
        // inactive.
        play.StartCoroutine (OpenResultPanelHelper (play, type, delay));
    }

    IEnumerator OpenResultPanelHelper (PlayManager play, ResultType type, float delay) {
        // Real time, so the delay still passes if the game is paused with timeScale 0.
        yield return new WaitForSecondsRealtime (delay);
        gameObject.SetActive (true);
        text_result.text = type.ToString ();
        text_score.text = play.score.ToString ();
        play.missionLog.Score = play.score;
        play.missionLog.PlayTime = play.playTime;
        // Stored in lower case, e.g. Timeover becomes "timeover".
        play.missionLog.Result = type.ToString ().ToLower ();
        play.missionLog.Reward = new PlayerDelta (play.coin, play.gem, play.key);
        // The log is sent only after all its result fields are set above.
        play.StartCoroutine (SyncManager.Instance.UpdateMissionLog (play.missionLog));
    }

    public void UpdateResultPanel (UpdateMissionLogResponse response) {
        PlayerDelta reward = response.MissionLog.Reward;
        // The reward comes from the response's mission log, not from the local counts.
        text_reward.text = string.Format ("+{0} coin  +{1} gem  +{2} key", reward.Coin, reward.Gem, reward.Key);
        text_total.text = string.Format ("{0} coin  {1} gem  {2} key", response.Player.Coin, response.Player.Gem, response.Player.Key);
    }
}
