/// <summary>
/// An empty screen, placed under Process by SceneBuilder like others.
/// </summary>
public class StateListLevelsCloud : StateProcess
{
}
