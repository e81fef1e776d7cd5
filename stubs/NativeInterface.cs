// Stand-in for the game's wrapper of the phone (NativeInterface): there is no phone here. Alarms are kept
// and logged instead of scheduled; a share is logged instead of sent.
using System.Collections.Generic;
using UnityEngine;

public class NativeInterface : MonoBehaviour
{
    public static NativeInterface instance;

    /// <summary>
    /// The scheduled alarms: id -> title.
    /// </summary>
    public Dictionary<int, string> alarms = new Dictionary<int, string>();

    void Awake()
    {
        instance = this;
    }

    public void setAlarm(int id, string title, string message, int seconds)
    {
        alarms[id] = title;
        Debug.Log("Alarm " + id + " in " + seconds + " s: " + title + " / " + message);
    }

    public void removeAlarm(int id)
    {
        if (alarms.Remove(id))
            Debug.Log("Alarm " + id + " removed");
    }

    public void Share(PW_Level level, bool withScreenshot)
    {
        Debug.Log("Share: " + level.name);
    }
}
