/// <summary>
/// A player: the one on this device (GameData.user) or a level's author.
/// </summary>
public class PW_User
{
    public string ID;
    public string name;
    /// <summary>
    /// Year of birth, 0 when unknown.
    /// </summary>
    public int year;
    public USER_ROLE role = USER_ROLE.USER_FREE;
    public Campaign campaign = new Campaign();

    public bool IsModerator()
    {
        return role == USER_ROLE.MODERATOR;
    }
}
