using TMPro;
using UnityEngine;

/// <summary>
/// Connects to Photon, joins the named room or creates it if the join fails, and gives each player
/// in the room a numbered slot (joinID) that every client can see.
/// </summary>
public class PhotonLauncher : Photon.PunBehaviour
{
    private static PhotonLauncher instance;
    public static PhotonLauncher Instance
    {
        get
        {
            if (instance == null)
            {
                // The scene is searched only while no instance is cached. If none exists, this
                // logs and returns null.
                instance = GameObject.FindObjectOfType<PhotonLauncher>();
                if (instance == null)
                    Debug.Log("PhotonLauncher needs to be Instantiated");
            }
            return instance;
        }
    }

    private TextMeshProUGUI statusField;
    private TextMeshProUGUI status
    {
        get
        {
            if (statusField == null)
            {
                // The lookup is retried on every access until an object named "Status" exists, so
                // LogFeedback can run before the UI is loaded.
                GameObject temp = GameObject.Find("Status");
                if (temp != null)
                {
                    statusField = temp.GetComponent<TextMeshProUGUI>();
                }
            }
            return statusField;
        }
    }

    /// <summary>
    /// Passed to ConnectUsingSettings. PUN keeps clients with different game version strings apart.
    /// </summary>
    private string _gameVersion = "1";
    private string roomName;

    private bool isConnecting;

    private void Awake()
    {
        // With no lobby, OnConnectedToMaster fires straight after connecting and the room is
        // joined by name there. Scene loading is left to each client.
        PhotonNetwork.autoJoinLobby = false;
        PhotonNetwork.automaticallySyncScene = false;
        // Survives scene loads so the PUN callbacks and isConnecting persist between levels.
        DontDestroyOnLoad(this.gameObject);
    }

    public void Connect(string roomName = "")
    {
        isConnecting = true;
        // Clears any slot kept from an earlier room before a new join starts.
        joinID = -1;
        this.roomName = roomName;

        // An already connected client gets no further OnConnectedToMaster, so it has to join here
        // directly.
        if (PhotonNetwork.connected)
        {
            LogFeedback("Trying to Join Room: " + roomName);
            PhotonNetwork.JoinRoom(roomName);
        }
        else
        {
            LogFeedback("Connecting...");
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
        }
    }

    void LogFeedback(string message)
    {
        if (status != null)
        {
            status.enabled = true;
            status.text = message;
        }
        Debug.Log(message);
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Region:" + PhotonNetwork.networkingPeer.CloudRegion);

        // we don't want to do anything if we are not attempting to join a room. 
        // this case where isConnecting is false is typically when you lost or quit the game, when this level is loaded, OnConnectedToMaster will be called, in that case
        // we don't want to do anything.
        if (isConnecting)
        {
            LogFeedback("Trying to Join Room: " + roomName);
            Debug.Log("OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room.\n Calling: PhotonNetwork.JoinRoom()");
            // #Critical: The first we try to do is to join a potential existing room. If there is, good, else, we'll be called back with OnPhotonJoinRoomFailed()
            PhotonNetwork.JoinRoom(roomName);
        }
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        Debug.Log("OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one.\nCalling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");

        // #Critical: we failed to join a random room, maybe none exists or they are all full. No worries, we create a new room.
        PhotonNetwork.CreateRoom(null, new RoomOptions() { MaxPlayers = GameController.maxPlayersPerRoom }, null);
    }

