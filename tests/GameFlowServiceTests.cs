/*
 * Tests for GameFlowService, run against a scene built afresh by each Start call and driven either
 * by direct calls on Flow or by host commands through Run, whose captured output is searched.
 * PlayerPrefs and the device and server folders outlive Start within a test, so a second Start
 * acts as a restart of the game. The tests cover saving and loading progress, paying diamonds for
 * unlocks, season countdowns, daily win rewards and the character chosen per season. Prices and
 * texts are read from the dialogs' printed fields, such as "unlock_price: 21", rather than from
 * constants.
 */
using System;
using UnityEngine;
using Xunit;

public class GameFlowServiceTests : SceneTest
{
    /// <summary>
    /// DRAW costs 21 (see the dialog in the unlock test), so 25 diamonds leave 4. The second Start
    /// rebuilds the scene, so the checks after it pass only if the player ID, diamonds, stage and
    /// unlock were kept in storage.
    /// </summary>
    [Fact]
    public void Progress_SurvivesRestart_AndBrokenSaveIsRefused()
    {
        Start();
        Flow.AddDiamonds(25);
        Flow.BuyDialog_OK(FLOW.DRAW);
        Flow.SetProgress(1, 3);
        Frames(2);
        string player = MyID;

        Start();
        Assert.Equal(player, MyID);
        Assert.Equal(4, Flow.GetDiamonds());
        Assert.Equal("S01E03", Flow.GetUnlockedStage());
        Assert.True(Flow.IsUnlocked(FLOW.DRAW));

        // Text that is not JSON, JSON without the save's fields, and a literal null are all
        // refused with false, and none of them touches the balance, which is still 4.
        Assert.False(Flow.Load("not a save"));
        Assert.False(Flow.Load("{\"coins\":3}"));
        Assert.False(Flow.Load("null"));
        Assert.Equal(4, Flow.GetDiamonds());
        // A complete save replaces everything: season 2, episode 1 reads as "S02E01", and the
        // empty unlocks object locks DRAW again.
        Assert.True(Flow.Load("{\"diamonds\":7,\"season\":2,\"episode\":1,\"unlocks\":{}}"));
        Assert.Equal("S02E01", Flow.GetUnlockedStage());
        Assert.False(Flow.IsUnlocked(FLOW.DRAW));
    }

    /// <summary>
    /// At season 1, episode 8 the level bar's x scale is a full 1. No diamonds were added, yet
    /// "ShowStats 3" shows 3, so the argument, not the balance, is what the screen displays. An
    /// unset user name shows as "---".
    /// </summary>
    [Fact]
    public void Stats_ShowDiamondsNameSeasonAndLevelBar()
    {
        Start();
        Flow.SetProgress(1, 8);
        string screen = Run("GameFlowService.ShowStats");
        Assert.True(Flow.gameObject_rank.activeSelf);
        Assert.Contains("textDiamonds: 0", screen);
        Assert.Contains("textRankName: ---", screen);
        Assert.Contains("textRankSeason: Season 1", screen);
        Assert.Equal(1f, Flow.imageLevelBar.rectTransform.localScale.x);

        Game.instance.gameData.user.name = "Zoe";
        Assert.Contains("textRankName: Zoe", Run("GameFlowService.ShowStats 3"));
        Assert.Contains("textDiamonds: 3", Run("GameFlowService.ShowStats 3"));
        Run("GameFlowService.HideStats");
        Assert.False(Flow.gameObject_rank.activeSelf);
    }

    /// <summary>
    /// Progress never goes back: setting episode 2 after episode 3 leaves S01E03 unlocked.
    /// IsLatestUnlocked holds only for that exact stage, not for an earlier one nor for a later
    /// season, and ResetCampaign returns to S01E01.
    /// </summary>
    [Fact]
    public void CampaignProgress_OnlyMovesForward()
    {
        Start();
        PW_ListLevels campaign = Data.instance.FindListLevels(LIST_LEVEL_TYPE.CAMPAIGN);
        Flow.SetProgress(1, 3);
        Flow.SetProgress(1, 2);
        Assert.Equal("S01E03", Flow.GetUnlockedStage());
        Assert.True(Flow.IsLatestUnlocked(campaign.FindLevelByStage("S01E03", null)));
        Assert.False(Flow.IsLatestUnlocked(campaign.FindLevelByStage("S01E02", null)));
        Assert.False(Flow.IsLatestUnlocked(campaign.FindLevelByStage("S02E01", null)));
        Assert.Equal(0.25f, Flow.PercentTo(2, 1));

        Flow.ResetCampaign();
        Assert.Equal("S01E01", Flow.GetUnlockedStage());
    }

