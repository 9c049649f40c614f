/*
 * CancelAttack stops every coroutine this controller started.
 */
using UnityEngine;

public class ChampionController : MonoBehaviour {
    public void CancelAttack () { StopAllCoroutines (); }
}
