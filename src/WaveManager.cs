/*
 * Spawns a stage's enemy waves onto the current map.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour {
    public Enemy enemyPrefab;
    int[] waves;

    /// <summary>
    /// Must run before StartWave, which reads the stored counts.
    /// </summary>
    public void SetWave (int stageId) { waves = RepositoryManager.Instance.GetStageData (stageId).waves; }

    public void StartWave (int waveIndex, int enemyLevel, bool showMessage) {
        PlayManager play = FindObjectOfType<PlayManager> ();
        // Spawns waves[waveIndex] enemies at random spots within ten units on x and z around the
        // map origin. Each is parented to the map and added to the play's enemy list.
        for (int i = 0; i < waves[waveIndex]; i++) {
            Vector3 position = play.map.transform.position + new Vector3 (Random.Range (-10f, 10f), 0, Random.Range (-10f, 10f));
            Enemy enemy = Instantiate (enemyPrefab, position, Quaternion.identity);
            enemy.transform.SetParent (play.map.transform);
            enemy.level = enemyLevel;
            play.enemies.Add (enemy);
        }
        if (showMessage) {
            // Shows a one-based label, e.g. index 0 reads "Wave 1", for one second.
            play.pum.SetCenterMessageLabel (new string[] { "Wave " + (waveIndex + 1) }, new float[] { 1f }, Color.white, null);
        }
    }
}
