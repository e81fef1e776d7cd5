/// <summary>
/// Holds only the DIFFICULTY enum: EASY, NORMAL, HARD, REJECTED.
/// </summary>
public class Level
{
    public enum DIFFICULTY
    {
        EASY,
        NORMAL,
        HARD,
        REJECTED
    }
}
