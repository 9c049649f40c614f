/*
 * Swaps the champion's worn costume or weapon for a new instance of a given prefab.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ChampionEquipment : MonoBehaviour {
    [HideInInspector] public CostumeObject costume;
    [HideInInspector] public WeaponObject weapon;

    public void UpdateCostume (CostumeObject costume, bool playSound) { this.costume = PutOn (this.costume, costume, playSound); }

    public void UpdateWeapon (WeaponObject weapon, bool playSound) { this.weapon = PutOn (this.weapon, weapon, playSound); }

    /// <summary>
    /// Destroys the current item, if any, then instantiates the prefab at the champion, parents it
    /// there and can play the "equip" sound through MasterAudio. The return value becomes the new
    /// worn item.
    /// </summary>
    T PutOn<T> (T worn, T prefab, bool playSound) where T : Component {
        if (worn != null) {
            Destroy (worn.gameObject);
        }
        T equipment = Instantiate (prefab, transform.position, Quaternion.identity);
        equipment.transform.SetParent (transform);
        if (playSound) {
            MasterAudio.PlaySound ("equip");
        }
        return equipment;
    }
}
