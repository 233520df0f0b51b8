// Stand-in for the Google Mobile Ads plug-in (outside library): the types src's SDK pieces name; no ads are shown.
namespace GoogleMobileAds.Api
{
	public class AdSize { }
	public class AdRequest { }
}
