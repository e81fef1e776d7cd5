// Stand-in for the game's ads wrapper (UnityAdsInterface): the ad service is outside. A placement is ready
// until shown; showing it logs it and makes it not ready for a while, and a finished "rewardedVideo" pays
// through IAPInterface.CheckVideoToWin.
using System.Collections.Generic;
using UnityEngine;

public class UnityAdsInterface : MonoBehaviour
{
    const float NOT_READY_SECONDS = 30;

    public static UnityAdsInterface instance;

    Dictionary<string, float> readyTime = new Dictionary<string, float>();

    void Awake()
    {
        instance = this;
    }

    public bool IsInterstitialReady(string placement)
    {
        float time;
        return !readyTime.TryGetValue(placement, out time) || Time.time >= time;
    }

    public void ShowInterstitial(string placement)
    {
        if (!IsInterstitialReady(placement))
        {
            Debug.Log("Advert not ready: " + placement);
            return;
        }

        Debug.Log("Advert shown: " + placement);
        readyTime[placement] = Time.time + NOT_READY_SECONDS;
        GameFlowService.instance.refreshRequest = true;

        if (placement == "rewardedVideo")
            IAPInterface.instance.CheckVideoToWin();
    }
}