    /// <summary>
    /// With no diamonds, confirming the DRAW unlock leaves it locked and opens the IAP purchase
    /// dialog instead. With 25 diamonds the same steps take the price, 25 - 21 = 4, and close the
    /// dialog. The notification then stays open through 120 frames and only slides below
    /// closeSwitch once OnClick_NotifOK is clicked.
    /// </summary>
    [Fact]
    public void UnlockWithDiamonds_TakesThePrice_AndQueuesTheNotification()
    {
        Start();
        Assert.Contains("unlock_price: 21", Run("GameFlowService.OpenUnlockDialog DRAW"));
        Run("GameFlowService.BuyDialog_OK");
        Assert.False(Flow.IsUnlocked(FLOW.DRAW));
        Assert.True(IAPInterface.instance.gameObject_PurchaseDialog.activeSelf);

        Flow.AddDiamonds(25);
        Run("GameFlowService.OpenUnlockDialog DRAW", "GameFlowService.BuyDialog_OK");
        Assert.Equal(4, Flow.GetDiamonds());
        Assert.True(Flow.IsUnlocked(FLOW.DRAW));
        Assert.False(Flow.unlock_dialog.activeSelf);

        Frames(60);
        Assert.True(Flow.dialog_Notif.anchoredPosition.y > Flow.openSwitch);
        Frames(60);
        Assert.True(Flow.dialog_Notif.anchoredPosition.y > Flow.openSwitch);
        Run("GameFlowService.OnClick_NotifOK");
        Frames(60);
        Assert.True(Flow.dialog_Notif.anchoredPosition.y < Flow.closeSwitch);
    }

    [Fact]
    public void Backscreens_MapToTheirFlows()
    {
        Assert.Equal(FLOW.BS_CUSTOM, GameFlowService.GetFlow(PW_Page.BACKSCREEN_TYPE._CUSTOM));
        Assert.Equal(FLOW.BS_PAPER, GameFlowService.GetFlow(PW_Page.BACKSCREEN_TYPE.PAPER));
        Assert.Equal(FLOW.BS_DECO, GameFlowService.GetFlow(PW_Page.BACKSCREEN_TYPE.DECO));
        Assert.Equal(FLOW.BS_BOARD, GameFlowService.GetFlow(PW_Page.BACKSCREEN_TYPE.BOARD));
        Assert.Equal(FLOW.INVALID, GameFlowService.GetFlow(PW_Page.BACKSCREEN_TYPE.DEFAULT));
    }

    /// <summary>
    /// The dialog announces 2 slots, and buying raises them to 3 for a price of 3 (5 - 3 = 2
    /// diamonds left). Between the two direct Unlock calls only the state differs, apart from the
    /// Relock: the WellDone dialog opens only while the campaign list is shown, and its Try button
    /// leads to the main menu.
    /// </summary>
    [Fact]
    public void CreateSlot_GrowsTheSlots_AndCongratulatesOnTheCampaignList()
    {
        Start();
        Flow.AddDiamonds(5);
        Assert.Contains("unlock_tips: 2 AVAILAIBLE SLOTS", Run("GameFlowService.OpenUnlockDialog CREATE_SLOT"));
        Run("GameFlowService.BuyDialog_OK");
        Assert.Equal(3, Flow.GetUnlockedCreateSlot());
        Assert.Equal(2, Flow.GetDiamonds());

        Flow.Unlock(FLOW.CREATE_SLOT);
        Assert.False(Flow.dialog_WellDone.activeSelf);
        Flow.Relock(FLOW.CREATE_SLOT);
        Run("Process.SetState StateListLevelsCampaign");
        Flow.Unlock(FLOW.CREATE_SLOT);
        Assert.True(Flow.dialog_WellDone.activeSelf);
        Assert.Contains("[StateMainMenu]", Run("GameFlowService.OnClick_WellDoneTry"));
    }

