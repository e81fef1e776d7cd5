using UnityEngine;

public class ScoreInterface : MonoBehaviour
{
    public static ScoreInterface instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// True once the level has been won on this device (PlayerPrefs "win_" + _id).
    /// </summary>
    public bool IsWin(PW_Level level)
    {
        return PlayerPrefs.HasKey("win_" + level._id);
    }

    /// <summary>
    /// Remembers the win and pays it: 1 diamond for a campaign level, the daily allowance for the others.
    /// </summary>
    public void AddWin(PW_Level level)
    {
        PlayerPrefs.SetInt("win_" + level._id, 1);
        if (level.status == PW_Level.STATUS.CAMPAIGN)
            GameFlowService.instance.AddDiamonds(1);
        else
            GameFlowService.instance.WinByDay();
    }
}
