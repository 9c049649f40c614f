/*
 * Hides the panel at once; the animation flag is not used.
 */
using UnityEngine;

public class OverUIPanel : MonoBehaviour {
    public void HideOverUIPanel (bool animation) { gameObject.SetActive (false); }
}
