/// <summary>
/// A pooled KoopaRoot enemy; BaseEnemy's behaviour as it is.
/// </summary>
public class KoopaRoot : BaseEnemy {
}
