using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class IAPInterfaceTests : SceneTest
{
    static IAPInterface Page
    {
        get { return IAPInterface.instance; }
    }

    [Fact]
    public void Store_InitialisesOnceExperimentsAreReady_WithTheirValues()
    {
        // The experiment price of 2 makes the full version be asked for as full_version_2, and the
        // no-advert dialog shows the full-version button instead of the diamonds button. The store
        // declines, so FULL_VERSION stays locked.
        Server("experiments.json", "{ 'popup_dialog_noadvert': 'DIALOG_NOADVERT_FULL_VERSION', 'price': 2 }");
        Start();
        Assert.Equal("READY", Run("IAPInterface.GetInternalStatus").Split('\n')[0]);
        Run("Process.SetState StateVictory @p1 20", "StateVictory.OnClickShowAdvert");
        Assert.True(Get<StateVictory>().buttonFullVersion.activeSelf);
        Assert.False(Get<StateVictory>().buttonDiamonds.activeSelf);
        Assert.Contains("Store asked for full_version_2", Run("StateVictory.OnClickRemoveAdvertFullVersionYES"));
        Assert.False(Flow.IsUnlocked(FLOW.FULL_VERSION));
        Assert.Equal("Full Version", Page.text_TitleFullVersion.text);
        Assert.Equal("10", Page.text_TitleDiamonds_10.text);
        Assert.Equal("200", Page.text_TitleDiamonds_200.text);
    }

    [Fact]
    public void PurchasePage_ShowsWhatCanBeBought()
    {
        Start();
        Run("IAPInterface.ShowPurchasePage");
        Assert.True(Page.gameObject_PurchaseDialog.activeSelf);
        Assert.True(Page.gameObject_Video.activeSelf);
        Assert.True(Page.gameObject_FullVersion.activeSelf);
        Assert.False(Page.gameObject_PromoIcon.activeSelf);

        // Using the rewarded video, owning the full version and storing today's day of year under
        // "dtx" hide the video and full-version entries and show the promo icon; the full-version
        // price then mirrors the promo price text.
        UnityAdsInterface.instance.ShowInterstitial("rewardedVideo");
        Flow.Unlock(FLOW.FULL_VERSION);
        PlayerPrefs.SetInt("dtx", DateTime.Now.DayOfYear);
        Page.text_PromoPrice.text = "0.99";
        Run("IAPInterface.ShowPurchasePage");
        Assert.False(Page.gameObject_Video.activeSelf);
        Assert.False(Page.gameObject_FullVersion.activeSelf);
        Assert.True(Page.gameObject_PromoIcon.activeSelf);
        Assert.Equal("0.99", Page.text_PriceFullVersion.text);
    }

    [Fact]
    public void Buying_IsUnpaid_UnlessTheStoreAnswersPaid()
    {
        Start();
        Assert.Contains("Purchase failed PaymentDeclined", Run("GameFlowService.OnClick_Purchase diamonds_10"));
        Assert.Equal(0, Flow.GetDiamonds());
        Assert.Equal(USER_ROLE.USER_FREE, Game.instance.gameData.user.role);

        UnityPurchasing.AnswerPaid(true);
        // Once the store answers paid, 10 + 100 = 110 diamonds. The full-version unlock is checked
        // only after "wait 0.1", and it also changes the user's role both in server.json and in
        // the device copy under "user".
        Run("GameFlowService.OnClick_Purchase diamonds_10", "GameFlowService.OnClick_Purchase diamonds_100");
        Assert.Equal(110, Flow.GetDiamonds());
        Assert.False(Flow.IsUnlocked(FLOW.FULL_VERSION));
        Run("GameFlowService.OnClick_Purchase full_version", "wait 0.1");
        Assert.True(Flow.IsUnlocked(FLOW.FULL_VERSION));
        Assert.Equal("USER", (string)Store()["users"][MyID]["role"]);
        Assert.Contains("\"role\":1", PlayerPrefs.GetString("user"));
    }

    [Fact]
    public void DebugMode_PreviewsThePurchase()
    {
        Start();
        // In debug mode the purchase only shows a preview of the 40 diamonds; PurchaseOK credits
        // them and hides the preview.
        Game.IsDebugMode = true;
        Run("GameFlowService.OnClick_Purchase diamonds_40");
        Assert.True(Flow.gameobjectDiamondsPreProd.activeSelf);
        Assert.Equal("40", Flow.textDiamondsPreProd.text);
        Flow.PurchaseOK();
        Assert.Equal(40, Flow.GetDiamonds());
        Assert.False(Flow.gameobjectDiamondsPreProd.activeSelf);
    }

    [Fact]
    public void WelcomePromo_SellsTheSpecialVersionOnTheFirstDay()
    {
        // ShowPromoDialog stores today's day of year under "dtx". Buying from the promo fails on
        // the unpaid store and closes the dialog. On that day a paid full_version purchase is
        // logged as special_version and still unlocks FULL_VERSION.
        Start();
        Run("IAPInterface.ShowPromoDialog");
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("dtx"));
        Assert.Equal("Full Version", Page.text_PromoIcon.text);
        Assert.Equal("WELCOME LIMIT", Page.text_PromoDescLimit.text);
        Assert.Contains("Purchase failed", Run("IAPInterface.OnClick_PromoDialogBuy"));
        Assert.False(Page.gameObject_PromoDialog.activeSelf);

        UnityPurchasing.AnswerPaid(true);
        Assert.Contains("Buy / special_version /", Run("GameFlowService.OnClick_Purchase full_version"));
        Assert.True(Flow.IsUnlocked(FLOW.FULL_VERSION));
    }

    [Fact]
    public void RewardedVideo_PaysOnThePurchasePage()
    {
        // Watching the video from the purchase page gives 1 diamond and closes the page.
        Start();
        Run("IAPInterface.ShowPurchasePage", "GameFlowService.OnClick_Purchase video");
        Assert.Equal(1, Flow.GetDiamonds());
        Assert.False(Page.gameObject_PurchaseDialog.activeSelf);
    }

    [Fact]
    public void RewardedVideo_UnlocksTheHelpVideo()
    {
        // The first help request shows the rewarded advert, then the help video of S01E02, and
        // clears the locked icon without giving diamonds; a second request shows no advert. After
        // a restart the video is spent on diamonds first, so the advert is not ready, no help
        // video plays and the icon stays locked.
        Start();
        string output = Run("Process.SetState StateDetailLevel @S01E02", "StateDetailLevel.OnClickHelp");
        Assert.Contains("Advert shown: rewardedVideo", output);
        Assert.Contains("Help video of S01E02", output);
        Assert.False(YoutubeInterface.instance.lockedIcon.activeSelf);
        Assert.Equal(0, Flow.GetDiamonds());
        Assert.DoesNotContain("Advert", Run("StateDetailLevel.OnClickHelp"));

        Start();
        Run("GameFlowService.OnClick_Purchase video");
        output = Run("Process.SetState StateDetailLevel @S01E02", "StateDetailLevel.OnClickHelp");
        Assert.Contains("Advert not ready: rewardedVideo", output);
        Assert.DoesNotContain("Help video", output);
        Assert.True(YoutubeInterface.instance.lockedIcon.activeSelf);
    }

    [Fact]
    public void Restore_IsNotSupportedHere()
    {
        Start();
        Assert.Contains("Not supported on this platform", Run("IAPInterface.OnClickRestore"));
    }

    [Fact]
    public void ParentsDialog_WrongChoiceClosesThePage()
    {
        // ShowParentsPage answers False and shows no dialog, and result 3 closes the purchase
        // page. Result -1 logs a failed purchase and closes the promo, while in StateConfig the
        // same result opens the personal-data object instead.
        Start();
        Run("IAPInterface.ShowPurchasePage");
        Assert.StartsWith("False", Run("IAPInterface.ShowParentsPage"));
        Assert.False(Page.gameObject_ParentsDialog.activeSelf);
        Run("IAPInterface.OnClickResult 3");
        Assert.False(Page.gameObject_PurchaseDialog.activeSelf);

        Run("IAPInterface.ShowPromoDialog");
        Assert.Contains("Purchase failed", Run("IAPInterface.OnClickResult -1"));
        Assert.False(Page.gameObject_PromoDialog.activeSelf);
        Run("Process.SetState StateConfig", "IAPInterface.OnClickResult -1");
        Assert.True(Get<StateConfig>().gameObject_personnalData.activeSelf);
    }
}
