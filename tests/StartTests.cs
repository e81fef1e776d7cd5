/*
 * Startup tests: the first scene opens the main menu, the command host refuses commands that would
 * grant purchases, diamonds or a forged save, and the "touch" command feeds InputInterface's
 * position, delta, two-finger distance and wheel values.
 */
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void Start_OpensMainMenu_AndAnswersStaticQueries()
    {
        Start();
        // The command's answer comes first in the output, and the same output also names the
        // current state, [StateMainMenu].
        Assert.StartsWith("S01E01", Run("GameFlowService.GetUnlockedStage"));
        Assert.Contains("[StateMainMenu]", Run("GameFlowService.GetUnlockedStage"));
        Assert.Contains("No such command", Run("UnityEngine.Purchasing.UnityPurchasing.AnswerPaid true"));
        string refused = Run("IAPInterface.PurchaseConfirmed full_version", "GameFlowService.AddDiamonds 999",
            "GameFlowService.Unlock FULL_VERSION", "GameFlowService.Load {\"diamonds\":999,\"unlocks\":{}}");
        // Splitting on "Refused" gives one piece more than its count: 5 pieces mean that each of
        // the 4 commands was refused once, and the balance and unlocks show that none of them took
        // effect.
        Assert.Equal(4, refused.Split("Refused").Length - 1);
        Assert.False(GameFlowService.instance.IsUnlocked(FLOW.FULL_VERSION));
        Assert.Equal(0, GameFlowService.instance.GetDiamonds());
    }

    [Fact]
    public void Touch_FeedsInputInterface()
    {
        Start();
        // One touch at (10, 20), then at (15, 25), gives a delta of (5, 5), and Clic stays true
        // while the finger is down.
        Run("touch Moved 10 20");
        Assert.StartsWith("10, 20, 0", Run("InputInterface.position"));
        Run("touch Moved 15 25");
        Assert.StartsWith("5, 5, 0", Run("InputInterface.deltaPosition"));
        Assert.StartsWith("True", Run("InputInterface.Clic"));

        // Two touches at (0, 0) and (30, 40) are 50 apart, with their mean at (15, 20). The wheel
        // reads 0 on the first two-finger frame and 10 once the spread grows to (60, 80), a
        // distance of 100.
        Run("touch Moved 0 0 30 40");
        Assert.StartsWith("50", Run("InputInterface.DistanceTwoPoints"));
        Assert.StartsWith("15, 20, 0", Run("InputInterface.positionMean"));
        Assert.StartsWith("0", Run("InputInterface.molette"));
        Run("touch Moved 0 0 60 80");
        Assert.StartsWith("10", Run("InputInterface.molette"));

        // With no touches left, Clic is false, the distance reads -1 and the delta is zero.
        Run("touch");
        Assert.StartsWith("False", Run("InputInterface.Clic"));
        Assert.StartsWith("-1", Run("InputInterface.DistanceTwoPoints"));
        Assert.StartsWith("0, 0, 0", Run("InputInterface.deltaPosition"));
    }
}
