// Stand-in for the game's analytics wrapper (GoogleAnalytics): the analytics service is outside; events
// and transactions are logged.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public static void LogEvent(string category, string action, string label)
    {
        Debug.Log("Analytics " + category + " / " + action + " / " + label);
    }

    public static void LogTransaction(string transactionID, string productId, decimal price, string currency)
    {
        Debug.Log("Analytics transaction " + transactionID + " " + productId + " " + price + " " + currency);
    }

    public string GetInstaller()
    {
        return "unknown installer";
    }
}
