/// <summary>
/// A pooled Bonus; spawned and despawned through PoolUtil.
/// </summary>
public class Bonus : PoolObject {
}
