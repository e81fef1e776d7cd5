/// <summary>
/// The game's texts. Only one language here: a key is its own text.
/// </summary>
public class Local
{
    /// <summary>
    /// The key's text with each %s replaced in turn by the next argument.
    /// </summary>
    public static string Get(string key, params string[] args)
    {
        string text = key;
        int from = 0;
        foreach (string arg in args)
        {
            int index = text.IndexOf("%s", from);
            if (index < 0)
                break;
            text = text.Substring(0, index) + arg + text.Substring(index + 2);
            from = index + arg.Length;
        }
        return text;
    }
}
