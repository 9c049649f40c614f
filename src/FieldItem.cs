/*
 * Pickup item whose pickup collider radius is set to the magnet value it is given.
 */
using UnityEngine;

public class FieldItem : MonoBehaviour {
    public string itemId;
    public bool isRandomRotation;
    public SphereCollider pickupCollider;

    public void InitFieldItem (float magnet) { pickupCollider.radius = magnet; }
}
