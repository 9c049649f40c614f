/*
 * Replaces whatever sits under the container with a fresh instance of the named map prefab, placed
 * at the origin, and returns its Map component, or null when no prefab is found.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour {
    public Transform mapContainer;
    public Map LoadMap (string mapName) {
        // Clearing happens before the lookup, so an unknown name still leaves the container empty.
        DestroyChildGameObject (mapContainer);

        GameObject targetMapPrefab = PrefabManager.Instance.GetMapPrefab (mapName);

        if (targetMapPrefab != null) {
            GameObject mapObject = Instantiate (targetMapPrefab, Vector3.zero, Quaternion.identity);
            mapObject.transform.SetParent (mapContainer);
            return mapObject.GetComponent<Map> ();
        } else {
            return null;
        }

    }

    public void DestroyChildGameObject (Transform parent) {
        // Children are gathered first and destroyed afterwards, and Unity defers Destroy to the
        // end of the frame, so old children remain under the parent until then.
        List<GameObject> children = new List<GameObject> ();
        foreach (Transform child in parent) {
            children.Add (child.gameObject);
        }
        children.ForEach (child => Destroy (child));
    }
}
