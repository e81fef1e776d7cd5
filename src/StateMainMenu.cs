/// <summary>
/// An empty screen; SceneBuilder opens it after the first frame.
/// </summary>
public class StateMainMenu : StateProcess
{
}
