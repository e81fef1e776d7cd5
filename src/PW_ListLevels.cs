using System.Collections.Generic;

/// <summary>
/// One list of levels, as Data reads it from the device.
/// </summary>
public class PW_ListLevels
{
    public LIST_LEVEL_TYPE type;
    public List<PW_Level> levels = new List<PW_Level>();

    /// <summary>
    /// The highest episode of that season in the list, 0 when it has none.
    /// </summary>
    public int FindLatestEpisode(int season)
    {
        int latest = 0;
        foreach (PW_Level level in levels)
        {
            if (Campaign.GetSeason(level.campaign) == season && Campaign.GetEpisode(level.campaign) > latest)
                latest = Campaign.GetEpisode(level.campaign);
        }
        return latest;
    }

    /// <summary>
    /// The first stage code in the list after this one, or null.
    /// </summary>
    public string NextStage(string stage)
    {
        string next = null;
        foreach (PW_Level level in levels)
        {
            if (level.campaign != null && string.CompareOrdinal(level.campaign, stage) > 0
                && (next == null || string.CompareOrdinal(level.campaign, next) < 0))
                next = level.campaign;
        }
        return next;
    }

    public PW_Level FindLevelByStage(string stage, PW_Level fallback)
    {
        PW_Level level = levels.Find(l => l.campaign == stage);
        return level != null ? level : fallback;
    }
}
