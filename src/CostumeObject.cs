/*
 * Declares a component type that marks costume objects, used by PrefabManager and
 * ChampionEquipment.
 */
using UnityEngine;

public class CostumeObject : MonoBehaviour { }
