/*
 * Runs the in-game shop. A purchase starts in the WaitForConfirmation coroutine, which builds a
 * localized prompt for the product's kind, checks funds and waits on the dialog box. For in-app
 * purchases it also waits on the store callbacks. CompletePurchase then updates the product value,
 * deducts coins for in-game items, logs the purchase, plays a sound, saves and refreshes the shop
 * GUI. When coins fall short, CanAffordPurchase starts the video-for-coins flow instead: it asks
 * for storage permission, shows a rewarded ad and adds a fixed coin reward when the ad finishes.
 * The flags waitingOnNetworkPurchase, networkPurchaseSuccess, disableUI and m_context are shared
 * between coroutines and the event callbacks that set or clear them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopManager  : Singleton<ShopManager>
{
	public GameObject productModulePrefab;
	/// <summary>
	/// Lets serialized data stored under the name productsNew load into this field.
	/// </summary>
	[UnityEngine.Serialization.FormerlySerializedAs("productsNew")]
	public ShopProduct[] products;

	/// <summary>
	/// Each [Localize] string below is a key passed to Localization.Get, and several of them are
	/// format strings filled by string.Format in the purchase dialogs.
	/// </summary>
	[Localize] public string upgrade_button;
	[Localize] public string upgrade_complete;
	[Localize] public string purchase_button;
	[Localize] public string purchased;
	[Localize] public string consumable_count;
	[Localize] public string purchase_consumable;
	[Localize] public string purchase_single;
	[Localize] public string purchase_iap;
	[Localize] public string purchase_upgrade;
	[Localize] public string purchase_confirm_title;
	[Localize] public string purchase_confirm_button;
	[Localize] public string purchase_decline_button;
	[Localize] public string purchase_no_funds_title;
	[Localize] public string purchase_no_funds_msg;
	[Localize] public string purchase_success_title;
	[Localize] public string purchase_consumable_success_msg;
	[Localize] public string purchase_single_success_msg;
	[Localize] public string upgrade_success;
	[Localize] public string upgrade_success_msg;
	[Localize] public string upgrade_max_msg;
	[Localize] public string purchase_success_button;

	public string purchaseSound;

    /// <summary>
    /// Set by WaitForConfirmation before an in-app purchase and cleared by NetworkPurchaseSuccess
    /// or NetworkPurchaseFailed; the coroutine polls it every frame until it is cleared.
    /// </summary>
    private bool waitingOnNetworkPurchase;
    private bool networkPurchaseSuccess;

	/// <summary>
	/// Shows a confirmation for productToBuy and completes the purchase on Yes. If
	/// CanAffordPurchase returns false, no confirmation appears and the coroutine ends, because
	/// that check has already started the low-funds video prompt.
	/// </summary>
	public IEnumerator WaitForConfirmation(ShopProduct productToBuy)
	{
		// load the correct string for this purchase type
		string msg = string.Empty;
		// In-app purchases are checked first, so an IAP of any type shows the store price string
		// rather than a coin price.
		if(productToBuy.storeType == ShopProduct.StoreType.InAppPurchase)
		{
			msg = string.Format(Localization.Get(purchase_iap, true), Localization.Get(productToBuy.nameArticle, true), productToBuy.IapPriceString);
		}
		else if(productToBuy.type == ShopProduct.Type.Consumable)
		{
			// Example: quantityToAdd 3 picks the plural noun and 1 picks the singular; the price
			// is formatted with group separators for the current culture.
			msg = string.Format(Localization.Get(purchase_consumable, true), productToBuy.quantityToAdd, productToBuy.quantityToAdd > 1 ? Localization.Get(productToBuy.plural, true) : Localization.Get(productToBuy.singular, true), productToBuy.price.ToString("n0", LocalisationManager.currentCulture));
		}
		else if(productToBuy.type == ShopProduct.Type.NonConsumable)
		{
			msg = string.Format(Localization.Get(purchase_single, true), Localization.Get(productToBuy.nameArticle, true),  productToBuy.price.ToString("n0", LocalisationManager.currentCulture));
		}
        else if (productToBuy.type == ShopProduct.Type.LevelUp)
        {
            // Shows the level the upgrade leads to, so value 2 is offered as level 3. A type that
            // matches no branch leaves msg empty.
            msg = string.Format(Localization.Get(purchase_upgrade, true), Localization.Get(productToBuy.nameArticle, true), productToBuy.value + 1, productToBuy.price.ToString("n0", LocalisationManager.currentCulture));
        }
        
		//if user can afford it show the purchase prompt
		if(CanAffordPurchase(productToBuy))
		{
			DialogBox.Instance.ShowDialog(DialogBox.Type.Confirm,
				Localization.Get(purchase_confirm_title, true),
				msg,
				Localization.Get(purchase_confirm_button, true),
				Localization.Get(purchase_decline_button, true));

			// Yields one frame at a time until the dialog box reports a click; dialogResponse then
			// holds the user's choice.
			while(!DialogBox.Instance.dialogClicked)
			{
				yield return 0;
			}

			if(DialogBox.Instance.dialogResponse)
			{
				if(productToBuy.storeType == ShopProduct.StoreType.InAppPurchase)
				{

                    waitingOnNetworkPurchase = true;
                    networkPurchaseSuccess = false;

                    // The handlers are attached before PurchaseProduct so that a callback raised
                    // during that call is not missed.
                    InAppPurchaseManager.Instance.OnPurchaseFailed += NetworkPurchaseFailed;
                    InAppPurchaseManager.Instance.OnPurchaseSuccess += NetworkPurchaseSuccess;
                    InAppPurchaseManager.Instance.PurchaseProduct(productToBuy.id);

                    while (waitingOnNetworkPurchase)
                        yield return 0;

                    // Detached once the wait ends so that later store events cannot change these
                    // flags.
                    InAppPurchaseManager.Instance.OnPurchaseFailed -= NetworkPurchaseFailed;
                    InAppPurchaseManager.Instance.OnPurchaseSuccess -= NetworkPurchaseSuccess;

                    // A failed store purchase only hides the dialog and grants nothing.
                    if (networkPurchaseSuccess)
                        CompletePurchase(productToBuy);
                    else
                        DialogBox.Instance.Hide();
				}
				else
				{
					CompletePurchase(productToBuy);
				}
			}
			else
			{
				DialogBox.Instance.Hide();
			}
		}
	}

    /// <summary>
    /// Store success callback; it ends the wait in WaitForConfirmation and marks the purchase for
    /// completion.
    /// </summary>
    public void NetworkPurchaseSuccess()
    {
        UnityEngine.Debug.Log("[ShopManager] Network Purchase Success");
        waitingOnNetworkPurchase = false;
        networkPurchaseSuccess = true;
    }

    public void NetworkPurchaseFailed()
    {
        UnityEngine.Debug.Log("[ShopManager] Network Purchase Failed");
        waitingOnNetworkPurchase = false;
        networkPurchaseSuccess = false;
    }

	/// <summary>
	/// Applies a confirmed purchase; for a null product or one whose hasVariable is false it
	/// returns before changing anything.
	/// </summary>
	public void CompletePurchase(ShopProduct productToBuy)
	{
        if (productToBuy == null || !productToBuy.hasVariable)
            return;

		//add the purchase to the user's total purchases
		//seem to need to do it like this because of the way the shop handles the addition
		if(productToBuy.storeType == ShopProduct.StoreType.InAppPurchase)
		{
			//hard-coded to one currently, but could be easily changed to something variable
			//this probably doesn't need to be so roundabout, but other stuff uses this approach
			productToBuy.value = 1;

			DialogBox.Instance.ShowDialog(DialogBox.Type.Dismiss,
				Localization.Get(purchase_success_title, true),
				string.Format(Localization.Get(purchase_single_success_msg, true), Localization.Get(productToBuy.nameArticle, true)),
				Localization.Get(purchase_success_button, true), "Cancel");
		}
		else if(productToBuy.type == ShopProduct.Type.Consumable)
		{
			// Example: a value of 2 plus a quantityToAdd of 3 gives 5, and the success message
			// shows the new total 5 with the plural noun.
			productToBuy.value += productToBuy.quantityToAdd;

			DialogBox.Instance.ShowDialog(DialogBox.Type.Dismiss,
				Localization.Get(purchase_success_title, true),
				string.Format(Localization.Get(purchase_consumable_success_msg, true), productToBuy.value.ToString("n0", LocalisationManager.currentCulture), productToBuy.value > 1 ? Localization.Get(productToBuy.plural, true) : Localization.Get(productToBuy.singular, true)),
				Localization.Get(purchase_success_button, true), "Cancel");
		}
		else if(productToBuy.type == ShopProduct.Type.NonConsumable)
		{
			productToBuy.value = 1;

			DialogBox.Instance.ShowDialog(DialogBox.Type.Dismiss,
				Localization.Get(purchase_success_title, true),
				string.Format(Localization.Get(purchase_single_success_msg, true), Localization.Get(productToBuy.nameArticle, true)),
				Localization.Get(purchase_success_button, true), "Cancel");
		}
        else if(productToBuy.type == ShopProduct.Type.LevelUp)
        {
            // increment the upgrade value
            productToBuy.value++;

            // With max 5, reaching value 5 appends upgrade_max_msg after a space, while value 3
            // shows the plain message.
            DialogBox.Instance.ShowDialog(DialogBox.Type.Dismiss,
                Localization.Get(upgrade_success, true),
                string.Format(Localization.Get(upgrade_success_msg, true), Localization.Get(productToBuy.nameArticle, true), productToBuy.value.ToString("n0", LocalisationManager.currentCulture), productToBuy.max) + (productToBuy.value >= productToBuy.max ? " " + Localization.Get(upgrade_max_msg, true) : string.Empty),
                Localization.Get(purchase_success_button, true), "Cancel");
        }

        //only deduct funds if purchase is within game
        if(productToBuy.storeType == ShopProduct.StoreType.InGame)
		    StatsManager.Instance.statsProfile.coins -= productToBuy.price;
        
		// for IAPs tell the Flurry Manager
		if(productToBuy.storeType == ShopProduct.StoreType.InAppPurchase)
		{
			// IAPs are logged by store id, and other purchases by name and coin price.
			NoodleFlurryManager.Instance.LogInAppPurchase(productToBuy.id);
		}
		else
		{
			NoodleFlurryManager.Instance.LogShopPurchase(productToBuy.name, productToBuy.price);
		}

		AudioManager.Instance.PlaySound(purchaseSound, 1f);

		//if autoSave, save profile
		if(SaveManager.Instance.autoSaveLoad)
			SaveManager.Instance.SaveProfile();

		// Refreshes the shop modules so the new product values and coin total are shown.
		GuiShop.Instance.UpdateProductModules();
	}

	/// <summary>
	/// Returns true for IAPs and whenever the price is at most the coin total (a price of 300 with
	/// 300 coins passes). Otherwise it returns false and, as a side effect, starts
	/// WatchVideoForCoinsPrompt for this product.
	/// </summary>
	public bool CanAffordPurchase(ShopProduct productToBuy)
	{
		// iaps have no goal dependencies, return true automatically
		if(productToBuy.storeType == ShopProduct.StoreType.InAppPurchase)
		{
			return true;
		}

		// regular product type that does not have enough money, prompt for video ad
		if(productToBuy.price <= StatsManager.Instance.statsProfile.coins)
		{
			return true;
		}
		else
		{
			StartCoroutine(WatchVideoForCoinsPrompt(PromptContext.LowFundsProduct, -1, productToBuy));
		}

		return false;
	}

	/// <summary>
	/// Selects which dialog text the video prompt shows; the accepted value is also logged through
	/// m_context.
	/// </summary>
	public enum PromptContext
	{
		UserInitiated,
		LowFundsGoal,
		LowFundsProduct
	}

	/// <summary>
	/// Fixed reward of 500 coins per watched video, used in the prompts, the payout and the log
	/// entry.
	/// </summary>
	int coinReward { get { return 500; } }

	/// <summary>
	/// Context of the prompt the user accepted, kept for StoragePermissionRequestCallback, which
	/// logs it when the ad is displayed.
	/// </summary>
	PromptContext m_context;
    
    /// <summary>
    /// LowFundsProduct needs a non-null productToBuy and LowFundsGoal needs a goalToSkip other than
    /// -1. Any other combination only logs an error before the wait for a click.
    /// </summary>
    public IEnumerator WatchVideoForCoinsPrompt(PromptContext context = PromptContext.UserInitiated, int goalToSkip = -1, ShopProduct productToBuy = null)
	{
		// disableUI stays set while an ad flow is in progress, so a second prompt started in the
		// meantime ends at once.
		if(disableUI)
		{
			yield break;
		}
		
		if(context == PromptContext.UserInitiated)
		{
			DialogBox.Instance.ShowDialog(DialogBox.Type.Video,
				Localization.Get("video_dialog_user_title", true),
				string.Format(Localization.Get("video_dialog_user_message", true), coinReward.ToString("n0", LocalisationManager.currentCulture)),
				Localization.Get("video_dialog_confirm", true), Localization.Get("dialog_dismiss_cancel", true) , false);
		}
		else if(context == PromptContext.LowFundsProduct && productToBuy != null)
		{
			DialogBox.Instance.ShowDialog(DialogBox.Type.Video,
				Localization.Get(purchase_no_funds_title, true),
				string.Format(Localization.Get("video_dialog_lowfund_product", true), 
					productToBuy.price.ToString("n0", LocalisationManager.currentCulture),
					StatsManager.Instance.statsProfile.coins.ToString("n0", LocalisationManager.currentCulture),
					coinReward.ToString("n0", LocalisationManager.currentCulture)
				),
				Localization.Get("video_dialog_confirm", true), Localization.Get("dialog_dismiss_cancel", true), false);
		}
		else if(context == PromptContext.LowFundsGoal && goalToSkip != -1)
		{
			DialogBox.Instance.ShowDialog(DialogBox.Type.Video,
				Localization.Get(purchase_no_funds_title, true),
				string.Format(Localization.Get("video_dialog_lowfund_goal", true), 
					GoalManager.Instance.goalSkipPrice.ToString("n0", LocalisationManager.currentCulture),
					StatsManager.Instance.statsProfile.coins.ToString("n0", LocalisationManager.currentCulture),
					coinReward.ToString("n0", LocalisationManager.currentCulture)
				),
				Localization.Get("video_dialog_confirm", true), Localization.Get("dialog_dismiss_cancel", true), true);
		}
		else
		{
			UnityEngine.Debug.LogError("No prompt context");
		}

		while(!DialogBox.Instance.dialogClicked)
		{
			yield return 0;
		}

		// user clicked dialog "Yes" button
		if(DialogBox.Instance.dialogResponse)
		{
			// Set before the permission request. It is cleared by the ad exit, finish or fail
			// handlers, or when no ad can be displayed.
			disableUI = true;
			m_context = context;

            // after the permission grant has returned we'll actually play the ad in StoragePermissionRequestCallback
            NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;
            // Removing the handler first keeps a single subscription if the prompt is accepted
            // again.
            NoodlePermissionGranter.PermissionRequestCallback += StoragePermissionRequestCallback;
            NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.WriteExternalStorage);
        }
		else
		{
			UnityEngine.Debug.Log("[NoodleAdManager] [ShopManager] Hide Dialog 1");
			DialogBox.Instance.Hide();
		}
	}

    /// <summary>
    /// Runs after the permission request returns and unsubscribes itself, so each request leads to
    /// at most one ad display.
    /// </summary>
    public void StoragePermissionRequestCallback(bool hasPermission)
    {
        NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;
        if (UnitySingletonPersistent<NoodleAdManager>.Instance.CanDisplayAd())
        {
            // Each ad handler is removed before it is added, so repeated ads never invoke it
            // twice.
            NoodleAdManager.OnRewardedAdFinished -= OnAdFinished;
            NoodleAdManager.OnRewardedAdFinished += OnAdFinished;

            NoodleAdManager.OnRewardedAdFailed -= OnAdFailed;
            NoodleAdManager.OnRewardedAdFailed += OnAdFailed;

            NoodleAdManager.OnRewardedAdExited -= OnRewardedAdExited;
            NoodleAdManager.OnRewardedAdExited += OnRewardedAdExited;

            UnityEngine.Debug.Log("[ShopManager] Calling NoodleAdManager DisplayAd");
            UnitySingletonPersistent<NoodleAdManager>.Instance.DisplayAd(NoodleAdManager.AdDisplayContext.EarnCoins);

            UnitySingletonPersistent<NoodleFlurryManager>.Instance.LogVideoWatchForCoins(m_context.ToString(), coinReward);
        }
        else
        {
            disableUI = false;
            UnitySingletonPersistent<NoodleAdManager>.Instance.ShowCantDisplayAdDialog();
        }
    }


	public void OnRewardedAdExited(NoodleAdManager.AdDisplayContext context)
	{
		// Only an exit from an EarnCoins ad re-enables the prompt; exits in other ad contexts
		// leave disableUI as it is.
		if(context == NoodleAdManager.AdDisplayContext.EarnCoins)
			disableUI = false;
	}

	public void OnAdFinished(NoodleAdManager.AdDisplayContext context)
	{
		// Cleared for any context, but coins are added only for EarnCoins.
		disableUI = false;

		if(context == NoodleAdManager.AdDisplayContext.EarnCoins)
		{
            UnityEngine.Debug.Log("[ShopManager] OnAdFinished - adding coins");
			AddCoinsFromVideoAd();
		}
	}

	public void AddCoinsFromVideoAd()
	{
		// Example: 120 coins become 620. The shop GUI is refreshed only in the Store and StoreEnd
		// states.
		StatsManager.Instance.statsProfile.coins += coinReward;

		if (GameStateManager.currentGameState == GameState.Store ||
			GameStateManager.currentGameState == GameState.StoreEnd)
		{
			GuiShop.Instance.UpdateProductModules();
		}

		AudioManager.Instance.PlaySound(purchaseSound, 1f);
		AudioManager.Instance.PlaySound("EndTally", 1);

		DialogBox.Instance.ShowDialog(DialogBox.Type.Dismiss,
			Localization.Get("video_dialog_success_title", true),
			string.Format(Localization.Get("video_dialog_success_message", true),
				coinReward.ToString("n0", LocalisationManager.currentCulture),
				StatsManager.Instance.statsProfile.coins.ToString("n0", LocalisationManager.currentCulture)),
			Localization.Get("dialog_dismiss_ok", true), "Cancel");
	}

	public void OnAdFailed(NoodleAdManager.AdDisplayContext context)
	{
		disableUI = false;
		UnitySingletonPersistent<NoodleAdManager>.Instance.ShowCantDisplayAdDialog();
	}

	/// <summary>
	/// The ad and permission events are reached through their types, so the handlers are removed
	/// here to stop them from reaching a destroyed manager.
	/// </summary>
	private void OnDestroy()
	{
		NoodlePermissionGranter.PermissionRequestCallback -= StoragePermissionRequestCallback;

		NoodleAdManager.OnRewardedAdFinished -= OnAdFinished;
		NoodleAdManager.OnRewardedAdFailed -= OnAdFailed;
		NoodleAdManager.OnRewardedAdExited -= OnRewardedAdExited;
	}

	bool disableUI;
	int adResponse;

	#region debug

	/// <summary>
	/// Adds an item to the component's context menu in the Unity inspector that logs the product
	/// list.
	/// </summary>
	[ContextMenu("Print Product List")]
	public void DebugPrintProductList()
	{
		Debug.Log(GetProductList());
	}

	private string GetProductList()
	{
		string msg = "Products:\n\n";

		foreach(ShopProduct p in products)
		{
			// A product without price levels prints one price. A leveled product prints one line
			// per level, numbered from 1, so three levels print Level 1 to Level 3.
			if(p.priceLevels.Length <= 0)
			{
				msg += string.Format("\t{0}\t\t\t\t\t{1}\n", Localization.Get(p.name, true), p.price.ToString("n0"));
			}
			else
			{
				msg += "\t" + Localization.Get(p.name, true) + ":\n";
				for(int i = 0; i < p.priceLevels.Length; i ++)
				{
					msg += string.Format("\t\tLevel {0}\t\t\t\t{1}\n", i + 1, p.priceLevels[i].ToString("n0"));
				}
			}
		}
		return msg;
	}
	#endregion
}
