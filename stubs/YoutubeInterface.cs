// Stand-in for the game's help-video player (YoutubeInterface): there is no video player here; playing a
// level's help video is logged.
using UnityEngine;

public class YoutubeInterface : MonoBehaviour
{
    public static YoutubeInterface instance;

    public GameObject lockedIcon;

    void Awake()
    {
        instance = this;
    }

    public void Play(PW_Level level)
    {
        Debug.Log("Help video of " + level.campaign);
    }
}
