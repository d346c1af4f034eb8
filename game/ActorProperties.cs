/// <summary>
/// Holds one byte constant, PlayerName, whose value is 255.
/// </summary>
public class ActorProperties
{
    public const byte PlayerName = 255;
}
