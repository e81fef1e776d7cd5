/// <summary>
/// An empty screen that SceneBuilder adds as an inactive child.
/// </summary>
public class StateListLevelsLocal : StateProcess
{
}
