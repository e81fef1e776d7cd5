/*
 * Shows the result screen after a level is finished: the time, the best time, a star rating or
 * like heart, the diamond reward and the buttons to go on. Init reads the level from extra and the
 * finish time in seconds from extra2. It then updates the best score, rating, campaign progress
 * and achievements, and calls Refresh, which redraws the rating area and decides again every
 * navigation button, depending on whether an advert must be offered first. Update polls keys,
 * starts the delayed diamond flight and reruns Refresh when GameFlowService asks. The action
 * handlers leave for the list, campaign stage or random level that fits the level's status, or
 * send like, share and advert requests.
 */
using UnityEngine;
using UnityEngine.UI;

using System;


public class StateVictory : StateProcess
{

    PW_Level level;
    /// <summary>
    /// Width in UI units of one full star. Refresh scales each star's width by its filled fraction.
    /// </summary>
    public const float STAR_SIZE = 38f;
    public Text text_yourScore;
    public Text text_yourBestScore;
    public GameObject gameObject_ratingStars;
    public GameObject gameObject_heart;
    public GameObject rectTransform_sourceDiamond;
    public Vector2 vector2_sourceDiamond;
    public GameObject rectTransform_destDiamond;
    /// <summary>
    /// The flying copy of the reward diamond. It is destroyed after 2.5 s, after which Unity
    /// compares it equal to null, so Update stops holding back the stats count.
    /// </summary>
    GameObject newDiamond;
    /// <summary>
    /// The Time.time at which the diamond flight should start, or -1 when none is pending.
    /// </summary>
    private float animateDiamondRequest = -1;

    public Text text_askForRating;
    public Text text_remainWinByDay;
    public Text text_PriceFullVersion;
    public Text text_FullVersion;
    public Text text_RemoveAdvert;
    public Image[] imageRate;
    public GameObject gameObject_dialogNoAdvert;
    public GameObject buttonNextWorld;
    //------------ Button
    public GameObject buttonRandomWorld;
    public GameObject buttonRedo;
    public GameObject buttonFullVersion;
    public GameObject buttonDiamonds;
    //------------
    public GameObject gameObject_showAdvert;



    public GameObject gameObject_backButton;
    public GameObject go_Bandeau;
    public GameObject gameObject_particle;

    /// <summary>
    /// Static, so one choice is shared by every victory screen. Its default is
    /// DIALOG_NOADVERT_NONE, the enum's first value, which plays the advert without a dialog.
    /// </summary>
    public static DIALOG_ADVERT popup_dialog_noadvert;
    public enum DIALOG_ADVERT
    {
        DIALOG_NOADVERT_NONE,
        DIALOG_NOADVERT_FULL_VERSION,
        DIALOG_NOADVERT_DIAMONDS,
    }


    private const float delayAnimationDiamond = 3F;

