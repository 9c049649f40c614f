// Stand-in for the game's server, called in-process: players kept in a file under persistentDataPath, mission logs in memory.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class GameServer {
    static Dictionary<string, DDBPlayer> players;
    static Dictionary<string, DDBLog> logs = new Dictionary<string, DDBLog> ();
    static string PlayersFile => Path.Combine (Application.persistentDataPath, "players.json");

    static Dictionary<string, DDBPlayer> Players => players ??= File.Exists (PlayersFile) ? JsonConvert.DeserializeObject<Dictionary<string, DDBPlayer>> (File.ReadAllText (PlayersFile)) : new Dictionary<string, DDBPlayer> ();

    static APIResponse Answer (string playerId, Func<DDBPlayer, object> record) {
        if (!Players.TryGetValue (playerId, out DDBPlayer player)) return new APIResponse { code = 404 };
        object answer = record (player);
        File.WriteAllText (PlayersFile, JsonConvert.SerializeObject (players));
        return new APIResponse { code = 200, record = JsonConvert.SerializeObject (answer) };
    }

    public static APIResponse GetPlayer (string playerId) => Answer (playerId, player => player);

    public static APIResponse PutPlayer (string playerId, string playerName) {
        Players[playerId] = new DDBPlayer { PlayerId = playerId, PlayerName = playerName };
        return GetPlayer (playerId);
    }

    public static APIResponse PutMissionLog (DDBLog log) => Answer (log.PlayerId, player => {
        log.LogId = Guid.NewGuid ().ToString ();
        logs[log.LogId] = log;
        return new PutMissionLogResponse { MissionLog = log, Player = player };
    });

    public static APIResponse UpdateMissionLog (DDBLog log) => Answer (log.PlayerId, player => {
        logs[log.LogId] = log;
        player.Coin += log.Reward.Coin;
        player.Gem += log.Reward.Gem;
        player.Key += log.Reward.Key;
        return new UpdateMissionLogResponse { MissionLog = log, Player = player };
    });
}
