// Stand-in for the Google Play services bindings (outside library): the types src's SDK pieces name.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class GoogleApiClient { }
	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
