// Stand-in for the iTween animation plug-in (no registry serves it): it animates the scale or position
// of an object over the given time, frame by frame, and ends on the target.
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool move;
    Vector3 from;
    Vector3 to;
    float startTime;
    float duration;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Launch(target, false, target.transform.localScale, scale, time);
    }

    public static void ScaleFrom(GameObject target, Vector3 scale, float time)
    {
        Vector3 end = target.transform.localScale;
        target.transform.localScale = scale;
        Launch(target, false, scale, end, time);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, true, target.transform.position, position, time);
    }

    static void Launch(GameObject target, bool move, Vector3 from, Vector3 to, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.move = move;
        tween.from = from;
        tween.to = to;
        tween.startTime = Time.time;
        tween.duration = time;
    }

    void Update()
    {
        float t = duration <= 0 ? 1 : (Time.time - startTime) / duration;
        Vector3 value = Vector3.Lerp(from, to, t);
        if (move)
            transform.position = value;
        else
            transform.localScale = value;
        if (t >= 1)
            Destroy(this);
    }
}
