/*
 * Keeps the player's diamond balance, campaign progress (season and episode), feature unlock flags
 * and create-slot count in one GameFlow object, and drives the unlock, season-unlock and reward
 * dialogs built on them. Purchases start with OpenUnlockDialog, which records the pending flow and
 * fills a dialog; BuyDialog_OK then routes that flow through Buy to a specific buy method or to
 * Unlock with its price, and every paid path ends in ConsumeDiamonds. Changes only raise the
 * saveRequest or localSaveRequest flags, and Update flushes them once per frame: a full save
 * writes PlayerPrefs and starts an online wallet save, a local save writes PlayerPrefs only.
 * Update also runs the season countdown, FixedUpdate animates a queue of unlock notifications, and
 * Awake must run first because it sets the singleton and loads the saved state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameFlowService : MonoBehaviour
{
    /// <summary>
    /// Prices in diamonds; flows without a listed price cost 0 through GetPrice.
    /// </summary>
    const int DRAW_PRICE = 21;
    const int COLOR_PRICE = 10;
    const int VIBRATE_PRICE = 4;
    const int PUBLISH_PRICE = 4;
    public const int NEXT_STAGE_PRICE = 20;
    const int TRANSLATE_PRICE = 12;
    const int ROTATE_PRICE = 12;
    const int BACKSCREEN_PRICE = 7;
    const int CREATE_SLOT_PRICE = 3;
    const int NO_ADVERT_PRICE = 150;
    /// <summary>
    /// Number of create slots at which GetCreateSlotPrice drops from CREATE_SLOT_PRICE to 1.
    /// </summary>
    const int CREATE_SLOT_UNLIMITED = 10;
    public const int CREATE_SLOT_DEFAULT = 2;
    /// <summary>
    /// Number of wins per calendar day that each pay one diamond through WinByDay.
    /// </summary>
    public const int WIN_BY_DAY = 5;

    /// <summary>
    /// Single source of persisted state; ToString serialises it for PlayerPrefs and Load(string)
    /// restores it.
    /// </summary>
    private GameFlow gameFlow = new GameFlow();

    /// <summary>
    /// Set in Awake; a second instance logs an error but still replaces the first.
    /// </summary>
    public static GameFlowService instance;

    private bool debug = false;

    public GameObject unlockAuto_dialog;
    public GameObject unlockAuto_skip;
    public Text unlockAuto_title;
    public Text unlockAuto_desc;


    public GameObject unlock_dialog;
    public Text unlock_title;
    public Image unlock_icon;
    public Text unlock_price;
    public Text unlock_tips;

    public GameObject unlock_dialogSeason;
    public Text unlock_titleSeason;
    public Image unlock_iconSeason;
    public Text unlock_priceSeason;
    public Text unlock_timeSeason;
    public Text unlock_dontWaitSeason;
    public GameObject unlock_imageDontWaitSeason;
    public GameObject unlock_buttonOKSeason;
    public GameObject unlock_clockImageSeason;

    public GameObject dialog_WellDone;
    public Text text_WellDone1;
    public Text text_WellDone2;
    public Text text_WellDoneTitle;

    /// <summary>
    /// Deadline of the season-unlock countdown, set when the season dialog opens and compared with
    /// the clock in Update.
    /// </summary>
    System.DateTime alarmDateTime;
    System.DateTime dateTime_unlockSeasonRequest;

    /// <summary>
    /// Flow whose dialog is currently open; BuyDialog_OK buys this flow and resets it to INVALID
    /// when the purchase fails.
    /// </summary>
    FLOW unlockFlow;


    public GameObject gameObject_rank;
    public GameObject gameObject_diamonds;
    public Text textDiamonds;
    public Image imageRank;
    public Image imageLevelBar;
    public Text textRankName;
    public Text textRankSeason;

    public Sprite icon_create;
    public Sprite icon_createSlot;
    public Sprite icon_draw;
    public Sprite icon_publish;
    public Sprite icon_nextStage;
    public Sprite icon_color;
    public Sprite icon_colorUni;
    public Sprite icon_vibrate;
    public Sprite icon_translate;
    public Sprite icon_rotate;
    public Sprite icon_advert;
    public Sprite icon_easy;
    public Sprite icon_normal;
    public Sprite icon_hard;
    public Sprite icon_characters;
    public Sprite icon_fullversion;

    /// <summary>
    /// Indexed by the current season, so the entry at index s is the price of leaving season s:
    /// season 3 reads index 3, which is 4, and season 15 reads index 15, which is 46. It has
    /// RANKS_COUNT entries.
    /// </summary>
    public readonly int[] ranksPrices = {
        // Season 1
        0,
        1,

        // Season 2
        1,
        4,

        // Season 3
        20,


        // Season 4
        12,

        // Season 5
        8,
        12,

        // Season 6
        8,
        4,

        // Season 7
        8,
        12,

        // Season 8
        8,
        24,

        // Season 9
        6,
        46,
    };

    /// <summary>
    /// Indexed by season minus 1; GetPlayerType and GetCurrentPlayerType only read it for seasons 1
    /// to 14.
    /// </summary>
    public readonly PLAYER_TYPE[] ranksPlayerType = {
        PLAYER_TYPE.STICKMAN,
        PLAYER_TYPE.GARCON,
        PLAYER_TYPE.ANIMAL_BEAR,
        PLAYER_TYPE.DROID,
        PLAYER_TYPE.DINO,
        PLAYER_TYPE.ANIMAL_DOG,
        PLAYER_TYPE.ANIMAL_CAT,
        PLAYER_TYPE.CHAT,
        PLAYER_TYPE.ANIMAL_FOX,
        PLAYER_TYPE.SKELETON,
        PLAYER_TYPE.ANIMAL_PANDA,
        PLAYER_TYPE.ANIMAL_PENG,
        PLAYER_TYPE.ANIMAL_RABBIT,
        PLAYER_TYPE.DINO3D,
        PLAYER_TYPE.COUNT,
        PLAYER_TYPE.INVALID,
    };

    /// <summary>
    /// Length of ranksPrices; GetUnlockNextSeasonPrice treats any season at or above it as free.
    /// </summary>
    public const int RANKS_COUNT = 16;

    void Awake()
    {
        if (instance != null)
            Debug.LogError("Not a null singleton!");

        // The singleton is assigned before loading, so the load runs against this instance's
        // state.
        instance = this;
        Load();
        LoadWinByDay();
    }

    void Start()
    {
        textDiamonds.text = gameFlow.diamonds.ToString();
        RefreshRank();

        // Reminder alarm with id 1 fires after 7 * 86400 seconds, that is seven days; alarm id 0
        // is used for the season countdown.
        NativeInterface.instance.setAlarm(1, "New levels are waiting for you", "Click to play", 7 * 86400);
    }

    void LoadWinByDay()
    {
        // Day number counted from DateTime's default value, so every calendar day gets its own
        // integer.
        dateWinByDate = (System.DateTime.Now - default(System.DateTime)).Days;

        if (PlayerPrefs.HasKey("dateWinByDay"))
        {
            int day = PlayerPrefs.GetInt("dateWinByDay");
            // A stored day equal to or later than today keeps the stored counter; an earlier day
            // falls through to the reset below.
            if (day >= dateWinByDate)
            {
                if (PlayerPrefs.HasKey("winByDay"))
                {
                    winByDay = PlayerPrefs.GetInt("winByDay");
                    // A stored count above the daily maximum is treated as spent and clamped to 0.
                    if (winByDay > WIN_BY_DAY)
                    {
                        winByDay = 0;
                        PlayerPrefs.SetInt("winByDay", winByDay);
                    }

                    return;
                }
            }
        }

        // reset winByDay
        winByDay = WIN_BY_DAY;
        // Stores today's day number so later launches on the same day keep the remaining count.
        PlayerPrefs.SetInt("dateWinByDay", dateWinByDate);
        PlayerPrefs.SetInt("winByDay", WIN_BY_DAY);
    }

    /// <summary>
    /// Pays one diamond per win until the daily counter reaches 0; at 0 it does nothing.
    /// AddDiamonds with 1 requests only a local save.
    /// </summary>
    public void WinByDay()
    {
        if (winByDay > 0)
        {
            winByDay -= 1;
            PlayerPrefs.SetInt("winByDay", winByDay);
            AddDiamonds(1);
        }
    }

    public int RemainingWinByDay()
    {
        return winByDay;
    }

    /// <summary>
    /// Requests a full save (PlayerPrefs plus online wallet) on the next Update.
    /// </summary>
    bool saveRequest = false;
    int dateWinByDate = 0;
    int winByDay = WIN_BY_DAY;
    /// <summary>
    /// Raised whenever diamonds are spent or progress advances; this class only sets it, it never
    /// clears it.
    /// </summary>
    public bool refreshRequest = false;

    /// <summary>
    /// Product id remembered by the debug purchase path and handed to PurchaseConfirmed by
    /// PurchaseOK.
    /// </summary>
    string iapStr;

    public int GetDiamonds()
    {
        return gameFlow.diamonds;
    }

    /// <summary>
    /// Maps season and episode to a linear index with eight episodes per season, (season-1)*8 +
    /// episode-1, and returns how far the current stage lies between start and target. Example:
    /// start S1E1 is 0, target S3E1 is 16, current S2E5 is 12, giving 0.75. The result can go below
    /// 0 or above 1, and a target equal to the start divides by zero in float arithmetic.
    /// </summary>
    public float PercentTo(int _season, int _episode, int start_season = 1, int start_episode = 1)
    {
        int start_total = (start_season - 1) * 8 + start_episode - 1;

        int _total = (_season - 1) * 8 + _episode - 1;
        int current_total = (gameFlow.season - 1) * 8 + gameFlow.episode - 1;

        return (((float)(current_total - start_total)) / (_total - start_total));
    }

    public void ShowStats(int diamondsToShow = -1)
    {
        // -1 means show the real balance; callers may pass another count to display a different
        // figure for now.
        if (diamondsToShow == -1)
            diamondsToShow = gameFlow.diamonds;

        // The pop animation plays only when the panel is being shown again and the displayed count
        // differs: the icon is scaled to 2 and tweened back to 1 over 1.5 seconds.
        if (!gameObject_rank.activeInHierarchy)
        {
            gameObject_rank.SetActive(true);
            if (textDiamonds.text != diamondsToShow.ToString())
            {
                gameObject_diamonds.transform.localScale = Vector3.one * 2;
                iTween.ScaleTo(gameObject_diamonds, Vector3.one, 1.5f);
            }
        }

        textDiamonds.text = diamondsToShow.ToString();

        RefreshRank();
    }

    /// <summary>
    /// Updates the name, the character icon and the season label only when a player matching the
    /// current type exists; the level bar is updated either way.
    /// </summary>
    void RefreshRank()
    {
        PLAYER_TYPE player_type = GetCurrentPlayerType();
        PlayerControlMario player = PlayerInterface.instance.FindPlayer(player_type);
        if (player != null)
        {
            // Any missing link in the gameData, user, name chain shows the placeholder instead of
            // throwing.
            if (Game.instance.gameData == null
                || Game.instance.gameData.user == null
                || string.IsNullOrEmpty(Game.instance.gameData.user.name))
            {
                textRankName.text = "---";
            }
            else
            {
                textRankName.text = Game.instance.gameData.user.name;
            }

            imageRank.gameObject.SetActive(true);
            imageRank.sprite = player.icon;

            textRankSeason.text = Local.Get("Season") + " " + gameFlow.season.ToString();
        }

        // Bar fills in sevenths of the season: episode 1 gives scale 0 and episode 8 gives a full
        // bar.
        imageLevelBar.rectTransform.localScale = new Vector3((gameFlow.episode - 1) / 7.0f, 1, 1);
    }

    /// <summary>
    /// Resets only the campaign position and requests a full save; diamonds, unlocks and create
    /// slots are kept.
    /// </summary>
    public void ResetCampaign()
    {
        gameFlow.episode = 1;
        gameFlow.season = 1;
        saveRequest = true;
    }

    public int GetUnlockedSeason()
        {
            return gameFlow.season;
        }

    public int GetUnlockedEpisode()
        {
            return gameFlow.episode;
        }

    /// <summary>
    /// True for a campaign level in the currently unlocked season whose episode lies from the
    /// unlocked episode up to the latest episode listed for that season. Example: unlocked S2E3
    /// with latest episode 6 returns true for episodes 3 to 6 of season 2.
    /// </summary>
    public bool IsLatestUnlocked(PW_Level level)
    {
        if (level.status != PW_Level.STATUS.CAMPAIGN)
            return false;

        int unlockedSeason = GetUnlockedSeason();
        if (Campaign.GetSeason(level.campaign) != unlockedSeason)
            return false;

        // latest
        int unlockedEpisode = instance.GetUnlockedEpisode();
        int campaignEpisode = Campaign.GetEpisode(level.campaign);
            
        PW_ListLevels listLevels = Data.instance.LoadListLevels(LIST_LEVEL_TYPE.CAMPAIGN, false);
        int latestEpisode = listLevels.FindLatestEpisode(unlockedSeason);
        if (campaignEpisode <= latestEpisode && campaignEpisode >= unlockedEpisode)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Formats progress with two digits each, for example season 2 episode 5 gives "S02E05".
    /// </summary>
    public string GetUnlockedStage()
    {
        return "S" + gameFlow.season.ToString("00") + "E" + gameFlow.episode.ToString("00");
    }

    /// <summary>
    /// Progress only moves forward, compared as season*8 + episode: from S2E8 (24) to S3E1 (25) it
    /// advances, while an earlier stage is ignored. Only a local save is requested.
    /// </summary>
    public void SetProgress(int _season, int _episode)
    {
        if (gameFlow.season * 8 + gameFlow.episode < _season * 8 + _episode)
        {
            gameFlow.season = _season;
            gameFlow.episode = _episode;

            localSaveRequest = true;

            refreshRequest = true;
        }
    }

    /// <summary>
    /// Returns false when the purchase failed, because the failure path resets unlockFlow to
    /// INVALID.
    /// </summary>
    public bool BuyDialog_OK(FLOW specificFlow)
    {
        unlockFlow = specificFlow;
        BuyDialog_OK();
        return unlockFlow == specificFlow;
    }

    public void BuyDialog_OK()
    {
        if (debug) Debug.Log("BuyDialog_OK " + unlockFlow.ToString());
        if (Buy(unlockFlow))
        {
            if (debug) Debug.Log("BuyDialog_OK " + unlockFlow.ToString() + " => OK");

            unlock_dialog.SetActive(false);
            unlock_dialogSeason.SetActive(false);

            // After a successful buy, publishing and skipping also run their action on the current
            // process state, and only when that state is exactly the expected type; other flows
            // need no follow-up.
            switch (unlockFlow)
            {
                case FLOW.PUBLISH:
                    if (Process.stateProcess.GetType() == typeof(StateBuildPublish))
                    {
                        StateBuildPublish state = Process.stateProcess as StateBuildPublish;
                        if (state != null)
                            state.DoPublish();
                    }
                    break;
                case FLOW.NEXT_STAGE:

                    if (Process.stateProcess.GetType() == typeof(StateDetailLevel))
                    {
                        StateDetailLevel state = Process.stateProcess as StateDetailLevel;
                        if (state != null)
                            state.DoSkip();
                    }
                    break;


            }
        }
        else
        {
            if (debug) Debug.Log("BuyDialog_OK " + unlockFlow.ToString() + " => FAILED");
            unlockFlow = FLOW.INVALID;
        }


    }

    /// <summary>
    /// Season and create-slot prices depend on current state; PUBLISH and NEXT_STAGE are priced in
    /// their own buy methods. Any flow not listed returns 0, and Unlock then grants it without
    /// spending.
    /// </summary>
    int GetPrice(FLOW flow)
    {
        switch (flow)
        {
            case FLOW.SEASON:
                return GetUnlockNextSeasonPrice();

            case FLOW.CREATE_SLOT:
                return GetCreateSlotPrice();

            case FLOW.DRAW:
                return DRAW_PRICE;

            case FLOW.COLOR:
                return COLOR_PRICE;

            case FLOW.VIBRATE:
                return VIBRATE_PRICE;

            case FLOW.TRANSLATE:
                return TRANSLATE_PRICE;

            case FLOW.ROTATE:
                return ROTATE_PRICE;

            case FLOW.NO_ADVERT:
                return NO_ADVERT_PRICE;

            case FLOW.BS_CUSTOM:
            case FLOW.BS_UNI:
            case FLOW.BS_ABSTRACT:
            case FLOW.BS_PAPER:
            case FLOW.BS_DECO:
            case FLOW.BS_BOARD:
            case FLOW.BS_ROSE:
                return BACKSCREEN_PRICE;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Season, slot, publish and skip purchases change counters or trigger actions, so they have
    /// dedicated methods; every other flow becomes a flag set by Unlock.
    /// </summary>
    bool Buy(FLOW flow)
    {
        if (debug) Debug.Log("Buy " + flow.ToString());

        switch (flow)
        {
            case FLOW.SEASON:
                return BuyNextSeason();

            case FLOW.CREATE_SLOT:
                return BuyNewCreateSlot();

            case FLOW.PUBLISH:
                return BuyNewPublish();

            case FLOW.NEXT_STAGE:
                return BuyNextStage();

            default:
                return Unlock(flow, GetPrice(flow));


        }
    }

    /// <summary>
    /// Records the flow for BuyDialog_OK and fills one of three dialogs: the priced unlock dialog,
    /// the season dialog with its countdown, or the auto-unlock dialog for features that come with
    /// a later season.
    /// </summary>
    public void OpenUnlockDialog(FLOW flow)
    {
        if (debug) Debug.Log("OpenUnlockDialog " + flow.ToString());

        unlockFlow = flow;
        switch (flow)
        {
            case FLOW.PUBLISH:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = PUBLISH_PRICE.ToString();
                    unlock_icon.sprite = icon_publish;

                    unlock_title.text = Local.Get("PUBLISH?");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.NEXT_STAGE:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = NEXT_STAGE_PRICE.ToString();
                    unlock_icon.sprite = icon_nextStage;

                    unlock_title.text = Local.Get("SKIP?");
                    unlock_tips.text = string.Empty;
                }
                break;



            case FLOW.SEASON:
                {

                    unlock_dialogSeason.SetActive(true);
                    Game.Punch(unlock_dialogSeason);

                    unlock_titleSeason.text = Local.Get("UNLOCK NEXT SEASON");
                    unlock_priceSeason.text = GetUnlockNextSeasonPrice().ToString();

                    // Waiting time before the next season can be claimed for free: 5 seconds in
                    // seasons 1 and 2, two hours afterwards, and 5 seconds with the full version.
                    int seconds;
                    switch (GetUnlockedSeason())
                    {
                        case 1:
                            seconds = 5;
                            break;
                        case 2:
                            seconds = 5;
                            break;
                        default:
                            seconds = 60 * 60 * 2; // 2h
                            break;
                    }

                    if (IsUnlocked(FLOW.FULL_VERSION))
                        seconds = 5;

                    // The deadline is persisted under "ds" and tied to the season stored under
                    // "dsn", so reopening the dialog within the same season keeps the original
                    // deadline instead of restarting the wait.
                    if (PlayerPrefs.GetInt("dsn", -1) == GetUnlockedSeason())
                    {
                        string dsString = PlayerPrefs.GetString("ds", "0");

                        // read from LS
                        if (!System.DateTime.TryParseExact(dsString, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out alarmDateTime))
                        {
                            // An unreadable stored deadline is replaced by a fresh one counted
                            // from now.
                            alarmDateTime = System.DateTime.Now.AddSeconds(seconds);
                            PlayerPrefs.SetString("ds", alarmDateTime.ToString("yyyyMMddHHmmss"));
                        }
                    }
                    else
                    {
                        // create one
                        alarmDateTime = System.DateTime.Now.AddSeconds(seconds);

                        PlayerPrefs.SetInt("dsn", GetUnlockedSeason());
                        PlayerPrefs.SetString("ds", alarmDateTime.ToString("yyyyMMddHHmmss"));

                        // A device alarm is only scheduled for waits over two minutes, which here
                        // means the two-hour case; BuyNextSeason removes alarm 0 again.
                        if (seconds > 120)
                            NativeInterface.instance.setAlarm(0, Local.Get("Season %s unlocked", (1 + GetUnlockedSeason()).ToString()), Local.Get("Click to play"), seconds);
                    }

                    unlock_dontWaitSeason.text = Local.Get("DON'T WAIT");

                    // icon
                    PlayerControlMario c_player = PlayerInterface.instance.FindPlayer(GetPlayerType(gameFlow.season + 1));

                    unlock_iconSeason.sprite = c_player.icon;
                }
                break;

            case FLOW.CREATE_SLOT:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = GetCreateSlotPrice().ToString();

                    unlock_icon.sprite = icon_createSlot;

                    unlock_title.text = Local.Get("UNLOCK CREATE SLOT");
                    unlock_tips.text = Local.Get("%s AVAILAIBLE SLOTS", GetUnlockedCreateSlot().ToString());

                    break;
                }

            case FLOW.CREATE:
                {
                    unlockAuto_dialog.SetActive(true);
                    // Only the create-mode dialog offers the skip button; the difficulty dialogs
                    // hide it.
                    unlockAuto_skip.SetActive(true);
                    Game.Punch(unlockAuto_dialog);

                    unlock_icon.sprite = icon_create;

                    // The season named in each auto-unlock title matches the thresholds in
                    // RestoreUnlockSeason: CREATE from season 2, EASY 3, NORMAL 4 and HARD 5.
                    unlockAuto_title.text = Local.Get("UNLOCK AT SEASON %s", 2.ToString());
                    unlockAuto_desc.text = Local.Get("KEEP GOING IN ADVENTURE MODE!");

                    break;
                }
            case FLOW.EASY:
                {
                    unlockAuto_dialog.SetActive(true);
                    unlockAuto_skip.SetActive(false);
                    Game.Punch(unlockAuto_dialog);

                    unlock_icon.sprite = icon_easy;

                    unlockAuto_title.text = Local.Get("UNLOCK AT SEASON %s", 3.ToString());
                    unlockAuto_desc.text = Local.Get("KEEP GOING IN ADVENTURE MODE!");
                    break;
                }
            case FLOW.NORMAL:
                {
                    unlockAuto_dialog.SetActive(true);
                    unlockAuto_skip.SetActive(false);
                    Game.Punch(unlockAuto_dialog);

                    unlock_icon.sprite = icon_normal;

                    unlockAuto_title.text = Local.Get("UNLOCK AT SEASON %s", 4.ToString());
                    unlockAuto_desc.text = Local.Get("KEEP GOING IN ADVENTURE MODE!");
                    break;
                }
            case FLOW.HARD:
                {
                    unlockAuto_dialog.SetActive(true);
                    unlockAuto_skip.SetActive(false);
                    Game.Punch(unlockAuto_dialog);

                    unlock_icon.sprite = icon_hard;

                    unlockAuto_title.text = Local.Get("UNLOCK AT SEASON %s", 5.ToString());
                    unlockAuto_desc.text = Local.Get("KEEP GOING IN ADVENTURE MODE!");
                    break;
                }

            case FLOW.DRAW:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = DRAW_PRICE.ToString();
                    unlock_icon.sprite = icon_draw;

                    unlock_title.text = Local.Get("UNLOCK DRAWING");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.COLOR:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = COLOR_PRICE.ToString();
                    unlock_icon.sprite = icon_color;

                    unlock_title.text = Local.Get("UNLOCK COLOR");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.VIBRATE:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = VIBRATE_PRICE.ToString();
                    unlock_icon.sprite = icon_vibrate;

                    unlock_title.text = Local.Get("UNLOCK VIBRATE");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.TRANSLATE:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = TRANSLATE_PRICE.ToString();
                    unlock_icon.sprite = icon_translate;

                    unlock_title.text = Local.Get("UNLOCK TRANSLATE");
                    unlock_tips.text = string.Empty;

                }
                break;

            case FLOW.ROTATE:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = ROTATE_PRICE.ToString();
                    unlock_icon.sprite = icon_rotate;

                    unlock_title.text = Local.Get("UNLOCK ROTATE");
                    unlock_tips.text = string.Empty;
                }
                break;


            case FLOW.NO_ADVERT:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = NO_ADVERT_PRICE.ToString();
                    unlock_icon.sprite = icon_advert;

                    unlock_title.text = Local.Get("REMOVE ADVERT");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.BS_UNI:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = icon_colorUni;

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;

            case FLOW.BS_ABSTRACT:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    // Each backscreen type takes its icon from a fixed position in
                    // Game.instance.backscreenList.
                    unlock_icon.sprite = Game.instance.backscreenList[7];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;
            case FLOW.BS_BOARD:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = Game.instance.backscreenList[5];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;
            case FLOW.BS_CUSTOM:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = Game.instance.backscreenList[1];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;
            case FLOW.BS_DECO:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = Game.instance.backscreenList[4];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;
            case FLOW.BS_PAPER:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = Game.instance.backscreenList[3];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;
            case FLOW.BS_ROSE:
                {
                    unlock_dialog.SetActive(true);
                    Game.Punch(unlock_dialog);

                    unlock_price.text = BACKSCREEN_PRICE.ToString();
                    unlock_icon.sprite = Game.instance.backscreenList[6];

                    unlock_title.text = Local.Get("UNLOCK BACKSCREEN");
                    unlock_tips.text = string.Empty;
                }
                break;


        }

    }

    /// <summary>
    /// Closes the priced and season dialogs without buying; the auto-unlock dialog has its own
    /// handler.
    /// </summary>
    public void OnClickCloseUnlockDialog()
    {
        if (debug) Debug.Log("OnClickCloseUnlockDialog " + unlockFlow.ToString());
        unlock_dialog.SetActive(false);
        unlock_dialogSeason.SetActive(false);
    }

    /// <summary>
    /// Sends the player to the campaign level list, where the auto-unlocked features are earned.
    /// </summary>
    public void Onclick_UnlockAuto()
    {
        Process.SetState(typeof(StateListLevelsCampaign));
        unlockAuto_dialog.SetActive(false);
    }

    /// <summary>
    /// Example: with 9 slots a new slot costs 3, with 10 or more it costs 1.
    /// </summary>
    public int GetCreateSlotPrice()
    {
        if (gameFlow.createSlot < CREATE_SLOT_UNLIMITED)
            return CREATE_SLOT_PRICE;
        else
            return 1;
    }

    public void HideStats()
    {
        gameObject_rank.SetActive(false);
    }

    /// <summary>
    /// A balance equal to the price is enough. On success the spend is also added to
    /// consumedDiamonds and a full save is requested; on failure the balance is untouched and the
    /// purchase page opens instead.
    /// </summary>
    public bool ConsumeDiamonds(int price)
    {
        if (gameFlow.diamonds >= price)
        {
            gameFlow.diamonds -= price;
            gameFlow.consumedDiamonds += price;

            saveRequest = true;

            refreshRequest = true;

            ShowStats();

            return true;
        }
        else
        {
            IAPInterface.instance.ShowPurchasePage();

            return false;
        }
    }

    public void AddDiamonds(int newDiamonds)
    {
        gameFlow.diamonds += newDiamonds;

        // Gains of more than one diamond trigger the full save with the online wallet; a single
        // diamond, such as the daily win reward, is only saved locally.
        if (newDiamonds > 1)
            saveRequest = true;
        else
            localSaveRequest = true;

        ShowStats();
    }

    /// <summary>
    /// Starts true, so the first Update writes the loaded state back to PlayerPrefs.
    /// </summary>
    bool localSaveRequest = true;

    /// <summary>
    /// A negative price means use the computed season price; OnClick_UnlockNextSeason passes 0,
    /// which ConsumeDiamonds accepts with any balance.
    /// </summary>
    bool BuyNextSeason(int price = -1)
    {
        if (price < 0)
            price = GetPrice(FLOW.SEASON);

        if (ConsumeDiamonds(price))
        {
            saveRequest = true;

            gameFlow.season++;
            gameFlow.episode = 1;

            // Grants every feature due for the new season before the rank display is refreshed.
            RestoreUnlockSeason();

            // analatycs
            GoogleAnalytics.LogEvent("Unlock", FLOW.SEASON.ToString(), gameFlow.season.ToString());

            NativeInterface.instance.removeAlarm(0);

            RefreshRank();

            return true;

        }

        return false;
    }

    /// <summary>
    /// Unlocks are cumulative by season: season 9 adds CREATE_SLOT, 11 DRAW, 14 NO_ADVERT and 15
    /// CHOOSE_CHARACTER on top of the earlier ones. Unlock is called without a price, so nothing is
    /// charged, and flags already set return at once without a notification, so calling this again
    /// only announces new ones.
    /// </summary>
    public void RestoreUnlockSeason()
    {
        if (gameFlow.season > 1)
            Unlock(FLOW.CREATE);

        if (gameFlow.season > 2)
            Unlock(FLOW.EASY);

        if (gameFlow.season > 3)
            Unlock(FLOW.NORMAL);

        if (gameFlow.season > 4)
            Unlock(FLOW.HARD);

        if (gameFlow.season > 5)
            Unlock(FLOW.VIBRATE);

        if (gameFlow.season > 6)
            Unlock(FLOW.BS_PAPER);

        if (gameFlow.season > 7)
            Unlock(FLOW.BS_UNI);

        if (gameFlow.season > 8)
            Unlock(FLOW.CREATE_SLOT);

        if (gameFlow.season > 10)
            Unlock(FLOW.DRAW);

        // CREATE_SLOT is unlocked again here; when the flag is already set from season 9 this call
        // returns at once, and it never changes the slot count.
        if (gameFlow.season > 12)
            Unlock(FLOW.CREATE_SLOT);

        if (gameFlow.season > 13)
            Unlock(FLOW.NO_ADVERT);

        if (gameFlow.season > 14)
            Unlock(FLOW.CHOOSE_CHARACTER);

        RefreshRank();
    }

    void Update()
    {
        // A full save also writes PlayerPrefs, so it clears the local request too and at most one
        // save runs per frame.
        if (saveRequest)
        {
            saveRequest = false;
            localSaveRequest = false;
            Save(true);
        }

        if (localSaveRequest)
        {
            localSaveRequest = false;
            Save(false);
        }

        if (unlock_dialogSeason.activeInHierarchy)
        {
            // While the deadline lies ahead the OK button stays hidden and the clock shows the
            // remaining time; after it passes the OK button appears.
            TimeSpan diff = alarmDateTime - System.DateTime.Now;
            if (diff.Ticks > 0)
            {
                unlock_buttonOKSeason.SetActive(false);
                unlock_clockImageSeason.SetActive(true);

                // The "don't wait" hint is hidden for full-version players.
                if (IsUnlocked(FLOW.FULL_VERSION))
                    unlock_imageDontWaitSeason.SetActive(false);
                else
                    unlock_imageDontWaitSeason.SetActive(true);

                // Seconds are shown rounded up so the last second reads 01s rather than 00s.
                // Example: 1h 5m 30.4s left gives "31s", then "5m 31s", then "1h 5m 31s".
                unlock_timeSeason.text = (diff.Seconds + 1).ToString("00") + "s";

                if (diff.Minutes > 0)
                    unlock_timeSeason.text = diff.Minutes + "m " + unlock_timeSeason.text;

                if (diff.Hours > 0)
                    unlock_timeSeason.text = diff.Hours + "h " + unlock_timeSeason.text;
            }
            else
            {
                // The punch plays only on the frame the OK button first appears.
                if (!unlock_buttonOKSeason.activeInHierarchy)
                    Game.Punch(unlock_buttonOKSeason);

                unlock_buttonOKSeason.SetActive(true);
                unlock_clockImageSeason.SetActive(false);
                unlock_imageDontWaitSeason.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Called once the countdown allows it; price 0 makes the season free whatever the balance.
    /// </summary>
    public void OnClick_UnlockNextSeason()
    {
        BuyNextSeason(0);

        unlock_dialog.SetActive(false);
        unlock_dialogSeason.SetActive(false);
    }

    /// <summary>
    /// Queued unlock notification; time holds the moment it reached the waiting phase.
    /// </summary>
    class WaitingNotif
    {
        public NOTIF_STATUS status;
        public float time;
        public Sprite icon;
    }

    enum NOTIF_STATUS
    {
        OPENING,
        WAITING,
        CLOSING
    }

    /// <summary>
    /// Animates only the head of the queue: it slides toward openSwitch, waits delayOpen seconds,
    /// slides back past closeSwitch and is removed, after which the next entry starts. Inside
    /// FixedUpdate, Time.deltaTime returns the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (notifList.Count > 0)
        {

            WaitingNotif elem = notifList[0];
            if (elem.icon != null)
            {
                image_NotifIcon.sprite = elem.icon;
                switch (elem.status)
                {
                    case NOTIF_STATUS.OPENING:

                        // Speed scales with the distance between the two switch positions, so with
                        // speed 2 a slide takes about half a second; the movement direction
                        // follows the sign of openSwitch minus closeSwitch.
                        dialog_Notif.Translate(0, speed * (openSwitch - closeSwitch) * Time.deltaTime, 0);
                        if (dialog_Notif.anchoredPosition.y > openSwitch)
                        {
                            elem.time = Time.time;

                            Game.Punch(dialog_Notif.gameObject);

                            elem.status = NOTIF_STATUS.WAITING;
                        }
                        break;
                    case NOTIF_STATUS.WAITING:

                        // After delayOpen seconds the notification closes on its own;
                        // OnClick_NotifOK can close it sooner.
                        if (Time.time > elem.time + delayOpen)
                        {
                            elem.status = NOTIF_STATUS.CLOSING;
                        }
                        break;
                    case NOTIF_STATUS.CLOSING:

                        dialog_Notif.Translate(0, speed * (closeSwitch - openSwitch) * Time.deltaTime, 0);
                        if (dialog_Notif.anchoredPosition.y < closeSwitch)
                        {
                            notifList.RemoveAt(0);
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Slide speed factor and display time in seconds for each notification.
    /// </summary>
    private const float speed = 2;
    private const float delayOpen = 5;
    private List<WaitingNotif> notifList = new List<WaitingNotif>();


    /// <summary>
    /// Uses the character chosen by the player once CHOOSE_CHARACTER is unlocked and gameData
    /// exists; otherwise the season's character for seasons 1 to 14, and STICKMAN for any other
    /// season.
    /// </summary>
    public PLAYER_TYPE GetCurrentPlayerType()
    {
        PLAYER_TYPE type = PLAYER_TYPE.STICKMAN;

        // current player type (see customize character popup)
        if (IsUnlocked(FLOW.CHOOSE_CHARACTER) && Game.instance.gameData != null)
        {
            type = Game.instance.gameData.playerType;
        }
        else if (gameFlow.season < 15 && gameFlow.season > 0)
            type = ranksPlayerType[gameFlow.season - 1];

        return type;
    }

    /// <summary>
    /// Panel shown by the debug purchase path in place of a real store purchase.
    /// </summary>
    public GameObject gameobjectDiamondsPreProd;
    public Text textDiamondsPreProd;

    /// <summary>
    /// The full version makes every season free. For seasons up to 3 the price is capped at the
    /// current balance, so it can always be paid: season 3 costs 4, but with 2 diamonds it costs 2
    /// and leaves 0. Seasons from RANKS_COUNT on cost 0.
    /// </summary>
    public int GetUnlockNextSeasonPrice()
    {
        if (IsUnlocked(FLOW.FULL_VERSION))
        {
            return 0;
        }

        if (gameFlow.season < RANKS_COUNT)
        {
            if (gameFlow.season <= 3)
            {
                if (GetDiamonds() < ranksPrices[gameFlow.season])
                {
                    return GetDiamonds();
                }
            }

            return ranksPrices[gameFlow.season];
        }

        return 0;
    }

    /// <summary>
    /// Local PlayerPrefs save of the serialised GameFlow; the online wallet save runs as a
    /// coroutine on Game.instance.
    /// </summary>
    void Save(bool onlineSave)
    {
        PlayerPrefs.SetString("save", this.ToString());

        if (onlineSave)
            Game.instance.StartCoroutine(GoogleCloudInterface.instance.SaveUserWallet());
    }

    /// <summary>
    /// Without a stored save, gameFlow keeps its default values.
    /// </summary>
    void Load()
    {
        if (PlayerPrefs.HasKey("save"))
            Load(PlayerPrefs.GetString("save"));
        else
        {
            Debug.Log("Nothing to load => first time?");
        }
    }

    /// <summary>
    /// Returns the result of GameFlow.Load; it does not request a save.
    /// </summary>
    public bool Load(string json)
    {
        return gameFlow.Load(json);

    }

    public override string ToString()
    {
        return gameFlow.ToString();
    }

    /// <summary>
    /// Removes the flag and requests a full save; does nothing when the flow has no entry.
    /// </summary>
    public void Relock(FLOW flow)
    {
        if (gameFlow.unlocks.ContainsKey(flow.ToString()))
        {
            gameFlow.unlocks.Remove(flow.ToString());

            saveRequest = true;
        }
    }

    /// <summary>
    /// "video" shows a rewarded ad instead of a purchase, and the aliases "full_version" and
    /// "special_version" are replaced by the real product ids before the purchase.
    /// </summary>
    public void OnClick_Purchase(string iap)
    {
        if (iap == "video")
        {
            GoogleAnalytics.LogEvent("Click", "IAP", iap);
            UnityAdsInterface.instance.ShowInterstitial("rewardedVideo");
            return;
        }

        if (iap == "full_version")
            iap = IAPInterface.GetFullProductID();

        if (iap == "special_version")
            iap = IAPInterface.GetPromoProductID();

        // In debug mode the product id is stored and a confirmation panel is shown instead of
        // buying; PurchaseOK then confirms the stored id.
        if (Game.IsDebugMode)
        {
            iapStr = iap;

            gameobjectDiamondsPreProd.SetActive(true);
            // Sets the full-version label; the switch below only overwrites it for the listed
            // diamond packs, and any other id keeps the panel's previous text.
            if (iapStr.StartsWith("full_version"))
                textDiamondsPreProd.text = "Full Version";

            switch (iapStr)
            {
                case "diamonds_10":
                    textDiamondsPreProd.text = "10";
                    break;
                case "diamonds_40":
                    textDiamondsPreProd.text = "40";
                    break;
                case "diamonds_100":
                    textDiamondsPreProd.text = "100";
                    break;
                case "diamonds_200":
                    textDiamondsPreProd.text = "200";
                    break;
            }

        }
        else
        {
            IAPInterface.instance.Purchase(iap);
        }
    }

    /// <summary>
    /// Confirms whatever iapStr holds, which only the debug branch of OnClick_Purchase sets.
    /// </summary>
    public void PurchaseOK()
    {
        gameobjectDiamondsPreProd.SetActive(false);

        IAPInterface.instance.PurchaseConfirmed(iapStr);
    }

    /// <summary>
    /// A stored full_version key grants everything without charging or recording a flag, and a flow
    /// already marked true returns at once. Only a positive price is charged, so the default -1
    /// grants the flow for free. A key stored as false counts as locked.
    /// </summary>
    public bool Unlock(FLOW flow, int price = -1)
    {
        // unlock everything ?
        if (gameFlow.unlocks.ContainsKey("full_version"))
            return true;

        if (gameFlow.unlocks.ContainsKey(flow.ToString())
              && gameFlow.unlocks[flow.ToString()])
        {
            if (debug) Debug.Log("already unlocked (" + flow + ")");
            return true;
        }

        if (price > 0)
        {
            if (!ConsumeDiamonds(price))
            {
                if (debug) Debug.Log("not enough money (" + flow + ")");
                return false;
            }
        }

        GoogleAnalytics.LogEvent("Unlock", flow.ToString(), string.Empty);

        saveRequest = true;

        // Each listed feature has a notification icon; COLOR and unlisted flows are unlocked
        // silently.
        Sprite icon = null;
        switch (flow)
        {
            case FLOW.CREATE:
                icon = icon_createSlot;
                break;
            case FLOW.CREATE_SLOT:
                icon = icon_createSlot;
                break;
            case FLOW.DRAW:
                icon = icon_draw;
                break;
            case FLOW.NO_ADVERT:
                icon = icon_advert;
                break;
            case FLOW.EASY:
                icon = icon_easy;
                break;
            case FLOW.NORMAL:
                icon = icon_normal;
                break;
            case FLOW.HARD:
                icon = icon_hard;
                break;
            case FLOW.CHOOSE_CHARACTER:
                icon = icon_characters;
                break;
            case FLOW.FULL_VERSION:
                icon = icon_fullversion;

                break;
            case FLOW.COLOR:
                break;
            case FLOW.ROTATE:
                icon = icon_rotate;
                break;
            case FLOW.TRANSLATE:
                icon = icon_translate;
                break;
            case FLOW.VIBRATE:
                icon = icon_vibrate;
                break;
            default:
                break;

        }

        if (icon != null)
            AddNotif(icon);

        // The congratulation dialog opens only when the campaign list state is active.
        if (flow == FLOW.CREATE_SLOT && Process.GetProcess<StateListLevelsCampaign>() != null)
        {
            dialog_WellDone.SetActive(true);
            text_WellDone1.text = Local.Get("YOU CAN NOW CREATE YOUR OWN WORLD.");
            text_WellDone2.text = Local.Get("TAKE A SHEET OF PAPER AND 4 COLOR MARKERS");
            text_WellDoneTitle.text = Local.Get("CONGRATULATION");
        }

        // The flag is recorded last, after charging and notification, and only this line marks the
        // flow as unlocked.
        gameFlow.unlocks[flow.ToString()] = true;

        return true;
    }

    public bool IsUnlocked(FLOW flow)
    {
        return gameFlow.IsUnlocked(flow.ToString());
    }

    /// <summary>
    /// Full version reports 128 slots; otherwise the purchased count.
    /// </summary>
    public int GetUnlockedCreateSlot()
    {
        if (gameFlow.IsUnlocked(FLOW.FULL_VERSION.ToString()))
            return 128;

        return gameFlow.createSlot;
    }

    /// <summary>
    /// Only spends diamonds; the publish itself runs in BuyDialog_OK after success.
    /// </summary>
    bool BuyNewPublish()
    {
        if (debug) Debug.Log("BuyNewPublish()");
        return ConsumeDiamonds(PUBLISH_PRICE);
    }

    /// <summary>
    /// Only spends diamonds; the skip itself runs in BuyDialog_OK after success.
    /// </summary>
    bool BuyNextStage()
    {
        if (debug) Debug.Log("BuyNewPublish()");
        return ConsumeDiamonds(NEXT_STAGE_PRICE);
    }

    bool BuyNewCreateSlot()
    {
        // The price is read before the count rises, so the tenth slot still costs 3 and later ones
        // cost 1.
        if (ConsumeDiamonds(GetCreateSlotPrice()))
        {
            saveRequest = true;

            gameFlow.createSlot++;

            // analatycs
            GoogleAnalytics.LogEvent("Unlock", FLOW.CREATE_SLOT.ToString(), gameFlow.createSlot.ToString());

            return true;
        }

        return false;
    }

    /// <summary>
    /// Expects a season of at least 1; seasons from 15 on map to STICKMAN.
    /// </summary>
    public PLAYER_TYPE GetPlayerType(int season)
    {
        if (season >= 15)
            return PLAYER_TYPE.STICKMAN;

        return ranksPlayerType[season - 1];
    }

    /// <summary>
    /// Lets other classes schedule a local-only save for the next Update.
    /// </summary>
    public void LocalSaveRequest()
    {
        localSaveRequest = true;
    }

    /// <summary>
    /// Null icons are ignored; each notification joins the end of the queue and plays after earlier
    /// ones.
    /// </summary>
    public void AddNotif(Sprite icon)
    {
        if (icon != null)
        {
            WaitingNotif notif = new WaitingNotif();
            notif.status = NOTIF_STATUS.OPENING;
            notif.icon = icon;
            notif.time = Time.time;

            notifList.Add(notif);
        }
    }

    /// <summary>
    /// Maps a page backscreen type to the flow that unlocks it; unmapped types give INVALID.
    /// </summary>
    public static FLOW GetFlow(PW_Page.BACKSCREEN_TYPE backscreenType)
    {
        switch (backscreenType)
        {
            case PW_Page.BACKSCREEN_TYPE._CUSTOM:
                return FLOW.BS_CUSTOM;
            case PW_Page.BACKSCREEN_TYPE._UNI:
                return FLOW.BS_UNI;
            case PW_Page.BACKSCREEN_TYPE.PAPER:
                return FLOW.BS_PAPER;
            case PW_Page.BACKSCREEN_TYPE.DECO:
                return FLOW.BS_DECO;
            case PW_Page.BACKSCREEN_TYPE.BOARD:
                return FLOW.BS_BOARD;
            case PW_Page.BACKSCREEN_TYPE.ROSE:
                return FLOW.BS_ROSE;
            case PW_Page.BACKSCREEN_TYPE.ABSTRACT:
                return FLOW.BS_ABSTRACT;
            default:

                break;
        }

        return FLOW.INVALID;

    }
    public Image image_NotifIcon;
    public RectTransform dialog_Notif;

    /// <summary>
    /// Vertical anchored positions bounding the notification slide; the open test expects
    /// openSwitch above closeSwitch.
    /// </summary>
    public float closeSwitch;
    public float openSwitch;

    /// <summary>
    /// Only a notification that is fully open and waiting can be closed early; opening and closing
    /// ones continue unchanged.
    /// </summary>
    public void OnClick_NotifOK()
    {
        if (notifList.Count > 0)
        {
            WaitingNotif elem = notifList[0];
            if (elem.icon != null)
            {
                switch (elem.status)
                {
                    case NOTIF_STATUS.OPENING:
                        break;
                    case NOTIF_STATUS.WAITING:
                        elem.status = NOTIF_STATUS.CLOSING;
                        break;
                    case NOTIF_STATUS.CLOSING:
                        break;
                }
            }
        }
    }

    public void OnClick_WellDoneLater()
    {
        dialog_WellDone.SetActive(false);
    }

    /// <summary>
    /// Closes the congratulation dialog and returns to the main menu.
    /// </summary>
    public void OnClick_WellDoneTry()
    {
        dialog_WellDone.SetActive(false);
        Process.SetState(typeof(StateMainMenu));
    }
}
