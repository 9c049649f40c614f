/*
 * Updates the play screen's labels and bars. Animated changes run as coroutines on this component:
 * score counting, queued center messages, the blood flash and combo hiding. It also creates the
 * floating health bars.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayUIManager : MonoBehaviour {
    public SceneTransition transition;
    public Animator animaotr_processing;
    public TextMeshProUGUI text_timer;
    public Image image_hp;
    public TextMeshProUGUI text_hp;
    public TextMeshProUGUI text_score;
    public TextMeshProUGUI text_upgrade;
    public TextMeshProUGUI text_attack;
    public TextMeshProUGUI text_speed;
    public TextMeshProUGUI text_blockrate;
    public TextMeshProUGUI text_dashcount;
    public TextMeshProUGUI text_stage;
    public TextMeshProUGUI text_center;
    public Image image_blood;
    public TextMeshProUGUI text_combo;
    public GameObject wrapper_controls;
    public CanvasHp canvasHpPrefab;

    public void UpdateTimer (float time, bool show, bool warn) {
        text_timer.gameObject.SetActive (show);
        // Whole seconds as minutes and two-digit seconds, e.g. 125.7 shows "2:05".
        text_timer.text = string.Format ("{0}:{1:00}", (int) time / 60, (int) time % 60);
        // Turns red only when warnings are on and ten seconds or less remain.
        text_timer.color = warn && time <= 10 ? Color.red : Color.white;
    }

    public void UpdateHpSlider (Champion champion) {
        // 45 of 60 hp gives a fill of 0.75 and the label "45/60".
        image_hp.fillAmount = (float) champion.hp / champion.startingHp;
        text_hp.text = champion.hp + "/" + champion.startingHp;
    }

    public void UpdateScore (int from, int to, float duration = 0.5f) { StartCoroutine (CountScore (from, to, duration)); }

    /// <summary>
    /// Counts with scaled frame time and truncates each step to an int, then writes the exact
    /// target. A zero duration shows the target at once.
    /// </summary>
    IEnumerator CountScore (int from, int to, float duration) {
        for (float t = 0; t < duration; t += Time.deltaTime) {
            text_score.text = ((int) Mathf.Lerp (from, to, t / duration)).ToString ();
            yield return null;
        }
        text_score.text = to.ToString ();
    }

    public void UpdateUpgradeStatus (Champion champion) {
        text_upgrade.text = string.Format ("HP {0} Dash {1} Dashes {2} Attack {3} Radius {4} Magnet {5}", champion.maxHpUpgrade, champion.dashRangeUpgrade,
            champion.dashCountUpgrade, champion.attackUpgrade, champion.attackRadiusUpgrade, champion.magnetUpgrade);
    }

    public void UpdateAttack (int attack) { text_attack.text = attack.ToString (); }

    public void UpdateSpeed (float speed) { text_speed.text = speed.ToString (); }

    /// <summary>
    /// Shows the value followed by a percent sign.
    /// </summary>
    public void UpdateBlockRate (int blockRate) { text_blockrate.text = blockRate + "%"; }

    public void UpdateDashCount (int dashCount, int remain) { text_dashcount.text = remain + "/" + dashCount; }

    public void SetStageLabel (StageModel stage) {
        int[] stageIds = GameManager.Instance.stageIds;
        // Needs a PlayManager on the same GameObject. The position is found in
        // GameManager.stageIds, e.g. stage 7 in {4, 7, 9} shows "Stage 2/3", and an id not in the
        // list shows 0.
        text_stage.text = "Difficulty " + GetComponent<PlayManager> ().difficulty + "  Stage " + (Array.IndexOf (stageIds, stage.stageId) + 1) + "/" + stageIds.Length;
    }

    public void SetCenterMessageLabel (string[] messages, float[] durations, Color color, Action callback) {
        StartCoroutine (CenterMessage (messages, durations, color, callback));
    }

    /// <summary>
    /// Shows each message for its matching duration, so durations needs at least as many entries as
    /// messages. WaitForSeconds uses scaled time, so the messages hold while timeScale is 0. The
    /// callback runs only after the label is hidden.
    /// </summary>
    IEnumerator CenterMessage (string[] messages, float[] durations, Color color, Action callback) {
        text_center.color = color;
        text_center.gameObject.SetActive (true);
        for (int i = 0; i < messages.Length; i++) {
            text_center.text = messages[i];
            yield return new WaitForSeconds (durations[i]);
        }
        text_center.gameObject.SetActive (false);
        if (callback != null) {
            callback ();
        }
    }

    public void ShowBloodEffect () { StartCoroutine (BloodEffect ()); }

    IEnumerator BloodEffect () {
        // Alpha falls by one per second of scaled time, so the flash lasts about one second.
        for (float alpha = 1; alpha > 0; alpha -= Time.deltaTime) {
            image_blood.color = new Color (1, 0, 0, alpha);
            yield return null;
        }
        image_blood.color = Color.clear;
    }

    /// <summary>
    /// Always shows the count; only a final update schedules the label to hide one second later.
    /// </summary>
    public void UpdateComboPanel (int count, Color color, bool isEnd) {
        text_combo.text = count + " combo";
        text_combo.color = color;
        text_combo.gameObject.SetActive (true);
        if (isEnd) {
            StartCoroutine (HideCombo ());
        }
    }

    IEnumerator HideCombo () {
        yield return new WaitForSeconds (1f);
        text_combo.gameObject.SetActive (false);
    }

    public void OnChampionDead () { wrapper_controls.SetActive (false); }

    /// <summary>
    /// The caller keeps the returned bar; Map.RemoveCanvasHp finds it through Character.canvasHp.
    /// </summary>
    public CanvasHp MakeCanvasHp (Transform target, Vector3 offset, Color color) {
        CanvasHp canvasHp = Instantiate (canvasHpPrefab);
        canvasHp.target = target;
        canvasHp.offset = offset;
        canvasHp.image_hp.color = color;
        return canvasHp;
    }
}
