// Stand-in for the game's sign-in and achievements wrapper (AuthenticateInterface): the service is outside;
// each achievement is kept and logged once.
using System.Collections.Generic;
using UnityEngine;

public class AuthenticateInterface : MonoBehaviour
{
    public static AuthenticateInterface instance;

    HashSet<string> achievements = new HashSet<string>();

    void Awake()
    {
        instance = this;
    }

    public void UnlockAchievment(string id)
    {
        if (achievements.Add(id))
            Debug.Log("Achievement " + id);
    }
}
