/// <summary>
/// An empty screen that SceneBuilder adds as a closed child.
/// </summary>
public class StatePlayCatalog : StateProcess
{
}
