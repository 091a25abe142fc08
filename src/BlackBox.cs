/// <summary>
/// A pooled BlackBox; spawned and despawned through PoolUtil.
/// </summary>
public class BlackBox : PoolObject {
}
