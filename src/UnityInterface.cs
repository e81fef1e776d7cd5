using Newtonsoft.Json;
using UnityEngine;

public class UnityInterface : MonoBehaviour
{
    public static UnityInterface instance;

    /// <summary>
    /// Asks for the player to be kept in PlayerPrefs "user" on the next frame.
    /// </summary>
    public bool saveUserRequest = false;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (saveUserRequest)
        {
            saveUserRequest = false;
            PlayerPrefs.SetString("user", JsonConvert.SerializeObject(Game.instance.gameData.user));
        }
    }
}
