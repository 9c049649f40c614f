/*
 * Empty MonoBehaviour: only a component type to attach and look up.
 */
using UnityEngine;

public class WeaponObject : MonoBehaviour { }
