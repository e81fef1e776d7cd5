/// <summary>
/// An empty screen; SceneBuilder still gives it a closed child.
/// </summary>
public class StateListLevelsCampaign : StateProcess
{
}
