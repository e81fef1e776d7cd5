public class StatePlayLevel : StateProcess
{
    /// <summary>
    /// Tries at the latest unlocked level since it was last won; also kept in PlayerPrefs "retry".
    /// </summary>
    public static int retryCount = 0;
}
