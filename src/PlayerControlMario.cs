using UnityEngine;

/// <summary>
/// A character the player can run with.
/// </summary>
public class PlayerControlMario : MonoBehaviour
{
    public PLAYER_TYPE type;
    public Sprite icon;
}
