/// <summary>
/// Story difficulty; the int value is saved and indexes the difficulty icons.
/// </summary>
public enum EDifficulty
{
    Easy = 0,
    Hard = 1,
    NoMercy = 2
}
