/*
 * Holds a reference to the champion's spot light.
 */
using UnityEngine;

public class ChampionSpotLight : MonoBehaviour {
    public Light spotLight;
}
