/*
 * Listener contracts for Nearby endpoint discovery and for incoming messages, with a flag marking
 * reliable delivery.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
	public interface IDiscoveryListener
	{
		void OnEndpointFound(EndpointDetails discoveredEndpoint);
		void OnEndpointLost(string lostEndpointId);
	}

	public interface IMessageListener
	{
		void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);
		void OnRemoteEndpointDisconnected(string remoteEndpointId);
	}
}
