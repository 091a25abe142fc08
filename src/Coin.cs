/// <summary>
/// A pooled Coin; spawned and despawned through PoolUtil.
/// </summary>
public class Coin : PoolObject {
}
