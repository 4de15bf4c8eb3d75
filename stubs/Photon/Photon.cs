// Stand-in for Photon PUN classic against a room list kept in this process, as Photon's cloud would keep it.
// Answers reach every active PunBehaviour from the frame loop, as a server's would; PhotonCloud is the host's
// side, standing for the other players.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    // Photon's Hashtable: a missing key reads as null
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object v;
                return TryGetValue(key, out v) ? v : null;
            }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonMessageInfo { }

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();
    public bool isWriting { get; internal set; }
    public void SendNext(object obj) { data.Enqueue(obj); }
    public object ReceiveNext() { return data.Dequeue(); }
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; internal set; }

    public PhotonPlayer(int id)
    {
        ID = id;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    /// <summary>
    /// Only this local copy changes and no callback follows; PUN also sends the properties to the
    /// room and calls OnPhotonPlayerPropertiesChanged.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet.ToArray()) CustomProperties[pair.Key] = pair.Value;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby { }
public class RaiseEventOptions { }

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int nextActor = 1;
    public string Name { get; internal set; }
    public byte MaxPlayers { get; set; }
    public int PlayerCount { get { return players.Count; } }
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; }

    internal Room(string name, byte maxPlayers)
    {
        Name = name;
        MaxPlayers = maxPlayers;
        CustomProperties = new ExitGames.Client.Photon.Hashtable();
    }

    /// <summary>
    /// Only this local copy changes; PUN also syncs the properties to every client and calls
    /// OnPhotonCustomRoomPropertiesChanged.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet.ToArray()) CustomProperties[pair.Key] = pair.Value;
    }

    internal PhotonPlayer Join(PhotonPlayer player)
    {
        player.ID = nextActor++;
        players.Add(player);
        if (master == null) master = player;
        return player;
    }
}

public class NetworkingPeer
{
    public string CloudRegion { get { return "local"; } }
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);
    public static event EventCallback OnEventCall;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;
    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static readonly List<KeyValuePair<string, object[]>> answers = new List<KeyValuePair<string, object[]>>();
    static int lastViewID;

    public static bool connected { get; private set; }
    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static bool inRoom { get { return room != null; } }
    public static bool isMasterClient { get { return room != null && room.master == player; } }
    /// <summary>
    /// This is the local clock; PUN's time is the server's, shared by the room's clients.
    /// </summary>
    public static double time { get { return UnityEngine.Time.realtimeSinceStartup; } }
    public static PhotonPlayer[] playerList { get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); } }

    static PhotonNetwork() { Reset(); }

    internal static void Answer(string callback, params object[] args)
    {
        answers.Add(new KeyValuePair<string, object[]>(callback, args));
    }

    // the frame loop delivers the answers that came in since the last frame
    internal static void DeliverCallbacks()
    {
        var batch = answers.ToArray();
        answers.Clear();
        foreach (var answer in batch)
            foreach (Photon.PunBehaviour pb in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
                Engine.Send(pb, answer.Key, answer.Value);
    }

    /// <summary>
    /// Connects at once and ignores gameVersion, so all clients share one room list. PUN connects
    /// asynchronously and keeps game versions apart. With autoJoinLobby on, PUN answers
    /// OnJoinedLobby instead of OnConnectedToMaster, a flag this stub never reads.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        Answer("OnConnectedToMaster");
        return true;
    }

    public static void Disconnect()
    {
        LeaveRoom();
        connected = false;
        Answer("OnDisconnectedFromPhoton");
    }

    static void LeaveRoom()
    {
        if (room == null) return;
        room.players.Remove(player);
        if (room.players.Count == 0) rooms.Remove(room.Name);
        else if (room.master == player) room.master = room.players[0];
        room = null;
        player.ID = -1;
    }

    static object[] Failure(short code, string message) { return new object[] { new object[] { code, message } }; }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null) return false;
        Room r;
        if (!rooms.TryGetValue(roomName ?? "", out r))
            Answer("OnPhotonJoinRoomFailed", Failure(32758, "Game does not exist"));
        else if (r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers)
            Answer("OnPhotonJoinRoomFailed", Failure(32765, "Game full"));
        else
        {
            room = r;
            r.Join(player);
            PhotonCloud.TakeSlot(r, player);   // the room's master is another player's game
            Answer("OnJoinedRoom");
        }
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || room != null) return false;
        roomName = roomName ?? Guid.NewGuid().ToString();
        if (rooms.ContainsKey(roomName))
        {
            Answer("OnPhotonCreateRoomFailed", Failure(32766, "A game with the specified id already exist."));
            return true;
        }
        room = new Room(roomName, roomOptions == null ? (byte)0 : roomOptions.MaxPlayers);
        rooms[roomName] = room;
        room.Join(player);
        Answer("OnJoinedRoom");
        return true;
    }

    /// <summary>
    /// Loads the scene on this client only, without reading automaticallySyncScene; PUN then has
    /// the other clients load the master's scene too.
    /// </summary>
    public static void LoadLevel(string levelName) { UnityEngine.SceneManagement.SceneManager.LoadScene(levelName); }

    /// <summary>
    /// One counter serves all views here; PUN gives each player its own block of IDs.
    /// </summary>
    public static int AllocateViewID() { return ++lastViewID; }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        // as PUN does, the prefab's views carry their ids and owner while it is copied, so Awake sees them
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        foreach (PhotonView v in views)
        {
            v.viewID = AllocateViewID();
            v.ownerId = player.ID;
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
        foreach (PhotonView v in views)
        {
            v.viewID = 0;
            v.ownerId = 0;
        }
        return go;
    }

    public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

    // events go to the other clients only, as PUN's default
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        // Nothing is sent: OnEventCall is never raised here and the options are ignored, whereas
        // PUN delivers the event to the room's other clients.
        return connected;
    }

    public static void Reset()
    {
        rooms.Clear();
        answers.Clear();
        connected = false;
        room = null;
        player = new PhotonPlayer(-1);
        lastViewID = 0;
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId;

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    void Awake()
    {
        if (viewID == 0) viewID = PhotonNetwork.AllocateViewID();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        // as PUN: nothing is sent, nor run here, while not connected
        if (!PhotonNetwork.connected)
        {
            Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
            return;
        }
        // Nothing reaches other clients for any target; the local call runs only if the target
        // includes this client.
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (here) Execute(methodName, parameters ?? new object[] { null });
    }

    // runs the [PunRPC] method of that name on every script of this view's object
    void Execute(string methodName, object[] parameters)
    {
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = Engine.FindMethod(mb.GetType(), methodName);
            // The argument count must match exactly, so a method with a trailing PhotonMessageInfo
            // is skipped; PUN fills that parameter in itself.
            if (m == null || !m.IsDefined(typeof(PunRPC), true) || m.GetParameters().Length != parameters.Length) continue;
            found = true;
            Engine.Invoke(mb, m, parameters);
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @RPC(JS) property!");
    }
}

