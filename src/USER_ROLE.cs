/// <summary>
/// A new player is USER_FREE; a purchase makes a USER.
/// </summary>
public enum USER_ROLE
{
    USER_FREE,
    USER,
    MODERATOR
}
