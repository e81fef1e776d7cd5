using System;
using Newtonsoft.Json;
using UnityEngine;

public class Game : MonoBehaviour
{
    public static Game instance;

    /// <summary>
    /// The store-bypass preview of GameFlowService.OnClick_Purchase. Off in the game; no setting turns it on.
    /// </summary>
    public static bool IsDebugMode = false;

    public GameData gameData;
    public Sprite[] backscreenList;
    public Color PW_Red = new Color(0.86f, 0.16f, 0.2f);
    public GameObject background;

    /// <summary>
    /// The player kept in PlayerPrefs "user" is read back; a new player is USER_FREE with a new ID.
    /// </summary>
    void Awake()
    {
        if (instance != null)
            Debug.LogError("Not a null singleton!");

        instance = this;
        gameData = new GameData();
        gameData.user = JsonConvert.DeserializeObject<PW_User>(PlayerPrefs.GetString("user", "null"));
        if (gameData.user == null)
        {
            gameData.user = new PW_User();
            gameData.user.ID = Guid.NewGuid().ToString("N");
        }
    }

    void Start()
    {
        if (!PlayerPrefs.HasKey("user"))
            UnityInterface.instance.saveUserRequest = true;
    }

    /// <summary>
    /// A short scale pulse: the object grows a little and shrinks back to its size.
    /// </summary>
    public static void Punch(GameObject obj)
    {
        obj.transform.localScale = Vector3.one;
        iTween.ScaleFrom(obj, Vector3.one * 1.2f, 0.3f);
    }
}
