/// <summary>
/// A pooled BrickBreaker; spawned and despawned through PoolUtil.
/// </summary>
public class BrickBreaker : PoolObject {
}
