using System.Collections.Generic;

/// <summary>
/// A player's campaign scores. A stage code reads "S" season "E" episode, two digits each: "S02E05".
/// </summary>
public class Campaign
{
    /// <summary>
    /// The best rating of each stage played.
    /// </summary>
    public Dictionary<string, int> scores = new Dictionary<string, int>();

    /// <summary>
    /// 0 for a code that isn't a stage's.
    /// </summary>
    public static int GetSeason(string stage)
    {
        return Part(stage, 1);
    }

    public static int GetEpisode(string stage)
    {
        return Part(stage, 4);
    }

    static int Part(string stage, int start)
    {
        int value;
        if (stage == null || stage.Length < start + 2 || !int.TryParse(stage.Substring(start, 2), out value))
            return 0;
        return value;
    }

    /// <summary>
    /// Keeps the best rating of the stage, and asks for the player to be saved.
    /// </summary>
    public void SetNewScore(string stage, int rating)
    {
        int best;
        if (!scores.TryGetValue(stage, out best) || rating > best)
            scores[stage] = rating;
        UnityInterface.instance.saveUserRequest = true;
    }
}
