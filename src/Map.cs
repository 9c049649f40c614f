/*
 * Map instance that gives the champion's start point and removes characters' health bars.
 */
using UnityEngine;

public class Map : MonoBehaviour {
    public Transform championPosition;

    /// <summary>
    /// MakeCanvasHp instantiates these bars without a parent, so they are destroyed here through
    /// each character's canvasHp rather than with the map.
    /// </summary>
    public void RemoveCanvasHp () {
        foreach (Character character in gameObject.GetComponentsInChildren<Character> ()) {
            if (character.canvasHp != null) {
                Destroy (character.canvasHp.gameObject);
            }
        }
    }
}
