/*
 * Looks up the scene's prefab objects by name or item id.
 */
using System;
using System.Linq;
using UnityEngine;

public class PrefabManager : Singleton<PrefabManager> {
    public GameObject[] mapPrefabs;
    public GameObject[] championPrefabs;
    public FieldItem[] fieldItems;
    public FieldItem[] restoreItems;
    public CostumeObject[] costumes;
    public WeaponObject[] weapons;

    /// <summary>
    /// Maps and champions match on GameObject name, and Array.Find returns null when nothing
    /// matches.
    /// </summary>
    public GameObject GetMapPrefab (string mapName) { return Array.Find (mapPrefabs, prefab => prefab.name == mapName); }

    public GameObject GetChampionPrefab (string championId) { return Array.Find (championPrefabs, prefab => prefab.name == championId); }

    /// <summary>
    /// Field items are searched before restore items, so a shared id resolves to the field item.
    /// First throws InvalidOperationException when no id matches.
    /// </summary>
    public GameObject GetFieldItemPrefab (string itemId) { return fieldItems.Concat (restoreItems).First (item => item.itemId == itemId).gameObject; }

    /// <summary>
    /// Costumes and weapons also match on GameObject name and give null when absent.
    /// </summary>
    public CostumeObject GetCostume (string costumeId) { return Array.Find (costumes, costume => costume.gameObject.name == costumeId); }

    public WeaponObject GetWeapon (string weaponId) { return Array.Find (weapons, weapon => weapon.gameObject.name == weaponId); }
}
