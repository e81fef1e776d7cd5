/// <summary>
/// One player's run of a level.
/// </summary>
public class LevelStat
{
    public string userName;
}
