/*
 * Drives the unrated-level rating screen through scripted commands, then checks both its widgets
 * and the documents left in the server store. Each test calls Start and issues command strings
 * through Run, whose returned text is searched for bracketed state names and widget texts. The
 * "wait 0.1" step lets pending store writes finish before StoredLevel or Store reads them back.
 * Screen and Shown re-read live state on every access, so they must be fetched after the screen
 * changes, not kept.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class StateUnratedLevelTests : SceneTest
{
    static StateUnratedLevel Screen
    {
        get { return Get<StateUnratedLevel>(); }
    }

    static PW_Level Shown
    {
        // Maps the displayed title back to a level id: Castle gives w1, Lake gives w2, and any
        // other title falls through to w3, so this only holds for the three seeded worlds.
        get { return GoogleCloudInterface.instance.FindLevel(Screen.text_Title.text == "Castle" ? "w1" : Screen.text_Title.text == "Lake" ? "w2" : "w3"); }
    }

    string Vote(string id)
    {
        // Reads the vote recorded under MyID in the level's stored votes map.
        return (string)StoredLevel(id)["votes"][MyID];
    }

    [Fact]
    public void TestingWorlds_VotesEachAndEndsOnTheCatalog()
    {
        // Registers a thumbnail image on the device for each world, so the screen has a texture to
        // show.
        foreach (string id in new[] { "w1", "w2", "w3" })
            Device(id + ".png", "thumbnail");
        Start();
        Assert.Contains("text_Remaining: 3 levels remaining", Run("Process.SetState StateUnratedLevel", "wait 0.1"));
        Assert.NotNull(Screen.rawImage_levelThumb.texture);
        Assert.True(Screen.gameObject_dialogFirst.activeSelf);
        Assert.True(Screen.gameObject_ButtonNext.activeSelf);

        PW_Level level = Shown;
        Assert.Contains("[StateLoadLevel]", Run("StateUnratedLevel.OnClickPlay"));
        Assert.Equal(level._id, ((PW_Level)Process.stateProcess.extra)._id);
        // Comes back to the rating screen carrying the level just played, with the second argument
        // true; the next assertion shows this opens the difficulty dialog.
        Process.SetState<StateUnratedLevel>(Process.stateProcess.extra, true);
        Assert.True(Screen.gameObject_dialogSelectDifficulty.activeSelf);
        // Each vote lowers the remaining count by one: 3 before this first vote, 2 after it.
        Assert.Contains("text_Remaining: 2 levels remaining", Run("StateUnratedLevel.OnClickSetDifficultyHard", "wait 0.1"));
        Assert.Equal("HARD", Vote(level._id));

        string[] votes = { "Easy", "Normal" };
        foreach (string vote in votes)
        {
            if (Screen.text_Title.text == "Castle")
                Assert.Equal("Ana (" + (DateTime.Now.Year - 2010) + " yo)", Screen.text_Author.text);
            // Re-read on each pass, because every vote moves the screen on to the next level.
            level = Shown;
            Run("StateUnratedLevel.OnClickSetDifficulty" + vote, "wait 0.1");
            Assert.Equal(vote.ToUpper(), Vote(level._id));
        }

        // After three votes no level is left to test, so the empty dialog shows, and confirming it
        // leads to the catalog.
        Assert.True(Screen.gameObject_dialogNoLevelToTest.activeSelf);
        Assert.Contains("[StatePlayCatalog]", Run("StateUnratedLevel.DialogNoLevelOK"));
    }

    [Fact]
    public void Refusing_VotesRejected_OrRejectsWithAModeratorsReason()
    {
        Start();
        Run("Process.SetState StateUnratedLevel", "wait 0.1");
        PW_Level level = Shown;
        // A plain user's refusal is stored only as a REJECTED vote, while the level's own status
        // stays UNTESTED.
        Run("StateUnratedLevel.OnClickRefuse", "wait 0.1");
        Assert.Equal("REJECTED", Vote(level._id));
        Assert.Equal("UNTESTED", (string)StoredLevel(level._id)["level"]["status"]);

        // As a moderator, refusing opens a reason picker instead, whose buttons list the
        // REJECT_REASON names in declaration order.
        Game.instance.gameData.user.role = USER_ROLE.MODERATOR;
        level = Shown;
        Run("StateUnratedLevel.OnClickRefuse");
        Assert.True(Screen.gameObject_dialogSelectRejectReason.activeSelf);
        Assert.Equal(Enum.GetNames(typeof(PW_Level.REJECT_REASON)), Screen.reasonList.Select(b => b.GetComponentInChildren<Text>().text));

        // The button at index 1 must save the level as REJECTED with NOT_DRAWN as its description.
        Screen.reasonList[1].onClick.Invoke();
        // One fixed step later the Next button is hidden while the rejection saves; after the wait
        // it shows again, with one level left.
        Frames(1, UnityEngine.PlayerLoop.FIXED_STEP);
        Assert.False(Screen.gameObject_ButtonNext.activeSelf);
        Assert.Contains("text_Remaining: 1 levels remaining", Run("wait 0.1"));
        Assert.Equal("REJECTED", (string)StoredLevel(level._id)["level"]["status"]);
        Assert.Equal("NOT_DRAWN", (string)StoredLevel(level._id)["level"]["description"]);
        Assert.True(Screen.gameObject_ButtonNext.activeSelf);
    }

    [Fact]
    public void PublishedWorld_ReachesTheUnratedBoard()
    {
        Start();
        Run("Process.SetState StateBuildPublish @l1");
        // Publishing costs 4 diamonds; with none, confirming leaves the player on the publish
        // screen.
        Assert.Contains("unlock_price: 4", Run("GameFlowService.OpenUnlockDialog PUBLISH"));
        Assert.Contains("[StateBuildPublish]", Run("GameFlowService.BuyDialog_OK"));

        Flow.AddDiamonds(4);
        // After adding exactly the price, the purchase completes, returns to the main menu and
        // empties the wallet to 0.
        Assert.Contains("[StateMainMenu]", Run("GameFlowService.OpenUnlockDialog PUBLISH", "GameFlowService.BuyDialog_OK", "wait 0.1"));
        Assert.Equal(0, Flow.GetDiamonds());
        Assert.Equal(MyID, (string)StoredLevel("l1")["level"]["author"]["ID"]);

        // The newly published level joins the three seeded worlds, so four remain to rate.
        Assert.Contains("text_Remaining: 4 levels remaining", Run("Process.SetState StateUnratedLevel", "wait 0.1"));
    }

    [Fact]
    public void WalletSaves_LandInTheServerStore()
    {
        Start();
        Flow.AddDiamonds(10);
        Run("wait 0.1");
        // The wallet is stored as a JSON string under MyID, hence the substring match.
        Assert.Contains("\"diamonds\":10", (string)Store()["wallets"][MyID]);
    }
}
