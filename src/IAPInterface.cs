/*
 * Drives the store screens for the full version, the first-day promo and the diamond packs, and
 * turns store results into game rewards. Awake creates a UnityIAPInterface, Update starts its
 * initialization once ExperimentsService reports READY, and the wrapper then calls back
 * InitializePage with each product's price and PurchaseConfirmed for each completed purchase. The
 * static price picks which full_version or special_version id is used. The firstDay flag, derived
 * from the day stored under the "dtx" PlayerPrefs key, decides whether the promo price and promo
 * product replace the full version. Other classes reach these dialogs through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPInterface : MonoBehaviour {

	bool debug = false;
    /// <summary>
    /// Product ids registered with the store. Full and promo ids may get a _N suffix from price,
    /// while diamond ids are always used as written.
    /// </summary>
    public const string IAP_PROMO_VERSION = "special_version";
	public const string IAP_FULL_VERSION = "full_version";
	public const string IAP_DIAMONDS_10 = "diamonds_10";
    public const string IAP_DIAMONDS_40 = "diamonds_40";
    public const string IAP_DIAMONDS_100 = "diamonds_100";
	public const string IAP_DIAMONDS_200 = "diamonds_200";
    /// <summary>
    /// Default length of the text_result array.
    /// </summary>
    private const int NUMBER_OF_RESULT = 9;

    #region public_member
    [Header("Purchase")]
	public static STATUS status;
	public static IAPInterface instance;
    /// <summary>
    /// Price tier appended to the promo and full product ids; 0 selects the ids without a suffix.
    /// UnityIAPInterface registers only suffixes 1 to 4.
    /// </summary>
    public static int price = 0;

    /// <summary>
    /// Example: price 3 gives "special_version_3" and price 0 gives "special_version";
    /// GetFullProductID builds its id the same way.
    /// </summary>
    public static string GetPromoProductID() {
        if (price == 0) {
            return IAP_PROMO_VERSION;
        }
        else {
            return IAP_PROMO_VERSION + "_" + price;
        }
    }

    public static string GetFullProductID() {
        if (price == 0) {
            return IAP_FULL_VERSION;
        } else {
            return IAP_FULL_VERSION + "_" + price;
        }
    }

    public Text text_TitleFullVersion;
	public Text text_PriceFullVersion;

	public Text text_TitleDiamonds_10;
	public Text text_PriceDiamonds_10;

    public Text text_TitleDiamonds_40;
    public Text text_PriceDiamonds_40;

    public Text text_TitleDiamonds_100;
    public Text text_PriceDiamonds_100;

    public Text text_TitleDiamonds_200;
	public Text text_PriceDiamonds_200;

	public GameObject gameObject_Diamonds_10;
	public GameObject gameObject_Video;
	public GameObject gameObject_FullVersion;
    public GameObject gameObject_Restore;
    public GameObject gameObject_PromoIcon;
    /// <summary>
    /// True during the promo period. CheckFirstDay recomputes it, and ShowPromoDialog sets it
    /// directly the first time it is shown.
    /// </summary>
    bool firstDay = false;

    public GameObject gameObject_PromoDialog;
	public GameObject gameObject_ParentsDialog;
	public GameObject gameObject_PurchaseDialog;
    public GameObject gameObject_PromoRestore;

    public Text[] text_result = new Text[NUMBER_OF_RESULT];
	public Text text_parentsExpr;
    public Text text_parentsTitle;
    #endregion

	UnityIAPInterface iapInterface = null;
    public Text text_PromoDesc;
    public Text text_PromoDescLimit;
    public Text text_PromoIcon;
    public Text text_PromoPrice;
    public Text text_PromoNo;

    /// <summary>
    /// OnClickResult compares the clicked choice against this value.
    /// </summary>
    int goodChoice = -1;

	public enum STATUS {
		WAITING = 0,
		INITIALIZING,
		READY,
		FAILED
	}

	/// <summary>
	/// Forwards the wrapper's last error, which ProcessPurchase clears at the start of each
	/// purchase.
	/// </summary>
	public string error {
		get {
			return iapInterface.error;
		}
	}


	#region MonoBehaviour
	/// <summary>
	/// A duplicate is logged but still replaces instance, so the component that woke last becomes
	/// the singleton. The promo dialog is hidden here, before any Start runs.
	/// </summary>
	void Awake () {
		if (instance != null)
			Debug.LogError ("duplicate singleton");
		instance = this;
		
		iapInterface = new UnityIAPInterface ();
		gameObject_PromoDialog.SetActive (false);
	}

	void Start () {

		gameObject_Restore.SetActive (false);
        gameObject_PromoRestore.SetActive(false);
		text_parentsTitle.text = Local.Get ("Ask Your Parents");
        // Evaluates firstDay from any stored "dtx" day so that later Purchase calls can use it.
        CheckFirstDay();
    }

	/// <summary>
	/// Polling every frame lets store setup wait for ExperimentsService. Switching status to
	/// INITIALIZING keeps Initialize from being called a second time.
	/// </summary>
	void Update () {
		if (status == STATUS.WAITING 
		    && ExperimentsService.status == ExperimentsService.STATUS.READY) {

			status = STATUS.INITIALIZING;
			iapInterface.Initialize ();
		}
	}
	#endregion


	/// <summary>
	/// Callback from UnityIAPInterface.OnInitialized for every registered product. Full and promo
	/// ids are compared against the ids for the current price, so a product with another suffix,
	/// such as full_version_4 while price is 2, matches no branch and changes no label.
	/// </summary>
	public void InitializePage(string productID, string title, string price) {
		if (productID == GetFullProductID()) {
			text_PriceFullVersion.text = price;
			text_TitleFullVersion.text = "Full Version";
		} else if (productID == GetPromoProductID()) {
            text_PromoPrice.text = price;
        } else {
            switch (productID) {
                case IAPInterface.IAP_DIAMONDS_10:
                    text_PriceDiamonds_10.text = price;
                    text_TitleDiamonds_10.text = "10";
                    break;

                case IAPInterface.IAP_DIAMONDS_40:
                    text_PriceDiamonds_40.text = price;
                    text_TitleDiamonds_40.text = "40";
                    break;

                case IAPInterface.IAP_DIAMONDS_100:
                    text_PriceDiamonds_100.text = price;
                    text_TitleDiamonds_100.text = "100";
                    break;

                case IAPInterface.IAP_DIAMONDS_200:
                    text_PriceDiamonds_200.text = price;
                    text_TitleDiamonds_200.text = "200";
                    break;
            }
        }
    }

    /// <summary>
    /// Shows and animates the purchase dialog, refreshes its buttons and prices, then hides the
    /// parents dialog through ShowParentsPage.
    /// </summary>
    public void ShowPurchasePage() {

        gameObject_PurchaseDialog.SetActive (true);
		Game.Punch (gameObject_PurchaseDialog);

		RefreshPurchasePage ();
		ShowParentsPage ();
	}

    /// <summary>
    /// Example: with 120 stored, today 120 or 121 gives true and today 122 gives false. With no
    /// stored day firstDay is false; only ShowPromoDialog writes the key.
    /// </summary>
    public void CheckFirstDay() {
        if (PlayerPrefs.HasKey("dtx")) {
            int prev = PlayerPrefs.GetInt("dtx");
            System.DateTime time = System.DateTime.Now;
            if (time.DayOfYear == prev || System.DateTime.Now.DayOfYear == prev + 1) {
                firstDay = true;
            }
            else {
                firstDay = false;
            }
        } else {
            firstDay = false;
        }
    }

    /// <summary>
    /// During the promo period a full version id is swapped for the matching promo id, so
    /// full_version_2 becomes special_version_2 and the promo product is bought instead.
    /// </summary>
    public void Purchase(string productID) {

        if (firstDay && productID.StartsWith(IAP_FULL_VERSION)) {
            // quick fix : replace any full_version_* by a special_version_*
            productID = productID.Replace("full", "special");
        }
        iapInterface.Purchase (productID);
	}
		
	public void HideParentsExpression() {
		gameObject_ParentsDialog.SetActive (false);
	}

	/// <summary>
	/// The parents dialog is hidden whatever the answer. A correct answer continues the promo
	/// purchase if the promo dialog is showing, and opens the config page's personal data when no
	/// purchase dialog is open. A wrong answer also closes the purchase dialog.
	/// </summary>
	public void OnClickResult(int choice) {

		gameObject_ParentsDialog.SetActive (false);

		if (goodChoice == choice) {

			if (gameObject_PromoDialog.activeInHierarchy) {
				gameObject_PromoDialog.SetActive (false);
				GameFlowService.instance.OnClick_Purchase(IAP_PROMO_VERSION);
			}
			
			if (gameObject_PurchaseDialog.activeInHierarchy == false) {
				StateConfig configState = Process.GetProcess<StateConfig>();
				if (configState != null)
					configState.ShowPersonnalData();
			}

		} else {

			gameObject_PurchaseDialog.SetActive (false);
		}
	}

	/// <summary>
	/// Called by UnityIAPInterface.ProcessPurchase for each granted purchase. Any full_version or
	/// special_version id, with or without a suffix, unlocks the full version with -1, while a
	/// diamond id must match exactly to add its amount. A free user is then promoted to USER and
	/// saved once, because the role check fails on every later purchase.
	/// </summary>
	public void PurchaseConfirmed(string productID) {

        if (productID.StartsWith(IAP_FULL_VERSION) || productID.StartsWith(IAP_PROMO_VERSION)) {

            gameObject_PromoDialog.SetActive (false);
            GameFlowService.instance.Unlock (FLOW.FULL_VERSION, -1);

        }

		StateVictory page;
		switch (productID) {
		case IAP_DIAMONDS_10:
			GameFlowService.instance.AddDiamonds (10);
			break;

        case IAP_DIAMONDS_40:
            GameFlowService.instance.AddDiamonds(40);
            break;

        case IAP_DIAMONDS_100:
            GameFlowService.instance.AddDiamonds(100);
            break;

        case IAP_DIAMONDS_200:
            GameFlowService.instance.AddDiamonds(200);
            break;
		}

        //> 3.0.35 : flag user as paying
        if (Game.instance.gameData.user.role == USER_ROLE.USER_FREE) {
            
            Game.instance.gameData.user.role = USER_ROLE.USER;
            UnityInterface.instance.saveUserRequest = true;
            // The save runs as a coroutine on Game.instance, not on this component.
            Game.instance.StartCoroutine(GoogleCloudInterface.instance.SaveUser());
        }

        gameObject_PurchaseDialog.SetActive (false);

		// Refreshes the victory page, if one is running, so that it shows the new unlock or
		// diamonds.
		page = Process.GetProcess<StateVictory> ();
		if (page != null)
			page.Refresh ();
	}


	public string GetInternalStatus() {
		return iapInterface.status.ToString ();
	}

    /// <summary>
    /// Reward for a watched video. When the purchase dialog is open it adds one diamond and closes
    /// the dialog. On a level detail page it hides the locked icon and opens help.
    /// </summary>
    public void CheckVideoToWin() {

        if (gameObject_PurchaseDialog.activeInHierarchy) {
            GameFlowService.instance.AddDiamonds(1);
            gameObject_PurchaseDialog.SetActive(false);
        }

        StateDetailLevel page2 = Process.GetProcess<StateDetailLevel>();
        if (page2 != null) {
            if (YoutubeInterface.instance.lockedIcon.activeInHierarchy) {
                YoutubeInterface.instance.lockedIcon.SetActive(false);
            }

            if (page2 != null) {
                page2.OnClickHelp();
            }
        }
    }

    /// <summary>
    /// Always hides the parents dialog and returns false, so OnClick_PromoDialogBuy always goes
    /// straight to the purchase.
    /// </summary>
    public bool ShowParentsPage () {

		gameObject_ParentsDialog.SetActive (false);
		return false;
	}

	/// <summary>
	/// Recomputes firstDay so the promo icon matches today. During the promo period the full
	/// version price label shows the promo price.
	/// </summary>
	public void RefreshPurchasePage() {

        CheckFirstDay();
        if (firstDay) {
            text_PriceFullVersion.text = text_PromoPrice.text;
            gameObject_PromoIcon.SetActive(true);
        } else {
            gameObject_PromoIcon.SetActive(false);
        }

		// The video button is shown only when the rewarded video ad is ready.
		if (UnityAdsInterface.instance.IsInterstitialReady ("rewardedVideo")) {
			gameObject_Video.SetActive(true);

		} else {
			gameObject_Video.SetActive(false);
        }

        // The full version button is hidden once the full version is unlocked.
        if (GameFlowService.instance.IsUnlocked(FLOW.FULL_VERSION)) {
            gameObject_FullVersion.SetActive(false);
        } else {
            gameObject_FullVersion.SetActive(true);
        }
    }

	public void OnClickRestore() {

		// Acts only once the store is initialized and only on Apple platforms; see
		// UnityIAPInterface.RestorePurchases.
		iapInterface.RestorePurchases ();
    }

    public void OnClick_PromoDialogBuy() {
        if (!ShowParentsPage ()) {
            GameFlowService.instance.OnClick_Purchase(IAP_PROMO_VERSION);
            gameObject_PromoDialog.SetActive(false);
        }
    }

    /// <summary>
    /// The first display stores today's day of year under "dtx" and starts the promo period. Later
    /// displays only re-evaluate firstDay, so the period stays tied to the first showing.
    /// </summary>
    public void ShowPromoDialog() {

        if(PlayerPrefs.HasKey("dtx")) {
            CheckFirstDay();
        } else {
            PlayerPrefs.SetInt("dtx", System.DateTime.Now.DayOfYear);
            firstDay = true;
        }

        GoogleAnalytics.LogEvent ("Show","PROMO PAGE", string.Empty);
        gameObject_PromoDialog.SetActive(true);

        text_PromoIcon.text = Local.Get("Full Version");
        text_PromoDesc.text = Local.Get("WELCOME PROMO 1") + "\n" + Local.Get("WELCOME PROMO 2") + "\n\n" + Local.Get("WELCOME PROMO 3");
        text_PromoDescLimit.text = Local.Get("WELCOME LIMIT");
        text_PromoNo.text = Local.Get("NO");

        // The full version label shows the promo price only during the promo period.
        if (firstDay) {
            text_PriceFullVersion.text = text_PromoPrice.text;
        }
    }
}
