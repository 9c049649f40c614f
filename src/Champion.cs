/*
 * Champion stats built from base stats plus upgrade levels. Each upgrade level adds ten percent of
 * the base value.
 */
using UnityEngine;

public class Champion : Character {
    public int maxHpUpgrade, dashRangeUpgrade, dashCountUpgrade, attackUpgrade, attackRadiusUpgrade, magnetUpgrade;
    public float dashRange;
    public int dashCount;
    public int remainDashCount;
    public float attackRadius;
    public float magnet;
    public ChampionController controller;
    public ChampionEquipment equipment;
    [HideInInspector] public ChampionSpotLight spotLight;
    [HideInInspector] public Renderer[] bodyRenderers;
    /// <summary>
    /// Kept apart from dashRange so that repeated UpdateDashRange calls scale from the base and
    /// never compound.
    /// </summary>
    float baseDashRange;

    public void InitChampion (ChampionModel model, CharacterStats stats, PlayCharacterStats playStats) {
        maxHpUpgrade = playStats.maxHpUpgrade;
        dashRangeUpgrade = playStats.dashRangeUpgrade;
        dashCountUpgrade = playStats.dashCountUpgrade;
        attackUpgrade = playStats.attackUpgrade;
        attackRadiusUpgrade = playStats.attackRadiusUpgrade;
        magnetUpgrade = playStats.magnetUpgrade;
        baseDashRange = stats.dashRange;
        walkSpeed = stats.walkSpeed;
        UpdateStartingHp (stats, maxHpUpgrade);
        // baseDashRange must be assigned above before this call uses it.
        UpdateDashRange (dashRangeUpgrade);
        UpdateDashCount (stats, dashCountUpgrade);
        UpdateAttack (stats, attackUpgrade);
        UpdateAttackRadius (stats, attackRadiusUpgrade);
        UpdateMagnet (stats, magnetUpgrade);
        // A stored hp of -1 means start at full health; otherwise the saved hp replaces the
        // adjusted value from UpdateStartingHp.
        hp = playStats.hp == -1 ? startingHp : playStats.hp;
    }

    /// <summary>
    /// Uses integer math: base 100 at upgrade 3 gives 130, and base 15 at upgrade 1 gives 16.
    /// Current hp rises by the same difference, so damage already taken is kept.
    /// </summary>
    public void UpdateStartingHp (CharacterStats stats, int upgrade) {
        int before = startingHp;
        startingHp = stats.hp + stats.hp * upgrade / 10;
        hp += startingHp - before;
    }

    /// <summary>
    /// Float math: upgrade 5 gives 1.5 times the base range.
    /// </summary>
    public void UpdateDashRange (int upgrade) { dashRange = baseDashRange * (1 + upgrade / 10f); }

    public void UpdateDashCount (CharacterStats stats, int upgrade) {
        // Spare dashes change by as much as the total does; going from 3 to 4 dashes with 1 left
        // leaves 2.
        remainDashCount += stats.dashCount + upgrade - dashCount;
        dashCount = stats.dashCount + upgrade;
    }

    public void UpdateAttack (CharacterStats stats, int upgrade) { attack = stats.attack + stats.attack * upgrade / 10; }

    public void UpdateAttackRadius (CharacterStats stats, int upgrade) { attackRadius = stats.attackRadius * (1 + upgrade / 10f); }

    public void UpdateMagnet (CharacterStats stats, int upgrade) { magnet = stats.magnet * (1 + upgrade / 10f); }

    public void SetBodyRendererReference () { bodyRenderers = gameObject.GetComponentsInChildren<Renderer> (); }
}
