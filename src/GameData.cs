/// <summary>
/// The player on this device and the character they chose.
/// </summary>
public class GameData
{
    public PW_User user;
    public PLAYER_TYPE playerType = PLAYER_TYPE.STICKMAN;
}
