/// <summary>
/// The server's answer, handed to a screen's result method.
/// </summary>
public class PWEvent
{
    public bool success;
    public object param1;

    public PWEvent(bool success, object param1)
    {
        this.success = success;
        this.param1 = param1;
    }
}