public static class GameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

// the host's side of the cloud: another player's game, as far as this client can see it
public static class PhotonCloud
{
    static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();

    // as the master's PhotonLauncher would, where the master is another player: the lowest free join slot of the room
    internal static void TakeSlot(Room room, PhotonPlayer other)
    {
        var used = room.CustomProperties["usedIDs"] as bool[] ?? new bool[15];
        int slot = Array.IndexOf(used, false);
        if (slot >= 0) used[slot] = true;
        room.CustomProperties["usedIDs"] = used;
        other.CustomProperties["joinID"] = slot;
    }

    public static void OtherHosts(string roomName)
    {
        if (PhotonNetwork.rooms.ContainsKey(roomName)) return;
        var room = new Room(roomName, 15);
        PhotonNetwork.rooms[roomName] = room;
        var other = room.Join(new PhotonPlayer(0));
        others.Add(other);
        TakeSlot(room, other);
    }

    public static bool OtherJoins()
    {
        Room room = PhotonNetwork.room;
        if (room == null || (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers)) return false;
        var other = room.Join(new PhotonPlayer(0));
        others.Add(other);
        if (room.master == PhotonNetwork.player) PhotonNetwork.Answer("OnPhotonPlayerConnected", other);
        else TakeSlot(room, other);
        return true;
    }

    public static bool OtherLeaves()
    {
        Room room = PhotonNetwork.room;
        PhotonPlayer other = room == null ? null : room.players.LastOrDefault(p => p != PhotonNetwork.player);
        if (other == null) return false;
        room.players.Remove(other);
        others.Remove(other);
        PhotonNetwork.Answer("OnPhotonPlayerDisconnected", other);
        if (room.master == other) room.master = room.players[0];
        if (room.master != PhotonNetwork.player) ((bool[])room.CustomProperties["usedIDs"])[(int)other.CustomProperties["joinID"]] = false;
        return true;
    }
}
