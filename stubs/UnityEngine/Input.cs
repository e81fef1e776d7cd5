// Stand-in for the Unity engine's Input, Touch and TouchPhase: there is no touch screen here. The host
// (example/) sets the fingers down and the button pressed for one frame.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];

        /// <summary>
        /// The virtual button ("Cancel", "Submit") pressed this frame, or null.
        /// </summary>
        public static string pressedButton;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetButtonDown(string buttonName)
        {
            return pressedButton == buttonName;
        }
    }
}
