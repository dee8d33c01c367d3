/// <summary>
/// State of a match, from set-up to the result.
/// </summary>
public enum IngameState
{
    Init,
    Ready,
    Play,
    Stop,
    End
}
