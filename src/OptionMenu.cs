/*
 * Runs a multiplayer menu that shows the local IP address and calls StartJoining(false) on start.
 * On request it either joins a server that has already been discovered or hosts a new one, and it
 * reads the discovery server's role to decide whether to act.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionMenu : MonoBehaviour
{

    public GameObject MultipleerZone;

    public Text myIP;

    // Use this for initialization
    void Start()
    {
        myIP.text = UnityEngine.Network.player.ipAddress;
        FindObjectOfType<CaptainsMess>().StartJoining(false);
    }

    /// <summary>
    /// Hides the zone, then does nothing when this instance is already serving or more than one
    /// ExamplePlayerScript exists.
    /// </summary>
    public void LoadLevelWithMulti()
    {
        MultipleerZone.SetActive(false);

        if (IsServer())
            return;

        if(FindObjectsOfType <ExamplePlayerScript>().Length > 1)
            return;

        if (FindObjectOfType<CaptainsMessClient>().discoveredServers.Count>0){
            // Cancel runs before StartJoining is called again.
            FindObjectOfType<CaptainsMess>().Cancel();
            Debug.Log("join");
            FindObjectOfType<CaptainsMess>().StartJoining();
        }
        else
        {            
            Debug.Log("host");
            FindObjectOfType<CaptainsMess>().StartHosting();
        }
    }

    public bool IsServer()
    {
        return FindObjectOfType<CaptainsMessNetworkManager>().discoveryServer.isServer;
    }

    public bool IsClient()
    {
        return FindObjectOfType<CaptainsMessNetworkManager>().discoveryServer.isClient;
    }

    /// <summary>
    /// Flips the zone's active state.
    /// </summary>
    public void Show()
    {
        if (MultipleerZone.activeSelf)
            MultipleerZone.SetActive(false);
        else
            MultipleerZone.SetActive(true);
    }
}
