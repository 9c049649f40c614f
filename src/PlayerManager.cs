/// <summary>
/// Stores the latest player record and returns how coin, gem and key changed. Before any record,
/// the previous counts are those of a new DDBPlayer, so the first delta equals the totals.
/// </summary>
public class PlayerManager : Singleton<PlayerManager> {
    public DDBPlayer playerData;

    public PlayerDelta SetPlayerData (DDBPlayer player) {
        DDBPlayer before = playerData ?? new DDBPlayer ();
        playerData = player;
        return new PlayerDelta (player.Coin - before.Coin, player.Gem - before.Gem, player.Key - before.Key);
    }
}