    /// <summary>
    /// Join by name failed, so the room is created under the same name. If two clients race, one
    /// create fails and ends in OnPhotonCreateRoomFailed.
    /// </summary>
    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        LogFeedback("Creating Room: " + roomName);
        Debug.Log("OnPhotonJoinRoomFailed() was called by PUN. No room available, so we create one.\nCalling: PhotonNetwork.CreateRoom");
        // #Critical: we failed to join the room, maybe it doesn't exist yet. No worries, we create it.
        PhotonNetwork.CreateRoom(roomName, new RoomOptions() { MaxPlayers = GameController.maxPlayersPerRoom }, null);
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        LogFeedback("Please Try a Different Room Name.");
        Debug.Log("OnPhotonCreateRoomFailed() was called by PUN.");
    }

    /// <summary>
    /// Without this, the OnConnectedToMaster that follows a later reconnect would auto-join the
    /// last room.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        isConnecting = false;
    }

    public override void OnJoinedRoom()
    {
        // the master takes its own slot; it hands the others theirs as they come in
        if (PhotonNetwork.isMasterClient)
            joinID = LowestAvailableID();
        LogFeedback("Joined room " + roomName + " with " + PhotonNetwork.room.PlayerCount + " Player(s)");
        Debug.Log("My ID is " + PhotonNetwork.player.ID + " and my joinID is " + joinID);
        Debug.Log("OnJoinedRoom() called by PUN. Now this client is in a room.\nFrom here on, your game is running. For reference, all callbacks are listed in enum: PhotonNetworkingMessage");
    }

    /// <summary>
    /// Kept in the player's custom properties so other clients see it. -1 means no slot was
    /// assigned.
    /// </summary>
    public static int joinID
    {
        get
        {
            // if the key doesn't exist, create it
            if (!PhotonNetwork.player.CustomProperties.ContainsKey("joinID"))
            {
                // Only added to the local table. It is not synced until the setter runs.
                PhotonNetwork.player.CustomProperties.Add("joinID", -1);
            }

            return (int)PhotonNetwork.player.CustomProperties["joinID"];
        }
        private set
        {
            // check for existance
            if (PhotonNetwork.player.CustomProperties.ContainsKey("joinID"))
            {
                PhotonNetwork.player.CustomProperties["joinID"] = value;
            }
            else
            {
                PhotonNetwork.player.CustomProperties.Add("joinID", value);
            }

            // sync properties with other players in room
            PhotonNetwork.player.SetCustomProperties(PhotonNetwork.player.CustomProperties);
        }
    }

    /// <summary>
    /// Room-wide slot table where index is the joinID and true means taken. It lives in room
    /// properties, so a new master client continues from the same table.
    /// </summary>
    private static bool[] usedIDs
    {
        get
        {
            // if the key doesn't exist, create it
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("usedIDs"))
            {
                // Fifteen slots. A sixteenth player gets -1 from LowestAvailableID.
                PhotonNetwork.room.CustomProperties.Add("usedIDs", new bool[15]);
            }

            return (bool[])PhotonNetwork.room.CustomProperties["usedIDs"];
        }
        set
        {
            // check for existance
            if (PhotonNetwork.room.CustomProperties.ContainsKey("usedIDs"))
            {
                PhotonNetwork.room.CustomProperties["usedIDs"] = value;
            }
            else
            {
                PhotonNetwork.room.CustomProperties.Add("usedIDs", value);
            }

            // sync properties with other players in room
            PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.CustomProperties);
        }
    }

    // returns (the index/ID of the lowest available spot) and fills that spot
    private static int LowestAvailableID()
    {
        for (int i = 0; i < usedIDs.Length; i++)
        {
            if (!usedIDs[i])
            {
                // Copy, change and assign back so the setter syncs the room. Writing usedIDs[i]
                // alone would change only the local table.
                bool[] ids = usedIDs;
                ids[i] = true;
                usedIDs = ids;
                return i;
            }
        }
        // All slots are taken. -1 matches the "no slot" value, and the disconnect handler ignores
        // it.
        return -1;
    }

    // fires whenever a PLAYER joins the room; only the master writes usedIDs, so two joiners can't take the same slot
    public override void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // The master writes the joiner's property from its own client. For example, a master on 0
        // gives 1 and then 2. If slot 1 leaves, the next joiner gets 1 again.
        if (PhotonNetwork.isMasterClient)
            player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "joinID", LowestAvailableID() } });
    }

    // fires whenever a PLAYER leaves the room
    public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // if it has a valid joinID, make it available
        if (PhotonNetwork.isMasterClient && player.CustomProperties.ContainsKey("joinID"))
        {
            int id = (int)player.CustomProperties["joinID"];
            // Players that never got a slot hold -1 and free nothing.
            if (id >= 0)
            {
                bool[] ids = usedIDs;
                ids[id] = false;
                usedIDs = ids;
            }
        }
    }
}
