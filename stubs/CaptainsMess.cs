// Stand-in for the CaptainsMess local-multiplayer lobby library: no network. Games found nearby are
// what the host's part adds to discoveredServers; hosting or joining spawns the local player.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CaptainsMess : MonoBehaviour {
	public bool listening;

	// Listens for nearby games; joins the first found unless told only to listen.
	public void StartJoining(bool joinFirstFound = true) {
		listening = true;
		if (joinFirstFound && FindObjectOfType<CaptainsMessClient>().discoveredServers.Count > 0) {
			FindObjectOfType<CaptainsMessNetworkManager>().Spawn(false);
		}
	}

	public void Cancel() {
		listening = false;
		var server = FindObjectOfType<CaptainsMessNetworkManager>().discoveryServer;
		server.isServer = server.isClient = false;
	}

	public void StartHosting() => FindObjectOfType<CaptainsMessNetworkManager>().Spawn(true);
}

public class CaptainsMessClient : MonoBehaviour {
	public List<string> discoveredServers = new List<string>();
}

public class CaptainsMessNetworkManager : MonoBehaviour {
	public GameObject playerPrefab;
	public DiscoveryServer discoveryServer = new DiscoveryServer();

	internal void Spawn(bool host) {
		discoveryServer.isServer = host;
		discoveryServer.isClient = !host;
		foreach (var c in Instantiate(playerPrefab).components) {
			if (c is NetworkBehaviour n) {
				n.isLocalPlayer = true;
				n.isServer = host;
			}
		}
	}
}

public class DiscoveryServer {
	public bool isServer, isClient;
}

// The networked player's own component, beside the game's ShowTransform on the player prefab.
public class ExamplePlayerScript : NetworkBehaviour {
}
