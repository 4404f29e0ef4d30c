/*
 * Keeps a player's root, hammer and body transforms in step across the network. On the owning
 * instance, each frame finds the scene's player object and sends its three position and rotation
 * pairs. A host sends them straight out by ClientRpc, and a client sends them by Command to the
 * server, which applies them and relays them. On other instances, a puppet is built from the
 * prefab as a child and takes the received values. The object survives scene loads.
 */
using UnityEngine.Networking;
using UnityEngine;

public class ShowTransform : NetworkBehaviour
{
    public GameObject playerPrefab;

    [SerializeField] [Header("Debug___")]GameObject player;
    [SerializeField]GameObject hammer;
    [SerializeField]GameObject bodyRotation;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs every Update until player is set, so the local branch keeps retrying while the named
    /// scene object is missing.
    /// </summary>
    private void SetPlayer()
    {
        if (player != null)
            return;

        if (!isLocalPlayer)
        {
            player = Instantiate(playerPrefab);
            player.transform.SetParent(transform);

            hammer = player.transform.Find("HammerBase").gameObject;
            bodyRotation = player.transform.Find("PlayerRoot").gameObject;

            // Disabling stops Update on this copy, so it never sends values.
            this.enabled = false;
        }
        else
        {
            player = GameObject.Find("CenterMass _on hammer");
            if (player == null)
                return;

            hammer = player.transform.Find("HammerBase").gameObject;
            bodyRotation = player.transform.Find("PlayerRoot").gameObject;
        }
    }

	void Update ()
    {
        SetPlayer();

        if (isLocalPlayer && player != null)
        {
            // A host has server rights and can broadcast directly, while a client must go through
            // the server.
            if (isServer)
                RpcSyncTransfor(player.transform.position, player.transform.rotation, hammer.transform.position, hammer.transform.rotation, bodyRotation.transform.position, bodyRotation.transform.rotation);
            else
                CmdSyncTransfor(player.transform.position, player.transform.rotation, hammer.transform.position, hammer.transform.rotation, bodyRotation.transform.position, bodyRotation.transform.rotation);
        }
    }

    //*********SERVER COMMANDS
    [Command]
    // ReSharper disable once InconsistentNaming
    public void CmdSyncTransfor(Vector3 _playerPos, Quaternion _playerRot, Vector3 _hammerPos, Quaternion _hammerRot, Vector3 _bodyPos, Quaternion _bodyRot)
    {
        // On the server this updates its copy of a remote player's puppet, then relays the values
        // to every client.
        if (!isLocalPlayer)
        {
            player.transform.position = _playerPos;
            player.transform.rotation = _playerRot;

            hammer.transform.position = _hammerPos;
            hammer.transform.rotation = _hammerRot;

            bodyRotation.transform.position = _bodyPos;
            bodyRotation.transform.rotation = _bodyRot;
        }

        RpcSyncTransfor(_playerPos, _playerRot, _hammerPos, _hammerRot, _bodyPos, _bodyRot);
    }


    //**********CLIENT MESSAGE
    [ClientRpc]
    // ReSharper disable once InconsistentNaming
    public void RpcSyncTransfor(Vector3 _playerPos, Quaternion _playerRot, Vector3 _hammerPos, Quaternion _hammerRot, Vector3 _bodyPos, Quaternion _bodyRot)
    {
        // Returns early until a puppet exists, and on the owner, whose own object supplied these
        // values.
        if (player == null)
            return;
        if (isLocalPlayer)
            return;

        player.transform.position = _playerPos;
        player.transform.rotation = _playerRot;

        hammer.transform.position = _hammerPos;
        hammer.transform.rotation = _hammerRot;

        bodyRotation.transform.position = _bodyPos;
        bodyRotation.transform.rotation = _bodyRot;
    }

}
