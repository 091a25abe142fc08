/// <summary>
/// A pooled Bomb; spawned and despawned through PoolUtil.
/// </summary>
public class Bomb : PoolObject {
}
