public class StateBuildPublish : StateProcess
{
    /// <summary>
    /// Sends the world being built (extra) to the unrated board and returns to the main menu.
    /// </summary>
    public void DoPublish()
    {
        Game.instance.StartCoroutine(GoogleCloudInterface.instance.PublishLevel(extra as PW_Level));
        Process.SetState<StateMainMenu>();
    }
}
