/*
 * Moves the camera rig onto its target champion and animates the orthographic zoom. LateUpdate
 * runs after movement and copies the target's position each frame, so while a target is set it
 * overrides SetCameraPosition.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour {
    public Camera mainCamera;
    [HideInInspector] public Champion target;

    public void SetTarget (Champion target) { this.target = target; }

    public void SetCameraPosition (Vector3 position) { transform.position = position; }

    void LateUpdate () {
        if (target != null) {
            transform.position = target.transform.position;
        }
    }

    public void Zoom (float from, float to, float duration) { StartCoroutine (ZoomHelper (from, to, duration)); }

    /// <summary>
    /// Interpolates with scaled frame time, then sets the final size exactly. A duration of zero
    /// skips the loop and jumps straight to the end value.
    /// </summary>
    IEnumerator ZoomHelper (float from, float to, float duration) {
        for (float t = 0; t < duration; t += Time.deltaTime) {
            mainCamera.orthographicSize = Mathf.Lerp (from, to, t / duration);
            yield return null;
        }
        mainCamera.orthographicSize = to;
    }
}
