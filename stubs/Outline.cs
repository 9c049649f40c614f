// Stand-in for the Quick Outline effect: its settings only, as nothing is rendered here.
using UnityEngine;

public class Outline : MonoBehaviour {
    public enum Mode { SilhouetteOnly }

    public Mode OutlineMode;
    public Color OutlineColor;
    public float OutlineWidth;
}
