public class StateDetailLevel : StateProcess
{
    /// <summary>
    /// The campaign level shown (extra) counts as passed: progress moves to the episode after it and the
    /// season's list opens.
    /// </summary>
    public void DoSkip()
    {
        PW_Level level = extra as PW_Level;
        GameFlowService.instance.SetProgress(Campaign.GetSeason(level.campaign), Campaign.GetEpisode(level.campaign) + 1);
        Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(level.campaign));
    }

    /// <summary>
    /// While the help video is locked, a rewarded video unlocks it; else it plays.
    /// </summary>
    public void OnClickHelp()
    {
        if (YoutubeInterface.instance.lockedIcon.activeInHierarchy)
            GameFlowService.instance.OnClick_Purchase("video");
        else
            YoutubeInterface.instance.Play(extra as PW_Level);
    }
}