    /// <summary>
    /// The stage shown is S01E02 while S01E01 is the unlocked one; buying for 20 unlocks S01E03,
    /// the stage after the one shown, spends all 20 diamonds and returns to the campaign list with
    /// extra set to 1.
    /// </summary>
    [Fact]
    public void NextStage_SkipsTheLevelShown()
    {
        Start();
        Flow.AddDiamonds(20);
        Run("Process.SetState StateDetailLevel @S01E02");
        Assert.Contains("unlock_price: 20", Run("GameFlowService.OpenUnlockDialog NEXT_STAGE"));
        Assert.Contains("[StateListLevelsCampaign]", Run("GameFlowService.BuyDialog_OK"));
        Assert.Equal(1, Process.stateProcess.extra);
        Assert.Equal("S01E03", Flow.GetUnlockedStage());
        Assert.Equal(0, Flow.GetDiamonds());
    }

    /// <summary>
    /// The season dialog shows a price of 1 and a 5-second countdown, hides the free OK button and
    /// records 1 under "dsn". Storing under "ds" a time one second in the past, in the
    /// yyyyMMddHHmmss format, ends the countdown: the OK button appears and unlocks season 2
    /// without paying (the balance stays 5), which also unlocks CREATE.
    /// </summary>
    [Fact]
    public void NextSeason_UnlocksFreeAfterTheCountdown()
    {
        Start();
        Flow.AddDiamonds(5);
        string screen = Run("GameFlowService.OpenUnlockDialog SEASON");
        Assert.Contains("unlock_priceSeason: 1", screen);
        Assert.Contains("unlock_timeSeason: 05s", screen);
        Assert.False(Flow.unlock_buttonOKSeason.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("dsn"));

        PlayerPrefs.SetString("ds", DateTime.Now.AddSeconds(-1).ToString("yyyyMMddHHmmss"));
        Run("GameFlowService.OpenUnlockDialog SEASON");
        Assert.True(Flow.unlock_buttonOKSeason.activeSelf);
        Run("GameFlowService.OnClick_UnlockNextSeason");
        Assert.Equal("S02E01", Flow.GetUnlockedStage());
        Assert.Equal(5, Flow.GetDiamonds());
        Assert.True(Flow.IsUnlocked(FLOW.CREATE));
        Assert.False(Flow.unlock_dialogSeason.activeSelf);
    }

    [Fact]
    public void NextSeason_PaidSkipsTheLongWait_AndRemovesItsAlarm()
    {
        Start();
        // At season 3, episode 8 the wait shows as "1h 59m 60s" and alarm 0 is set. Paying the 4
        // diamonds (10 - 4 = 6) moves on to S04E01, cancels that alarm and unlocks EASY.
        Flow.Load("{\"diamonds\":10,\"season\":3,\"episode\":8,\"unlocks\":{}}");
        Assert.Contains("unlock_timeSeason: 1h 59m 60s", Run("GameFlowService.OpenUnlockDialog SEASON"));
        Assert.True(NativeInterface.instance.alarms.ContainsKey(0));

        Run("GameFlowService.BuyDialog_OK");
        Assert.Equal("S04E01", Flow.GetUnlockedStage());
        Assert.Equal(6, Flow.GetDiamonds());
        Assert.False(NativeInterface.instance.alarms.ContainsKey(0));
        Assert.True(Flow.IsUnlocked(FLOW.EASY));
    }

