// Stand-in for the game's sound player (AudioInterface): there is no sound here; each sound is logged.
using UnityEngine;

public enum AUDIO_TYPE
{
    AUDIO_05_MENU_BACKWARD,
    AUDIO_06_MENU_FORWARD
}

public class AudioInterface : MonoBehaviour
{
    public static AudioInterface instance;

    void Awake()
    {
        instance = this;
    }

    public void PlayAudio(AUDIO_TYPE type)
    {
        Debug.Log("Audio " + type);
    }
}
