/// <summary>
/// The level lists; each one is a file of its own on the device (Data). Published worlds come in PUBLISHED.
/// </summary>
public enum LIST_LEVEL_TYPE
{
    CAMPAIGN,
    LOCAL,
    PUBLISHED,
    UNTESTED,
    UNRATED
}
