/// <summary>
/// A pooled KoopaRoot: KoopaNormal's walker in its own pool and tag, which kills the enemies it runs
/// into.
/// </summary>
public class KoopaRoot : KoopaNormal {
}
