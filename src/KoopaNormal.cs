/// <summary>
/// A pooled KoopaNormal enemy; BaseEnemy's behaviour as it is.
/// </summary>
public class KoopaNormal : BaseEnemy {
}
