/*
 * Floating health bar that follows a target plus an offset. The fill is hp over max, e.g. 30 of
 * 120 gives 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasHp : MonoBehaviour {
    public Image image_hp;
    [HideInInspector] public Transform target;
    [HideInInspector] public Vector3 offset;

    public void UpdateHpSlider (int max, int hp) { image_hp.fillAmount = (float) hp / max; }

    void LateUpdate () { transform.position = target.position + offset; }
}
