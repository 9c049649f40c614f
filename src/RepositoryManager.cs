/*
 * Reads game data from the "data" JSON resource into models. Every lookup deserializes its whole
 * table again, so callers get fresh objects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class RepositoryManager : Singleton<RepositoryManager> {
    JObject data;

    /// <summary>
    /// Parsed on first access and reused afterwards.
    /// </summary>
    JObject Data { get { return data ??= JObject.Parse (Resources.Load<TextAsset> ("data").text); } }

    /// <summary>
    /// List.Find returns null when no row matches.
    /// </summary>
    T Find<T> (string table, Predicate<T> match) { return Data[table].ToObject<List<T>> ().Find (match); }

    public StageModel GetStageData (int stageId) { return Find<StageModel> ("stages", stage => stage.stageId == stageId); }

    public MissionModel GetMissionData (string missionId) { return Find<MissionModel> ("missions", mission => mission.missionId == missionId); }

    public ChampionModel GetChampionData (string championId) { return Find<ChampionModel> ("champions", champion => champion.championId == championId); }

    public PlayerChampionModel GetPlayerChampionData (string championId) { return Find<PlayerChampionModel> ("playerChampions", champion => champion.championId == championId); }

    public PlayerEquipmentModel GetEquippedPlayerEquipment (string championId, EquipmentType type) {
        return Find<PlayerEquipmentModel> ("playerEquipments", equipment => equipment.championId == championId && equipment.equipmentType == type);
    }

    /// <summary>
    /// Fresh objects mean the added growth never accumulates between calls. Example: hp 100 with
    /// hpPerLevel 10 at level 3 gives growth 2 and hp 120; a level of -1 uses the player's saved
    /// champion level.
    /// </summary>
    public CharacterStats GetChampionStats (string championId, PlayerChampionModel playerChampion, int level = -1) {
        ChampionModel champion = GetChampionData (championId);
        int growth = (level == -1 ? playerChampion.level : level) - 1;
        champion.hp += champion.hpPerLevel * growth;
        champion.attack += champion.attackPerLevel * growth;
        return champion;
    }

    public Color GetColor (string key) {
        Color color;
        // Reads an HTML color string such as "#FF0000" from the "colors" table.
        ColorUtility.TryParseHtmlString ((string) Data["colors"][key], out color);
        return color;
    }
}
