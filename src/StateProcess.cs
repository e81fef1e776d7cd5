using UnityEngine;

/// <summary>
/// A screen. Process hands it extra and extra2, then calls Init; Exit when another screen opens.
/// </summary>
public class StateProcess : MonoBehaviour
{
    public object extra;
    public object extra2;

    public virtual void Init()
    {
    }

    public virtual void Exit()
    {
    }
}
