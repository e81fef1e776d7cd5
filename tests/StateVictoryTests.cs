/*
 * Exercises the victory screen for campaign, local, published, unrated and untested levels.
 * Commands such as "Process.SetState StateVictory @S01E02 12.5" launch it: the token after @ picks
 * the level and the number is the finish time in seconds. Assertions cover the texts Run returns,
 * the best score and star count kept in campaign data, and the diamond reward, which only lands
 * after enough frames pass. They also check which state each button leads to, through the
 * bracketed state name and Process.stateProcess.extra. Victory re-reads the live component, and
 * Stage reloads the campaign list, so values the screen saved are read back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StateVictoryTests : SceneTest
{
    static StateVictory Victory
    {
        get { return Get<StateVictory>(); }
    }

    static PW_Level Stage(string stage)
    {
        // Looks up a campaign level by its stage code in a freshly loaded campaign list.
        return Data.instance.LoadListLevels(LIST_LEVEL_TYPE.CAMPAIGN).FindLevelByStage(stage, null);
    }

    [Fact]
    public void CampaignWin_ScoresProgressesAndPaysOnce()
    {
        Start();
        // First win on S01E02: 12.5 becomes both the score and the best, two stars are recorded,
        // and S01E03 unlocks.
        string screen = Run("Process.SetState StateVictory @S01E02 12.5");
        Assert.Contains("text_yourScore: 12.50s", screen);
        Assert.Contains("text_yourBestScore: 12.50s", screen);
        Assert.Equal(12.5f, Stage("S01E02").myBestScore);
        Assert.Equal(2, Game.instance.gameData.user.campaign.scores["S01E02"]);
        Assert.Equal("S01E03", Flow.GetUnlockedStage());
        Assert.True(Victory.buttonNextWorld.activeSelf);
        Assert.True(Victory.gameObject_backButton.activeSelf);
        // Right after the win the counter still reads 0; only after 200 frames has the single
        // diamond arrived.
        Assert.Equal("0", Flow.textDiamonds.text);
        Frames(200);
        Assert.Equal(1, Flow.GetDiamonds());
        Assert.Equal("1", Flow.textDiamonds.text);

        // A slower replay at 20 seconds neither pays again nor replaces the 12.5 best or its two
        // stars.
        Run("Process.SetState StateVictory @S01E02 20");
        Frames(200);
        Assert.Equal(1, Flow.GetDiamonds());
        Assert.Equal(12.5f, Stage("S01E02").myBestScore);
        Assert.Equal(2, Game.instance.gameData.user.campaign.scores["S01E02"]);

        // On S01E02 the next-world button was shown, but on S02E01 it is hidden.
        Run("Process.SetState StateVictory @S02E01 8");
        Assert.False(Victory.buttonNextWorld.activeSelf);
    }

    /// <summary>
    /// Times sit on either side of the star limits for S01E01. Stars are drawn by width, so the
    /// summed widths of the star images equal the count times STAR_SIZE.
    /// </summary>
    [Theory]
    [InlineData(9.9f, 3)]
    [InlineData(13.4f, 2)]
    [InlineData(17.9f, 1)]
    [InlineData(18f, 0)]
    public void CampaignStars_FollowTheLevelsBestScore(float time, int stars)
    {
        Start();
        // Invariant culture keeps the decimal separator a dot whatever the machine's locale, so
        // the command parses the same everywhere.
        Run("Process.SetState StateVictory @S01E01 " + time.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(Victory.gameObject_ratingStars.activeSelf);
        Assert.Equal(stars * StateVictory.STAR_SIZE, Victory.imageRate.Sum(i => i.rectTransform.sizeDelta.x));
    }

    [Fact]
    public void PublishedWin_ShowsTheHeart_AndPaysTheDailyAllowance()
    {
        // Stores today's day count since DateTime's default together with a win count of 1. With
        // these values the screen shows (0/5), and this win still pays one diamond.
        PlayerPrefs.SetInt("dateWinByDay", (System.DateTime.Now - default(System.DateTime)).Days);
        PlayerPrefs.SetInt("winByDay", 1);
        Start();
        string screen = Run("Process.SetState StateVictory @p1 20");
        Assert.True(Victory.gameObject_heart.activeSelf);
        Assert.Contains("likes: 1", screen);
        Assert.Contains("text_remainWinByDay: (0/5)", screen);
        Frames(200);
        Assert.Equal(1, Flow.GetDiamonds());

        // Liking adds MyID to the stored likes, raises the count to 2 and turns the heart red; a
        // second click removes the id again.
        Run("StateVictory.OnClickLike");
        Assert.Contains("likes: 2", Run("wait 0.1"));
        Assert.Contains(MyID, StoredLevel("p1")["likes"].Select(l => (string)l));
        Assert.Equal(Game.instance.PW_Red, Victory.gameObject_heart.GetComponentInChildren<UnityEngine.UI.Text>().color);
        Run("StateVictory.OnClickLike", "wait 0.1");
        Assert.DoesNotContain(MyID, StoredLevel("p1")["likes"].Select(l => (string)l));

        // Once the daily allowance is spent, the next published win shows no counter, hides the
        // diamond source and leaves the total at 1.
        Assert.DoesNotContain("text_remainWinByDay", Run("Process.SetState StateVictory @p2 20"));
        Assert.False(Victory.rectTransform_sourceDiamond.activeSelf);
        Frames(200);
        Assert.Equal(1, Flow.GetDiamonds());
    }

    [Fact]
    public void Close_GoesBackToTheListTheLevelCameFrom()
    {
        Start();
        // Close returns to the list the level came from; for S01E02 that list receives 1 as its
        // extra.
        Assert.Contains("[StateListLevelsCampaign]", Run("Process.SetState StateVictory @S01E02 12.5", "StateVictory.OnClickClose"));
        Assert.Equal(1, Process.stateProcess.extra);
        Assert.Contains("[StateListLevelsLocal]", Run("Process.SetState StateVictory @l1 5", "StateVictory.OnClickClose"));
        Assert.Contains("[StateListLevelsCloud]", Run("Process.SetState StateVictory @p1 5", "StateVictory.OnClickClose"));
        Assert.Equal(LIST_LEVEL_TYPE.PUBLISHED, Process.stateProcess.extra);
        Run("Process.SetState StateVictory @w1 5", "StateVictory.OnClickClose");
        Assert.Equal(LIST_LEVEL_TYPE.UNRATED, Process.stateProcess.extra);
        Run("Process.SetState StateVictory @r1 5", "StateVictory.OnClickClose");
        Assert.Equal(LIST_LEVEL_TYPE.UNTESTED, Process.stateProcess.extra);

        // Cancel acts like Close. A 0.1-second finish lands straight on the campaign list, and a
        // launch with no level lands on the main menu.
        Assert.Contains("[StateListLevelsCampaign]", Run("Process.SetState StateVictory @S01E02 12.5", "key Cancel"));
        Assert.Contains("[StateListLevelsCampaign]", Run("Process.SetState StateVictory @S01E02 0.1"));
        Assert.Contains("[StateMainMenu]", Run("Process.SetState StateVictory"));
    }

    [Fact]
    public void RedoNextAndRandom_LoadTheRightLevel()
    {
        Start();
        // Redo reloads the same level, S01E02.
        Assert.Contains("[StateLoadLevel]", Run("Process.SetState StateVictory @S01E02 12.5", "StateVictory.OnClickRedo"));
        Assert.Equal("S01E02", ((PW_Level)Process.stateProcess.extra).campaign);

        // Submit from S01E01 loads the following stage, S01E02.
        Run("Process.SetState StateVictory @S01E01 12.5", "key Submit");
        Assert.Equal("S01E02", ((PW_Level)Process.stateProcess.extra).campaign);
        // Next opens the campaign list with extra 1 from S01E02 and with extra 2 from S01E03.
        Assert.Contains("[StateListLevelsCampaign]", Run("Process.SetState StateVictory @S01E02 12.5", "StateVictory.OnClickNext"));
        Assert.Equal(1, Process.stateProcess.extra);
        Assert.Contains("[StateListLevelsCampaign]", Run("Process.SetState StateVictory @S01E03 12.5", "StateVictory.OnClickNext"));
        Assert.Equal(2, Process.stateProcess.extra);

        // Random loads an arbitrary published level, so only its status is checked.
        Assert.Contains("[StateLoadLevel]", Run("Process.SetState StateVictory @p1 5", "StateVictory.OnClickRandom", "wait 0.1"));
        Assert.Equal(PW_Level.STATUS.PUBLISHED, ((PW_Level)Process.stateProcess.extra).status);
    }

    [Fact]
    public void Advert_HidesNavigation_UntilHandled()
    {
        // The experiment setting selects the diamonds variant of the no-advert dialog: the
        // diamonds button shows and the full-version button does not.
        Server("experiments.json", "{ 'popup_dialog_noadvert': 'DIALOG_NOADVERT_DIAMONDS' }");
        Start();
        // On this win an advert prompt replaces the back and redo buttons until it is handled.
        Run("Process.SetState StateVictory @p1 20");
        Assert.True(Victory.gameObject_showAdvert.activeSelf);
        Assert.False(Victory.gameObject_backButton.activeSelf);
        Assert.False(Victory.buttonRedo.activeSelf);

        Assert.Contains("text_RemoveAdvert", Run("StateVictory.OnClickShowAdvert"));
        Assert.True(Victory.gameObject_dialogNoAdvert.activeSelf);
        Assert.True(Victory.buttonDiamonds.activeSelf);
        Assert.False(Victory.buttonFullVersion.activeSelf);
        // Without enough diamonds, accepting opens the purchase dialog instead of unlocking
        // NO_ADVERT.
        Run("StateVictory.OnClickRemoveAdvertDiamondsYES");
        Assert.False(Flow.IsUnlocked(FLOW.NO_ADVERT));
        Assert.True(IAPInterface.instance.gameObject_PurchaseDialog.activeSelf);

        // Declining plays the video advert and restores navigation; Submit afterwards loads no
        // level.
        Assert.Contains("Advert shown: video", Run("StateVictory.OnClickRemoveAdvertNO"));
        Assert.True(Victory.gameObject_backButton.activeSelf);
        Assert.False(Victory.gameObject_showAdvert.activeSelf);
        Assert.DoesNotContain("[StateLoadLevel]", Run("key Submit"));

        // After 150 are added, accepting unlocks NO_ADVERT, and the total ends where it stood
        // before the top-up.
        int diamonds = Flow.GetDiamonds();
        Flow.AddDiamonds(150);
        Run("StateVictory.OnClickRemoveAdvertDiamondsYES");
        Assert.True(Flow.IsUnlocked(FLOW.NO_ADVERT));
        Assert.Equal(diamonds, Flow.GetDiamonds());
        Assert.Contains("Share: Volcano", Run("StateVictory.OnClickShare"));
    }
}
