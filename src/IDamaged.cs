using ScottGarland;

/// <summary>
/// Anything an Attack can hurt (Block, Boss). Damaged on the same object routes hits here.
/// </summary>
public interface IDamaged
{
    BigInteger hp { get; }

    /// <summary>
    /// Applies the damage and returns the amount to show.
    /// </summary>
    BigInteger OnDamaged(BigInteger d);
}
