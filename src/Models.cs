/// <summary>
/// Plain data shapes for stats, stages, missions, player records and logs. TransitionCallback
/// passes an int, a string and optional stats through a scene fade to its callback.
/// </summary>
public delegate void TransitionCallback (int integerValue, string stringValue, PlayCharacterStats playStats);

/// <summary>
/// An hp of -1 tells Champion.InitChampion to start at full health; upgrades are levels of ten
/// percent each.
/// </summary>
public class PlayCharacterStats (int hp, int maxHpUpgrade, int dashRangeUpgrade, int dashCountUpgrade, int attackUpgrade, int attackRadiusUpgrade, int magnetUpgrade) {
    public int hp = hp, maxHpUpgrade = maxHpUpgrade, dashRangeUpgrade = dashRangeUpgrade, dashCountUpgrade = dashCountUpgrade,
        attackUpgrade = attackUpgrade, attackRadiusUpgrade = attackRadiusUpgrade, magnetUpgrade = magnetUpgrade;
}

/// <summary>
/// Base stats, read from the "champions" table of the data resource.
/// </summary>
public class CharacterStats { public int hp, attack, dashCount; public float walkSpeed, dashRange, attackRadius, magnet; }

/// <summary>
/// Per-level growth is added to the inherited hp and attack by RepositoryManager.GetChampionStats.
/// </summary>
public class ChampionModel : CharacterStats { public string championId; public int hpPerLevel, attackPerLevel; }

public class StageModel {
    public int stageId;
    public string mapId;
    public float sun_x, sun_y, sun_z, sun_intensity;
    /// <summary>
    /// Each entry is the number of enemies WaveManager spawns for that wave index.
    /// </summary>
    public int[] waves;
}

public class MissionModel {
    public string missionId;
    public float time;
    /// <summary>
    /// Stage ids in play order; GameManager copies them into stageIds.
    /// </summary>
    public int[] stages;
}

public class PlayerChampionModel { public string championId; public int level; }

public class PlayerEquipmentModel { public string championId, equipmentId; public EquipmentType equipmentType; }

public class BoostStats { public int hpUpgrade, dashRangeUpgrade, dashCountUpgrade, attackUpgrade, attackRadiusUpgrade, magnetUpgrade; }

/// <summary>
/// Default orthographic sizes, 10 for normal view and 6 when zoomed in.
/// </summary>
public class CameraSizeOption { public float cameraSize = 10, zoomInSize = 6; }

public class DDBPlayer { public string PlayerId, PlayerName; public int Coin, Gem, Key; }

/// <summary>
/// ResultPanel fills in Score, PlayTime, Result and Reward when a mission ends.
/// </summary>
public class DDBLog (string playerId, string logId, string logType, string missionId, int difficulty, string championId, int score, float playTime, string result, PlayerDelta reward) {
    public string PlayerId = playerId, LogId = logId, LogType = logType, MissionId = missionId, ChampionId = championId, Result = result;
    public int Difficulty = difficulty, Score = score;
    public float PlayTime = playTime;
    public PlayerDelta Reward = reward;
}

public class APIResponse { public int code; public string record; }

public class PutMissionLogResponse { public DDBLog MissionLog; public DDBPlayer Player; }

/// <summary>
/// Has the same fields as the put response; ResultPanel reads its MissionLog reward and Player
/// totals.
/// </summary>
public class UpdateMissionLogResponse : PutMissionLogResponse { }
