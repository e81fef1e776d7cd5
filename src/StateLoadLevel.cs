/// <summary>
/// An empty screen; SceneBuilder still creates it under Process, closed.
/// </summary>
public class StateLoadLevel : StateProcess
{
}
