/*
 * Runs the screen where a player tests an unrated community level and then votes on its difficulty
 * or rejects it. Init either takes a level handed in through extra, opening the difficulty dialog
 * at once when extra2 is true, or starts a cloud request for a random unrated level. The public
 * ...Result handlers take PWEvent outcomes and either store the level or move on. The loading flag
 * is shared state: FixedUpdate spins the loader and hides the Next button while it is true. Every
 * vote, rejection or validation result ends in OnClickNext, which drops the current level and
 * fetches another, so the screen runs level after level until it is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//Moderation write to "Unrated" board (editor test) .. return good or bad
public class StateUnratedLevel : StateProcess
{
    /// <summary>
    /// The level under test. It is null between fetches, which Refresh treats as an error and
    /// FixedUpdate treats as having no progress to show.
    /// </summary>
    PW_Level level;




    // Unity Object
    public GameObject gameObject_Thumbnail;
    public GameObject gameObject_dialogSelectDifficulty;
    public GameObject gameObject_dialogRejectValidation;
    public GameObject gameObject_dialogSelectRejectReason;
    public GameObject gameObject_dialogFirst;
    public GameObject gameObject_dialogNoLevelToTest;
    public GameObject gameObject_ButtonNext;
    public GameObject gameObject_Loading;
    public RawImage rawImage_levelThumb;
    public Text text_Title;
    public Text text_Author;
    public Text text_Easy;
    public Text text_Medium;
    public Text text_Hard;
    public Text text_Unplayable;
    public Text text_Loading;
    public Text text_FirstDialog;
    public Text text_rejectionExp;
    public Text text_rejectionQuestion;
    public Text text_Remaining;
    /// <summary>
    /// Button i is labelled with, and sends, the name of PW_Level.REJECT_REASON value i, so the
    /// button order must match the enum order.
    /// </summary>
    public UnityEngine.UI.Button[] reasonList; 

    /// <summary>
    /// True while a cloud request is pending. It starts true, so the Next button stays hidden until
    /// the first result clears it.
    /// </summary>
    bool loading = true;

    public override void Init()
	{
        text_Easy.text = Local.Get("EASY");
        text_Medium.text = Local.Get("MEDIUM");
        text_Hard.text = Local.Get("HARD");
        text_Unplayable.text = Local.Get("UNPLAYABLE");
        text_FirstDialog.text = Local.Get("FIRST_DIALOG");
        text_Remaining.text = string.Empty;
        text_rejectionExp.text = Local.Get("REJECTION_EXP");
        text_rejectionQuestion.text = Local.Get("REJECTION_QUESTION");

        gameObject_Thumbnail.SetActive(false);
        gameObject_dialogSelectDifficulty.SetActive(false);
        gameObject_dialogRejectValidation.SetActive(false);
        gameObject_dialogSelectRejectReason.SetActive(false);
        gameObject_dialogNoLevelToTest.SetActive(false);

        
        

        // firstDialogToSeen is static, so the intro dialog shows on the first visit only, for as
        // long as the app runs, not once for each instance of this state.
        if (firstDialogToSeen)
        {
            gameObject_dialogFirst.SetActive(true);
            Game.Punch(gameObject_dialogFirst);
            firstDialogToSeen = false;
        }
        // A level passed in is shown directly instead of being fetched. When extra2 is true,
        // loading is turned off so Next shows, and the difficulty dialog opens at once.
        if (extra != null)
        {
            level = extra as PW_Level;
            Refresh();

            if (extra2 != null && ((bool)extra2) == true)
            {
                loading = false;
                gameObject_dialogSelectDifficulty.SetActive(true);
                Game.Punch(gameObject_dialogSelectDifficulty);
            }
        } else
        {
            loading = true;
            Game.instance.StartCoroutine(GoogleCloudInterface.instance.GetRandomLevelUnrated());
        }
	}
    static bool firstDialogToSeen = true;
    /// <summary>
    /// -1 means the remaining count is unknown, the value it also falls back to when counting
    /// fails.
    /// </summary>
    int nbUntested = -1;

    /// <summary>
    /// param1 must box an int, or the cast throws. A failed count blanks the text and resets
    /// nbUntested to -1. Either way, loading ends here.
    /// </summary>
    public void CountUnratedLevelResult(PWEvent evt)
    {
        if (evt.success)
        {
            nbUntested = (int)evt.param1;
            text_Remaining.text = nbUntested.ToString() + " levels remaining";
        } else
        {
            text_Remaining.text = string.Empty; 
            nbUntested = -1;
        }
        loading = false;
    }

    /// <summary>
    /// On success the fetched level is marked UNRATED with zero runs before it is shown. On failure
    /// the no-level dialog replaces the intro, and its OK button (DialogNoLevelOK) leaves the
    /// screen.
    /// </summary>
    public void GetRandomLevelUnratedResult(PWEvent evt)
    {
        if (evt.success)
        {
            level = evt.param1 as PW_Level;
            level.type = LIST_LEVEL_TYPE.UNRATED;
            level.runs = 0;
            Refresh();
        } else
        {
            gameObject_dialogNoLevelToTest.SetActive(true);
            gameObject_dialogFirst.SetActive(false);
            level = null;
        }
        loading = false;

    }

    public void DialogNoLevelOK()
    {
        OnClickClose();
    }

    /// <summary>
    /// Loads the level's data if needed and fills the card. The thumbnail comes from the first
    /// page's background texture, else the cached thumb, else LoadThumb is asked to fill the
    /// RawImage itself. A null level logs and closes instead.
    /// </summary>
    public void Refresh()
    {
        if (level == null)
        {
            Debug.LogError("StateDetailLevel.Init: Null level extra");
            OnClickClose();
            return;
        }

        gameObject_Thumbnail.SetActive(true);

        if (!level.IsLoaded())
        {
            level.LoadData();
        }


        PW_Page page = level.GetFirstPage();
        if (page != null && page.pageData != null && page.pageData.textureBackground != null)
        {
            rawImage_levelThumb.texture = page.pageData.textureBackground;
        }
        else if (level.thumb != null)
        {
            rawImage_levelThumb.texture = level.thumb;
        }
        else
        {
            level.LoadThumb(rawImage_levelThumb);
        }

        text_Title.text = level.name;
        text_Author.text = level.author.name;
        if (level.author.year > 0)
        {
            // The age uses only the year difference: a birth year 14 years before the current year
            // adds " (14 " plus the localized yo text and ")".
            int age = DateTime.Now.Year - level.author.year;
            text_Author.text += " (" + age + " " + Local.Get("yo") + ")" ;
        }
    }



    /// <summary>
    /// The Cancel key does the same as the close button.
    /// </summary>
    public void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            OnClickClose();
        }
    }
    public void FixedUpdate()
    {
        if (loading)
        {
            // The loader turns 7.2 degrees per fixed step, one full turn every 50 steps.
            gameObject_Loading.transform.Rotate(Vector3.forward, 360f / 50);
        }

        if (level != null)
        {
            // The "0%" format scales the fraction, so a progress of 0.42 shows as 42%.
            text_Loading.text = level.progress.ToString("0%");
        }
        else
        {
            text_Loading.text = string.Empty; 
        }


        // Next is hidden while a request is pending, so no second fetch can be started from it
        // meanwhile.
        gameObject_ButtonNext.SetActive(!loading);



    }




    public override void Exit()
	{
	}



    /// <summary>
    /// Finds child objects by name and skips any that are missing. The author text comes from
    /// levelStat and the date from the current level's createdAt, written day/month/year with
    /// 24-hour time.
    /// </summary>
    void FillCellule(GameObject cellule, LevelStat levelStat)
    {
        {
            Transform t = cellule.transform.FindChild("CrewPanel_Author");
            Text text;
            if (t!= null)
            {
                text = t.GetComponent<Text>();
                text.text = levelStat.userName;
            }
        }
        {
            Transform t = cellule.transform.FindChild("CrewPanel_Date");
            if (t!= null)
            {
                Text text = t.GetComponent<Text>();
                text.text = level.createdAt.ToString("dd/MM/yyyy HH:mm");
            }
        }
    }


    #region Action
    public virtual void OnClickClose()
	{
        AudioInterface.instance.PlayAudio(AUDIO_TYPE.AUDIO_05_MENU_BACKWARD);
        Process.SetState<StatePlayCatalog>();
	}


	/// <summary>
	/// Hands the level under test to StateLoadLevel so it can be played.
	/// </summary>
	public virtual void OnClickPlay()
	{
        AudioInterface.instance.PlayAudio(AUDIO_TYPE.AUDIO_06_MENU_FORWARD);
        Process.SetState<StateLoadLevel>(level);
	}


    /// <summary>
    /// Moderators pick a reason first. Other users go straight to OnClickRefuseYES, which sends a
    /// REJECTED vote without the confirm dialog.
    /// </summary>
    public virtual void OnClickRefuse()
    {
        AudioInterface.instance.PlayAudio(AUDIO_TYPE.AUDIO_06_MENU_FORWARD);
        if (Game.instance.gameData.user.IsModerator())
        {
            OnClickRefuseModerator();
            return;
        }
        else
        {
            OnClickRefuseYES();
            return;
        }
    }
    public virtual void OnClickRefuseModerator()
    {
        AudioInterface.instance.PlayAudio(AUDIO_TYPE.AUDIO_06_MENU_FORWARD);
        gameObject_dialogSelectRejectReason.SetActive(true);
        Game.Punch(gameObject_dialogSelectRejectReason);
        for (int i = 0; i< reasonList.Length; i++)
        {
            Button b = reasonList[i];
            // Listeners are cleared first because the dialog can be opened again, and each opening
            // would otherwise add one more handler to the same button.
            b.onClick.RemoveAllListeners();
            // reasonStr is declared inside the loop, so each lambda captures its own value rather
            // than the last one. An index past the enum's defined values turns into its number as
            // text.
            string reasonStr = ((PW_Level.REJECT_REASON)i).ToString();
            b.onClick.AddListener(() => { OnClickRejectReason(reasonStr); });
            Text t = b.GetComponentInChildren<Text>();
            if (t != null)
            {
                t.text = reasonStr;

            }

        }
    }
    public void OnClickRejectModeratorClose()
    {
        gameObject_dialogSelectRejectReason.SetActive(false);
    }

    public void OnClickRejectReason(string reason)
    {
        // Records the reason in the description and sends the rejection; OnRejectLevelResult moves on.
        loading = true;
        // The reason travels in the level's description field and replaces whatever description it
        // had.
        level.description = reason;
        Game.instance.StartCoroutine(GoogleCloudInterface.instance.RejectLevel(level));
        gameObject_dialogRejectValidation.SetActive(false);
        gameObject_dialogSelectDifficulty.SetActive(false);
        gameObject_dialogSelectRejectReason.SetActive(false);
    }
    /// <summary>
    /// Moves on to the next level whatever evt reports, as OnValidateLevel_Result and SetVoteResult
    /// also do.
    /// </summary>
    public void OnRejectLevelResult(PWEvent evt)
    {
        OnClickNext();
    }
    public void OnValidateLevel_Result(PWEvent evt)
    {
        OnClickNext();
    }
    public void OnClickSetDifficultyEasy()
    {
        // The chosen difficulty is stored on the level before SetVote sends it. The same holds for
        // the Normal and Hard handlers.
        level.difficulty = Level.DIFFICULTY.EASY;
        SetVote(level.difficulty);
    }
    public void OnClickSetDifficultyNormal()
    {
        level.difficulty = Level.DIFFICULTY.NORMAL;
        SetVote(level.difficulty);
    }
    public void OnClickSetDifficultyHard()
    {
        level.difficulty = Level.DIFFICULTY.HARD;
        SetVote(level.difficulty);
    }
    public void OnClickSetDifficultyClose()
    {
        gameObject_dialogSelectDifficulty.SetActive(false);
    }

    /// <summary>
    /// Clears the loaded level data before dropping the reference, then fetches a fresh random
    /// unrated level with loading on until a result arrives.
    /// </summary>
    public void OnClickNext()
    {
        gameObject_Thumbnail.SetActive(false);
        gameObject_dialogRejectValidation.SetActive(false);
        gameObject_dialogSelectDifficulty.SetActive(false);
        gameObject_dialogSelectRejectReason.SetActive(false);
        if (level != null) { level.ClearData(); }
        level = null;
        loading = true;
        Game.instance.StartCoroutine(GoogleCloudInterface.instance.GetRandomLevelUnrated());
    }

    public void OnClickRefuseYES()
    {
        // With no level there is nothing to vote on, so only the confirm dialog closes.
        if (level != null)
        {
            SetVote(Level.DIFFICULTY.REJECTED);
        }
        gameObject_dialogRejectValidation.SetActive(false);
    }
    public void OnClickRefuseNO()
    {
        gameObject_dialogRejectValidation.SetActive(false);
    }

    void SetVote(Level.DIFFICULTY difficulty)
    {

        // The ValidateLevel key only marks that a vote was ever made on this device, and its value
        // is never read here. So the achievement unlock is attempted on the first vote only.
        if (!PlayerPrefs.HasKey("ValidateLevel"))
        {
            PlayerPrefs.SetInt("ValidateLevel", 0);
            AuthenticateInterface.instance.UnlockAchievment("ACHIEVEMENT_ID_VALIDATE_LEVEL");
        }

        if (level != null)
        {
            // The id is queued before the vote request starts, so it is recorded whether or not
            // the request succeeds.
            listTestedLevels.Enqueue(level._id);
            GoogleAnalytics.LogEvent("Vote", difficulty.ToString(), string.Empty); 


            Game.instance.StartCoroutine(GoogleCloudInterface.instance.SetVote(level, difficulty));
            loading = true;
            gameObject_Thumbnail.SetActive(false);
            gameObject_dialogSelectDifficulty.SetActive(false);
            gameObject_dialogRejectValidation.SetActive(false);
        }



    }
    public void SetVoteResult(PWEvent evt)
    {
        OnClickNext();
    }

    public void OnClickFirstDialogOK()
    {

        gameObject_dialogFirst.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Static, so the ids of voted levels stay for the life of the app across visits to this
    /// screen. Nothing in this class removes them.
    /// </summary>
    public static Queue<string> listTestedLevels = new Queue<string>();

}
