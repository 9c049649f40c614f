/*
 * Shows tutorial helpers, which are this object's child transforms.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
    public void HideAllHelper () {
        foreach (Transform helper in transform) {
            helper.gameObject.SetActive (false);
        }
    }

    public void StartTutorial () {
        HideAllHelper ();
        // Returns after the first child, so only the first helper is shown. With no children,
        // nothing is shown.
        foreach (Transform helper in transform) {
            helper.gameObject.SetActive (true);
            return;
        }
    }
}
