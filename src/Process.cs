using System;
using UnityEngine;

/// <summary>
/// Switches between the screens, its children: one StateProcess is active at a time.
/// </summary>
public class Process : MonoBehaviour
{
    public static Process instance;
    public static StateProcess stateProcess;

    void Awake()
    {
        instance = this;
    }

    public static void SetState(Type type, object extra = null, object extra2 = null)
    {
        StateProcess next = instance.GetComponentInChildren(type, true) as StateProcess;
        if (stateProcess != null)
        {
            stateProcess.Exit();
            stateProcess.gameObject.SetActive(false);
        }

        stateProcess = next;
        next.gameObject.SetActive(true);
        next.extra = extra;
        next.extra2 = extra2;
        next.Init();
    }

    public static void SetState<T>(object extra = null, object extra2 = null) where T : StateProcess
    {
        SetState(typeof(T), extra, extra2);
    }

    /// <summary>
    /// The current screen when it is a T, else null.
    /// </summary>
    public static T GetProcess<T>() where T : StateProcess
    {
        return stateProcess as T;
    }
}