    public override void Init()
	{
        // extra must hold the PW_Level and extra2 the finish time as a boxed float. Either cast
        // throws for a value of another type.
        level = (PW_Level)extra;
        if (level == null)
        {
            Debug.LogError("Level: Null level");
            Process.SetState<StateMainMenu>();
            return;
        }

        // Without a time, the screen stops here, and none of the labels, buttons or rewards below
        // are set.
        if (extra2 == null)
        {
            return;
        }


        text_FullVersion.text = Local.Get("Full Version"); 
        text_RemoveAdvert.text = Local.Get("REMOVE ADVERT?");

        float time = (float)extra2;
        // A time under 0.2 s is not taken as a real run. The screen closes without saving a score
        // or giving a reward.
        if (time < 0.2f)
        {
            OnClickClose();
            return;
        }
        // A negative myBestScore means there is no best yet, so the first finish always records
        // one.
        if (time < level.myBestScore || level.myBestScore < 0)
        {
            level.myBestScore = time;
            level.SaveLevel();
        }

        if (level.campaign == "S01E01")
        {
            AuthenticateInterface.instance.UnlockAchievment("ACHIEVEMENT_ID_TUTORIAL");
        }

        if (level.campaign == "S01E07")
        {
            AuthenticateInterface.instance.UnlockAchievment("ACHIEVEMENT_ID_TUTORIAL_2");
        }

        // This prompt is set again below for campaign-status levels, and again in Refresh for
        // published and unpublished ones.
        if (level.type == LIST_LEVEL_TYPE.CAMPAIGN)
        {
            text_askForRating.text = Local.Get("Your rating:");
        }
        else
        {
            text_askForRating.text = Local.Get("Do you like this world?");
        }


        text_yourScore.text = time.ToString("0.00") + "s";

        if (level.status == PW_Level.STATUS.CAMPAIGN)
        {

            text_askForRating.text = Local.Get("Your rating:");
            level.myRating = 0;
            // Stars compare the time with the level's bestScore. With a best of 10 s, a time under
            // 10 gives 3 stars, under 13.5 (10×1.15+2) gives 2, under 18 (10×1.30+5) gives 1, and
            // anything slower gives 0. A level without a positive bestScore gives 3.
            if (level.bestScore > 0)
            {
                float best = level.bestScore;
                if (time < best)
                    level.myRating = 3;
                else if (time < (best * 1.15f) + 2)
                    level.myRating = 2;
                else if (time < (best * 1.30f) + 5)
                    level.myRating = 1;
            }
            else
            {
                level.myRating = 3;
            }
            if (Game.instance.gameData.user.campaign != null)
            {
                Game.instance.gameData.user.campaign.SetNewScore(level.campaign, level.myRating);
            }
            
            // Next World shows only when the campaign list has a stage after this one. Refresh
            // later makes this choice again, and its result is what finally shows.
            var listCampaign = Data.instance.LoadListLevels(LIST_LEVEL_TYPE.CAMPAIGN);

            var nextStage = listCampaign.NextStage(level.campaign);
            if (nextStage == null)
            {
                // no level after
                buttonNextWorld.SetActive(false);
                buttonRandomWorld.SetActive(false);
            }
            else
            {
                // yes level continue to play campaign
                buttonNextWorld.SetActive(true);
                buttonRandomWorld.SetActive(false);
            }
        }
        else
        {
            buttonNextWorld.SetActive(false);
            // Campaign status was handled above, so only PUBLISHED can match here. Unpublished
            // levels get no random-world button.
            if (level.status == PW_Level.STATUS.PUBLISHED || level.status == PW_Level.STATUS.CAMPAIGN)
            {
                buttonRandomWorld.SetActive(true);
            }
            else
            {
                buttonRandomWorld.SetActive(false);
            }
        }

        waitingLike = false;

        // When IsLatestUnlocked holds, progress moves to the episode after this one in the season
        // that GetUnlockedSeason returns. The retry count is reset to 0, both in memory and under
        // the "retry" key.
        if (GameFlowService.instance.IsLatestUnlocked(level))
        {
            GameFlowService.instance.SetProgress(GameFlowService.instance.GetUnlockedSeason(), Campaign.GetEpisode(level.campaign) + 1);
            StatePlayLevel.retryCount = 0;
            PlayerPrefs.SetInt("retry", StatePlayLevel.retryCount);
        }

        gameObject_dialogNoAdvert.SetActive(false);

        text_PriceFullVersion.text = IAPInterface.instance.text_PriceFullVersion.text;

        go_Bandeau.transform.localScale = Vector3.one;
        // iTween.ScaleFrom animates from the given scale to the current one, so the banner opens
        // from zero width to full size over one second. The scale is reset first, so the animation
        // always ends at full size.
        iTween.ScaleFrom(go_Bandeau, Vector3.up, 1);

        level.ClearMeshes();
        GameFlowService.instance.ShowStats(-1);
        Refresh();

        // Diamonds are given only on a level's first win. Campaign wins always pay; other levels
        // pay only while daily wins remain. AddWin pays after the remaining count is read.
        if (!ScoreInterface.instance.IsWin(level))
        {
            if (level.status == PW_Level.STATUS.CAMPAIGN)
            {
                rectTransform_sourceDiamond.SetActive(true);
                // The flight starts a quarter second later, from Update.
                animateDiamondRequest = Time.time + 0.25F;
                text_remainWinByDay.gameObject.SetActive(false);
            }
            else
            {
                if (GameFlowService.instance.RemainingWinByDay() > 0)
                {
                    rectTransform_sourceDiamond.SetActive(true);
                    animateDiamondRequest = Time.time + 0.25F;
                    text_remainWinByDay.gameObject.SetActive(true);
                    // Example: with 3 wins left and a WIN_BY_DAY of 5, this reads "(2/5)".
                    text_remainWinByDay.text = "(" + (GameFlowService.instance.RemainingWinByDay() - 1).ToString() + "/" + GameFlowService.WIN_BY_DAY + ")";
                }
                else
                {
                    rectTransform_sourceDiamond.SetActive(false);
                    text_remainWinByDay.gameObject.SetActive(false);
                }
            }
            // AddWin runs whether or not a diamond was shown, so a first win with no daily wins
            // left is recorded as well.
            ScoreInterface.instance.AddWin(level);
        }
        else
        {
            rectTransform_sourceDiamond.SetActive(false);
            text_remainWinByDay.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the rating area and the best time, then decides the buttons. When the no-advert
    /// upgrade is locked and a "video" interstitial is ready, any level except a season-1 campaign
    /// level hides back, redo, next and random and shows only the advert button. Otherwise the back
    /// and redo buttons show, plus Next World for a campaign level with a following stage, or
    /// Random World for any level without campaign status.
    /// </summary>
    public void Refresh()
    {
        if (level.status == PW_Level.STATUS.CAMPAIGN)
        {
            gameObject_ratingStars.SetActive(true);
            gameObject_heart.SetActive(false);

            float rate = level.myRating;
            for (int i = 0; i < 3; i++)
            {
                // rate drops by one for each star, and Clamp01 turns it into a fill fraction: a
                // rating of 2 gives widths 38, 38 and 0. imageRate needs at least three entries.
                imageRate[i].rectTransform.sizeDelta = new Vector2(Mathf.Clamp01(rate--) * STAR_SIZE, STAR_SIZE);
            }
        }
        else if (level.status == PW_Level.STATUS.PUBLISHED)
        {
            gameObject_ratingStars.SetActive(false);
            text_askForRating.text = Local.Get("Do you like this world?");
            gameObject_heart.SetActive(true);
            // A liked level shows its like count and heart in red. Otherwise both are grey.
            if (level.myLike == true)
            {
                gameObject_heart.GetComponentInChildren<Text>().color = Game.instance.PW_Red;
                gameObject_heart.GetComponentInChildren<Text>().text = level.likes.ToString();
                gameObject_heart.GetComponentInChildren<Image>().color = Game.instance.PW_Red;
            }
            else
            {
                gameObject_heart.GetComponentInChildren<Text>().text = level.likes.ToString();
                gameObject_heart.GetComponentInChildren<Text>().color = Color.grey;
                gameObject_heart.GetComponentInChildren<Image>().color = Color.grey;
            }

        }
        else
        {
            text_askForRating.text = Local.Get("World isn't published yet");
            gameObject_ratingStars.SetActive(false);
            gameObject_heart.SetActive(false);
        }

        // Only a positive best time is shown. Zero or a negative value shows "--".
        if (level.myBestScore > 0)
        {
            text_yourBestScore.text = level.myBestScore.ToString("0.00") + "s";
        }
        else
        {
            text_yourBestScore.text = "--";
        }






        if (!GameFlowService.instance.IsUnlocked(FLOW.NO_ADVERT) && UnityAdsInterface.instance.IsInterstitialReady("video"))
        {
            if (level.status != PW_Level.STATUS.CAMPAIGN || Campaign.GetSeason(level.campaign) > 1)
            {
                gameObject_showAdvert.SetActive(true);
                gameObject_backButton.SetActive(false);
                buttonRandomWorld.SetActive(false);
                buttonNextWorld.SetActive(false);
                buttonRedo.SetActive(false);
            }
            else
            {
                gameObject_showAdvert.SetActive(false);
                gameObject_backButton.SetActive(true);
                gameObject_dialogNoAdvert.SetActive(false);
                buttonRedo.SetActive(true);
                if (level.status == PW_Level.STATUS.CAMPAIGN)
                {
                    var listCampaign = Data.instance.LoadListLevels(LIST_LEVEL_TYPE.CAMPAIGN);
                    var nextStage = listCampaign.NextStage(level.campaign);
                    if (nextStage == null)
                    {
                        // no level after
                        buttonNextWorld.SetActive(false);
                        buttonRandomWorld.SetActive(false);
                    }
                    else
                    {
                        // yes level continue to play campaign
                        buttonNextWorld.SetActive(true);
                        buttonRandomWorld.SetActive(false);
                    }
                }
                else
                {
                    buttonNextWorld.SetActive(false);
                    buttonRandomWorld.SetActive(true);
                }
            }
        }
        else
        {
            gameObject_showAdvert.SetActive(false);
            gameObject_backButton.SetActive(true);
            gameObject_dialogNoAdvert.SetActive(false);
            buttonRedo.SetActive(true);
            if (level.status == PW_Level.STATUS.CAMPAIGN)
            {
                var listCampaign = Data.instance.LoadListLevels(LIST_LEVEL_TYPE.CAMPAIGN);
                var nextStage = listCampaign.NextStage(level.campaign);
                if (nextStage == null)
                {
                    // no level after
                    buttonNextWorld.SetActive(false);
                    buttonRandomWorld.SetActive(false);
                }
                else
                {
                    // yes level continue to play campaign
                    buttonNextWorld.SetActive(true);
                    buttonRandomWorld.SetActive(false);
                }
            }
            else
            {
                buttonNextWorld.SetActive(false);
                buttonRandomWorld.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Leaving the screen any other way also releases the level's loaded data.
    /// </summary>
    public override void Exit()
	{
        if (level != null)
        {
            level.ClearData();
        }
    }


    #region Action
    /// <summary>
    /// Returns to the list the level belongs to, chosen by status. Untested levels go to the local
    /// list or to the cloud list of their type, rejected ones to the untested cloud list, and an
    /// unknown status to the main menu.
    /// </summary>
    public void OnClickClose()
    {
        AudioInterface.instance.PlayAudio(AUDIO_TYPE.AUDIO_05_MENU_BACKWARD);
        if (level == null)
        {
            Process.SetState<StateMainMenu>();
            return;
        }

        level.ClearData();
        switch (level.status)
        {
            case PW_Level.STATUS.CAMPAIGN :
                {
                    Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(level.campaign));
                }
                break;
            case PW_Level.STATUS.UNTESTED :
                if (level.type == LIST_LEVEL_TYPE.LOCAL)
                    Process.SetState<StateListLevelsLocal>();
                else
                    Process.SetState<StateListLevelsCloud>(level.type);
                break;
            case PW_Level.STATUS.PUBLISHED :
            {
                Process.SetState<StateListLevelsCloud>(level.type);
                break;
            }
            case PW_Level.STATUS.REJECTED :
            {
                Process.SetState<StateListLevelsCloud>(LIST_LEVEL_TYPE.UNTESTED);
                break;
            }
            case PW_Level.STATUS.LOCAL:
            {
                Process.SetState<StateListLevelsLocal>();
                break;
            }
            default :
                Debug.Log("No way be be here");
                Process.SetState<StateMainMenu>();
                break;
        }
    }

    /// <summary>
    /// Replays the same level: its data is cleared, and StateLoadLevel loads it again.
    /// </summary>
    public void OnClickRedo()
    {
        if (level != null) level.ClearData();
        Process.SetState<StateLoadLevel>(level);
    }

    /// <summary>
    /// Goes to the next campaign stage when it can. With no next stage, or a next stage in a season
    /// beyond GetUnlockedSeason, it opens a season list instead. A next level that is found but not
    /// cached also leads to its season list, so only a cached level is loaded directly.
    /// </summary>
    public void OnClickNext()
    {
        if (level != null) level.ClearData();
        PW_ListLevels listLevelCampaign = Data.instance.FindListLevels(LIST_LEVEL_TYPE.CAMPAIGN);
        var nextStage = listLevelCampaign.NextStage(level.campaign);
        // end of campaign
        if (nextStage == null)
        {
            Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(level.campaign));
            return;
        }

        if (Campaign.GetSeason(nextStage) > GameFlowService.instance.GetUnlockedSeason())
        {
            Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(nextStage));
            return;
        }

        var levelToLoad = listLevelCampaign.FindLevelByStage(nextStage, null);
        if (levelToLoad != null)
        {
            if (levelToLoad.IsInCache() == true)
                Process.SetState<StateLoadLevel>(levelToLoad);
            else
                Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(levelToLoad.campaign));
        }
        else
        {
            Process.SetState<StateListLevelsCampaign>(Campaign.GetSeason(level.campaign));
        }
    }

    public void OnClickRandom()
    {
        // Asks for a random level of the same list type. GetRandomLevelResult then starts it or,
        // on failure, leaves the screen as it is.
        Game.instance.StartCoroutine(GoogleCloudInterface.instance.GetRandomLevel(level.type));
    }

    public void GetRandomLevelResult(PWEvent evt)
    {
        if (evt.success)
        {
            PW_Level randomLevel = evt.param1 as PW_Level;
            Process.SetState<StateLoadLevel>(randomLevel);
        }
        else
        {
            // Stay here
        }
    }


    void Update()
    {
        // Keys work only while the back button shows, so an advert prompt cannot be skipped with
        // them; Submit goes on with the campaign only.
        if (gameObject_backButton.activeInHierarchy && Input.GetButtonDown("Cancel"))
        {
            OnClickClose();
        }
        if (gameObject_backButton.activeInHierarchy && Input.GetButtonDown("Submit") && level.status == PW_Level.STATUS.CAMPAIGN)
        {
            OnClickNext();
        }



        // wait a moment an animate diamond
        if (animateDiamondRequest > 0 && animateDiamondRequest < Time.time)
        {
            // The request is cleared before animating, so the flight runs only once.
            animateDiamondRequest = -1;
            AnimateDiamond();
        }

        // refreshRequest is set outside this class. It is cleared before Refresh, so each request
        // redraws once.
        if (GameFlowService.instance.refreshRequest)
        {
            GameFlowService.instance.refreshRequest = false;
            Refresh();
        }


        // update statsdiamonds
        if (newDiamond != null || animateDiamondRequest > 0)
            GameFlowService.instance.ShowStats(GameFlowService.instance.GetDiamonds() - 1);
        else GameFlowService.instance.ShowStats(-1);
    }

    /// <summary>
    /// Clones the source diamond one unit back along z under the background's parent. It moves the
    /// clone to the stats diamond over 2.5 s with a particle effect attached, and destroys both
    /// when the move ends.
    /// </summary>
    void AnimateDiamond()
    {
        // duplicate and move it to stats diamonds with itween
        newDiamond = Instantiate(rectTransform_sourceDiamond, rectTransform_sourceDiamond.transform.position - Vector3.forward, rectTransform_sourceDiamond.transform.rotation) as GameObject;
        newDiamond.transform.SetParent(Game.instance.background.transform.parent);
        newDiamond.transform.localScale = Vector3.one;
        iTween.MoveTo(newDiamond, rectTransform_destDiamond.transform.position, 2.5F);

        var go_particle = Instantiate(gameObject_particle);
        go_particle.transform.SetParent(newDiamond.transform);
        go_particle.transform.localPosition = Vector3.back;
        go_particle.transform.localRotation = Quaternion.identity;
        go_particle.transform.localScale = Vector3.one;
        Destroy(newDiamond, 2.5f);

    }



    /// <summary>
    /// waitingLike blocks repeated taps until OnSaveLikeResult clears it. The heart is hidden
    /// during the request and returns when Refresh runs on success. The request sends the opposite
    /// of the current like.
    /// </summary>
    public void OnClickLike()
    {
        if (waitingLike == true)
            return;

        waitingLike = true;
        if (level.status == PW_Level.STATUS.PUBLISHED)
        {
            gameObject_heart.SetActive(false);
            Game.instance.StartCoroutine(GoogleCloudInterface.instance.SetLike(level, !level.myLike));
        }
    }
    bool waitingLike = false;

    public void OnSaveLikeResult(PWEvent evt)
    {
        waitingLike = false;
        if (evt.success)
        {
            Refresh();
        }

    }
    public void OnClickShare()
    {
        NativeInterface.instance.Share(level,false);
    }

    /// <summary>
    /// Chooses by the static popup_dialog_noadvert. NONE plays the interstitial at once,
    /// FULL_VERSION opens the dialog with the full-version button, and DIAMONDS or any other value
    /// opens it with the diamonds button.
    /// </summary>
    public void OnClickShowAdvert()
    {
        switch(popup_dialog_noadvert)
        {
            case DIALOG_ADVERT.DIALOG_NOADVERT_FULL_VERSION:
                buttonFullVersion.SetActive(true);
                buttonDiamonds.SetActive(false);
                gameObject_dialogNoAdvert.SetActive(true);
                break;
            case DIALOG_ADVERT.DIALOG_NOADVERT_NONE:
                UnityAdsInterface.instance.ShowInterstitial("video");
                break;
            case DIALOG_ADVERT.DIALOG_NOADVERT_DIAMONDS:
            default:
                buttonFullVersion.SetActive(false);
                buttonDiamonds.SetActive(true);
                gameObject_dialogNoAdvert.SetActive(true);
                break;
        }
    }

    public void OnClickRemoveAdvertFullVersionYES()
    {
        GameFlowService.instance.OnClick_Purchase("full_version");
    }

    /// <summary>
    /// When BuyDialog_OK returns false, the purchase page opens.
    /// </summary>
    public void OnClickRemoveAdvertDiamondsYES()
    {
        if (GameFlowService.instance.BuyDialog_OK(FLOW.NO_ADVERT) == false)
            IAPInterface.instance.ShowPurchasePage();
    }

    /// <summary>
    /// Declining the removal offer plays the advert.
    /// </summary>
    public void OnClickRemoveAdvertNO()
    {
        UnityAdsInterface.instance.ShowInterstitial("video");
    }

    /// <summary>
    /// The success flag is not used here; the callback only logs.
    /// </summary>
    public void OnActionShareCallback(bool success)
    {
        Debug.Log("Done");
    }
    #endregion
}
