/// <summary>
/// Kind of match an IngameManagerBase runs; chosen per scene.
/// </summary>
public enum MapType
{
    Timeattack,
    Breakdoor,
    Challenge,
    ClanAttack,
    Training
}