    /// <summary>
    /// With 2 diamonds at season 3 the price is the 2 the player has, while season 4 asks 20. Once
    /// FULL_VERSION is unlocked the next season is free and the create slots rise to 128.
    /// </summary>
    [Fact]
    public void SeasonPrice_IsWhatIsLeftWhenShortEarly_AndFreeWithFullVersion()
    {
        Start();
        Flow.Load("{\"diamonds\":2,\"season\":3,\"unlocks\":{}}");
        Assert.Equal(2, Flow.GetUnlockNextSeasonPrice());
        Flow.Load("{\"diamonds\":2,\"season\":4,\"unlocks\":{}}");
        Assert.Equal(20, Flow.GetUnlockNextSeasonPrice());
        Flow.Unlock(FLOW.FULL_VERSION);
        Assert.Equal(0, Flow.GetUnlockNextSeasonPrice());
        Assert.Equal(128, Flow.GetUnlockedCreateSlot());
    }

    /// <summary>
    /// The auto-unlock dialog names the season that frees each flow: CREATE at season 2, with the
    /// skip button shown, and HARD at season 5, without it. Onclick_UnlockAuto closes the dialog
    /// and opens the campaign list.
    /// </summary>
    [Fact]
    public void AutoUnlockDialogs_NameTheirSeason_AndRelockRemoves()
    {
        Start();
        string screen = Run("GameFlowService.OpenUnlockDialog CREATE");
        Assert.Contains("unlockAuto_title: UNLOCK AT SEASON 2", screen);
        Assert.True(Flow.unlockAuto_skip.activeSelf);
        Assert.Contains("unlockAuto_title: UNLOCK AT SEASON 5", Run("GameFlowService.OpenUnlockDialog HARD"));
        Assert.False(Flow.unlockAuto_skip.activeSelf);
        Assert.Contains("[StateListLevelsCampaign]", Run("GameFlowService.Onclick_UnlockAuto"));
        Assert.False(Flow.unlockAuto_dialog.activeSelf);

        Flow.Unlock(FLOW.EASY);
        Flow.Relock(FLOW.EASY);
        Assert.False(Flow.IsUnlocked(FLOW.EASY));
    }

    [Fact]
    public void DailyWins_RefillOnANewDay_AndPayUntilSpent()
    {
        // Days counted from DateTime's zero value, the same day number the test stores under
        // "dateWinByDay". Storing yesterday's number with no wins makes Start refill the day to
        // WIN_BY_DAY.
        int today = (DateTime.Now - default(DateTime)).Days;
        PlayerPrefs.SetInt("dateWinByDay", today - 1);
        PlayerPrefs.SetInt("winByDay", 0);
        Start();
        Assert.Equal(GameFlowService.WIN_BY_DAY, Flow.RemainingWinByDay());
        // Six wins leave 5 diamonds and nothing remaining for the day.
        for (int i = 0; i < 6; i++)
            Flow.WinByDay();
        Assert.Equal(5, Flow.GetDiamonds());
        Assert.Equal(0, Flow.RemainingWinByDay());

        // A restart on the same day keeps the spent count, and a stored count of 9, above the
        // daily limit, still reads as 0 remaining, not a negative number.
        Start();
        Assert.Equal(0, Flow.RemainingWinByDay());
        PlayerPrefs.SetInt("winByDay", 9);
        Start();
        Assert.Equal(0, Flow.RemainingWinByDay());
    }

    /// <summary>
    /// The character depends on the season: season 2 gives GARCON, season 15 STICKMAN, and the
    /// current one at season 3 is ANIMAL_BEAR. Only after CHOOSE_CHARACTER is unlocked does the
    /// player's own playerType win over it.
    /// </summary>
    [Fact]
    public void Characters_FollowTheSeason()
    {
        Start();
        Assert.Equal(PLAYER_TYPE.GARCON, Flow.GetPlayerType(2));
        Assert.Equal(PLAYER_TYPE.STICKMAN, Flow.GetPlayerType(15));
        Flow.SetProgress(3, 1);
        Assert.Equal(PLAYER_TYPE.ANIMAL_BEAR, Flow.GetCurrentPlayerType());
        Game.instance.gameData.playerType = PLAYER_TYPE.DINO;
        Flow.Unlock(FLOW.CHOOSE_CHARACTER);
        Assert.Equal(PLAYER_TYPE.DINO, Flow.GetCurrentPlayerType());
    }
}
