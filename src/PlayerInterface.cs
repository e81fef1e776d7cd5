using UnityEngine;

public class PlayerInterface : MonoBehaviour
{
    public static PlayerInterface instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The character of that type among this object's children, or null.
    /// </summary>
    public PlayerControlMario FindPlayer(PLAYER_TYPE type)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            PlayerControlMario player = transform.GetChild(i).GetComponent<PlayerControlMario>();
            if (player != null && player.type == type)
                return player;
        }
        return null;
    }
}
