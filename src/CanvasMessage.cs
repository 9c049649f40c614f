/*
 * Holds the text element that a character's Say writes speech into.
 */
using TMPro;
using UnityEngine;

public class CanvasMessage : MonoBehaviour {
    public TextMeshProUGUI text_message;
}
