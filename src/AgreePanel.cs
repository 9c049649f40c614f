/*
 * Hides the panel's own GameObject when CloseAgreePanel is called.
 */
using UnityEngine;

public class AgreePanel : MonoBehaviour {
    public void CloseAgreePanel () { gameObject.SetActive (false); }
}
