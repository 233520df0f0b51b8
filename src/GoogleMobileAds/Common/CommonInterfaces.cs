/*
 * Internal contracts for a banner ad client and for forwarding in-app purchase events.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	internal interface IGoogleMobileAdsBannerClient
	{
		void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);
		void LoadAd(AdRequest request);
		void ShowBannerView();
		void HideBannerView();
		void DestroyBannerView();
	}

	/// <summary>
	/// Mirrors IInAppPurchaseHandler's two methods with the same parameters, prefixed Fire.
	/// </summary>
	internal interface IInAppPurchaseListener
	{
		void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool FireIsValidPurchase(string sku);
	}
}
