/// <summary>
/// Holds coin, gem and key amounts, all set through the constructor.
/// </summary>
public class PlayerDelta {
    public int Coin;
    public int Gem;
    public int Key;

    public PlayerDelta (int Coin, int Gem, int Key) {
        this.Coin = Coin;
        this.Gem = Gem;
        this.Key = Key;
    }
}
