/*
 * Shared base for champions and enemies: health, attack, speed, animator, state and the speech
 * bubble.
 */
using System.Collections;
using UnityEngine;

public class Character : MonoBehaviour {
    public int hp;
    public int startingHp;
    public int attack;
    public float walkSpeed;
    public Animator animator;
    public CharacterState _state;
    [HideInInspector] public CanvasHp canvasHp;
    public Vector3 canvasHpOffset;
    public CanvasMessage canvasMessage;

    public void Say (string text, float duration) {
        canvasMessage.text_message.text = text;
        canvasMessage.gameObject.SetActive (true);
        // The hide timer runs on canvasMessage, not on this character, so StopAllCoroutines in
        // CancelSetCharacterState does not cancel it.
        canvasMessage.StartCoroutine (HideMessage (duration));
    }

    IEnumerator HideMessage (float duration) {
        yield return new WaitForSeconds (duration);
        canvasMessage.gameObject.SetActive (false);
    }

    public void CancelSetCharacterState () { StopAllCoroutines (); }
}
