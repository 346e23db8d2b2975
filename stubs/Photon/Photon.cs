// Stand-in for the networking plug-in's API (Photon PUN 1.x) that the scripts call. The game's
// server is not rebuilt: rooms live in this process and the clients (worlds) of the engine
// stand-in are its players. Messages reach the other clients in their next frame; nothing goes
// over a network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>The plug-in's property table: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        [NonSerialized] PhotonView pvCache;
        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = GetComponent<PhotonView>();
                return pvCache;
            }
        }
    }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
public enum PeerState
{
    Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver,
    ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver,
    ConnectingToMasterserver, QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster
}

public class ServerSettings
{
    public enum HostingOption { NotSet, PhotonCloud, SelfHosted, OfflineMode, BestRegion }
    public HostingOption HostType = HostingOption.NotSet;
    public string ServerAddress = string.Empty;
    public int ServerPort = 5055;
}

public class PhotonPlayer
{
    public readonly int ID;
    public string name = string.Empty;
    internal readonly NetworkClient client;
    internal PhotonPlayer(int id, NetworkClient client) { ID = id; this.client = client; }
    public override string ToString() => "#" + ID.ToString("00") + " '" + name + "'";
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;
    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }
}

public class PhotonStream
{
    readonly List<object> data;
    int read;
    public PhotonStream(bool write, object[] incoming) { isWriting = write; data = incoming == null ? new List<object>() : incoming.ToList(); }
    public bool isWriting { get; }
    public int Count => data.Count;
    public void SendNext(object obj) { if (isWriting) data.Add(obj); }
    public object ReceiveNext()
    {
        if (isWriting || read >= data.Count) throw new InvalidOperationException("Error: you cannot read this stream now");
        return data[read++];
    }
    internal object[] ToArray() => data.ToArray();
}

public class RoomInfo
{
    public string name { get; internal set; }
    public int playerCount { get; internal set; }
    public int maxPlayers { get; internal set; }
    public Hashtable customProperties { get; internal set; } = new Hashtable();
    public bool open { get; set; } = true;
    public bool visible { get; set; } = true;
}

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<CachedEvent> cache = new List<CachedEvent>();
    internal string[] lobbyKeys = new string[0];
    internal int nextActor = 1;
    internal PhotonPlayer master => players.FirstOrDefault();
    internal IEnumerable<NetworkClient> Others(NetworkClient me) => players.Select(p => p.client).Where(c => c != me).ToList();

    internal RoomInfo Listing() => new RoomInfo
    {
        name = name, playerCount = players.Count, maxPlayers = maxPlayers, open = open, visible = visible,
        customProperties = Filter(customProperties, lobbyKeys)
    };

    static Hashtable Filter(Hashtable all, string[] keys)
    {
        var h = new Hashtable();
        foreach (var k in keys) if (all.ContainsKey(k)) h[k] = all[k];
        return h;
    }
}

/// <summary>An event a room keeps for players who join later: an instantiation or a buffered RPC.</summary>
internal class CachedEvent
{
    public int instantiationId;
    public int viewId;
    public int ownerId;
    public Action<NetworkClient> replay;
}

/// <summary>The rooms of this process (the stand-in for the game's server).</summary>
internal static class NetworkServer
{
    internal static readonly List<Room> rooms = new List<Room>();
}

/// <summary>One client's network state: connection, room, views and the messages waiting for it.</summary>
public class NetworkClient
{
    internal readonly World world;
    internal PeerState state = PeerState.PeerCreated;
    internal bool connected, inLobby;
    internal Room room;
    internal PhotonPlayer player;
    internal bool holding;
    internal bool autoSync;
    readonly Queue<Action> inbox = new Queue<Action>();
    internal readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    internal readonly HashSet<int> allocated = new HashSet<int>();
    int nextView = 1;

    internal NetworkClient(World world)
    {
        this.world = world;
        player = new PhotonPlayer(-1, this);
    }

    internal bool InRoom => room != null;
    internal bool IsMaster => room != null && room.master == player;
    internal void Post(Action message) => inbox.Enqueue(message);
    internal void Reply(Action message) { if (!world.quit) Post(message); }

    internal void Receive()
    {
        while (!holding && inbox.Count > 0) inbox.Dequeue()();
    }

    internal void LevelLoaded() => holding = false;

    internal int AllocateViewID()
    {
        int id;
        // Ids here keep rising past 999 with no limit, whereas the plug-in keeps each player's ids
        // inside a block of 1000 and throws once that block is used up.
        do id = player.ID * 1000 + nextView++; while (allocated.Contains(id) || views.ContainsKey(id));
        allocated.Add(id);
        return id;
    }

    internal void Connect()
    {
        if (connected) return;
        connected = true;
        state = PeerState.ConnectingToMasterserver;
        Post(() =>
        {
            inLobby = true;
            state = PeerState.JoinedLobby;
            world.SendToAll("OnConnectedToMaster");
            world.SendToAll("OnJoinedLobby");
        });
    }

    internal bool CreateRoom(string name, bool visible, bool open, int maxPlayers, Hashtable props, string[] lobbyKeys)
    {
        if (!connected || InRoom) { Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations."); return false; }
        state = PeerState.Joining;
        Post(() =>
        {
            if (NetworkServer.rooms.Any(r => r.name == name))
            {
                state = PeerState.JoinedLobby;
                world.SendToAll("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A game with the specified id already exist." } });
                return;
            }
            var r = new Room { name = name, visible = visible, open = open, maxPlayers = maxPlayers, lobbyKeys = lobbyKeys ?? new string[0] };
            if (props != null) foreach (var p in props) r.customProperties[p.Key] = p.Value;
            NetworkServer.rooms.Add(r);
            Enter(r);
            world.SendToAll("OnCreatedRoom");
            world.SendToAll("OnJoinedRoom");
        });
        return true;
    }

    internal bool JoinRoom(string name)
    {
        if (!connected || InRoom) { Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations."); return false; }
        state = PeerState.Joining;
        Post(() =>
        {
            Room r = NetworkServer.rooms.FirstOrDefault(x => x.name == name);
            string why = r == null ? "Game does not exist" : !r.open ? "Game closed" : r.maxPlayers > 0 && r.players.Count >= r.maxPlayers ? "Game full" : null;
            if (why != null)
            {
                state = PeerState.JoinedLobby;
                world.SendToAll("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, why } });
                return;
            }
            Enter(r);
            foreach (CachedEvent e in r.cache.ToList()) e.replay(this);
            world.SendToAll("OnJoinedRoom");
            PhotonPlayer me = player;
            foreach (NetworkClient other in r.Others(this))
                other.Post(() => other.world.SendToAll("OnPhotonPlayerConnected", me));
        });
        return true;
    }

    void Enter(Room r)
    {
        player = new PhotonPlayer(r.nextActor++, this) { name = player.name };
        r.players.Add(player);
        room = r;
        r.playerCount = r.players.Count;
        inLobby = false;
        state = PeerState.Joined;
        nextView = 1;
    }

    internal void Quit()
    {
        if (!InRoom) return;
        Room r = room;
        PhotonPlayer me = player, oldMaster = r.master;
        r.players.Remove(me);
        r.playerCount = r.players.Count;
        room = null;
        r.cache.RemoveAll(e => e.ownerId == me.ID);
        if (r.players.Count == 0) NetworkServer.rooms.Remove(r);
        foreach (NetworkClient other in r.Others(this))
            other.Post(() =>
            {
                foreach (PhotonView v in other.views.Values.Where(v => v.ownerId == me.ID && v.instantiationId != 0).ToList())
                    other.RemoveLocal(v.transform.root.gameObject);
                other.world.SendToAll("OnPhotonPlayerDisconnected", me);
                if (oldMaster == me && r.master != null) other.world.SendToAll("OnMasterClientSwitched", r.master);
            });
    }

    static IEnumerable<PhotonView> TreeViews(GameObject g) =>
        g.GetComponents<PhotonView>().Concat(g.transform.Cast<Transform>().SelectMany(t => TreeViews(t.gameObject)));

    internal GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        if (!InRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state); return null; }
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
        int[] ids = TreeViews(prefab).Select(_ => AllocateViewID()).ToArray();
        int owner = player.ID;
        var e = new CachedEvent { instantiationId = ids.FirstOrDefault(), ownerId = owner };
        e.replay = c => c.Create(prefab, position, rotation, ids, owner);
        room.cache.Add(e);
        foreach (NetworkClient other in room.Others(this)) other.Post(() => e.replay(other));
        return Create(prefab, position, rotation, ids, owner);
    }

    GameObject Create(GameObject prefab, Vector3 position, Quaternion rotation, int[] ids, int owner)
    {
        return Cloner.Clone(prefab, position, rotation, out _, copy =>
        {
            int i = 0;
            foreach (PhotonView v in TreeViews(copy))
            {
                v.ownerId = owner;
                v.instantiationId = ids.FirstOrDefault();
                v.viewID = ids[i++];
            }
        });
    }

    internal void Destroy(PhotonView view)
    {
        if (view == null) return;
        if (!view.isMine && !IsMaster) { Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view); return; }
        GameObject root = view.transform.root.gameObject;
        int[] ids = TreeViews(root).Select(v => v.viewID).ToArray();
        if (room != null)
        {
            room.cache.RemoveAll(e => ids.Contains(e.viewId) || (e.instantiationId != 0 && ids.Contains(e.instantiationId)));
            foreach (NetworkClient other in room.Others(this))
                other.Post(() =>
                {
                    foreach (int id in ids)
                        if (other.views.TryGetValue(id, out var v)) { other.RemoveLocal(v.transform.root.gameObject); break; }
                });
        }
        RemoveLocal(root);
    }

    void RemoveLocal(GameObject root)
    {
        foreach (PhotonView v in TreeViews(root).ToList()) v.Unregister();
        UnityEngine.Object.Destroy(root);
    }

    internal void RemoveRPCs(PhotonView view)
    {
        room?.cache.RemoveAll(e => e.instantiationId == 0 && e.viewId == view.viewID);
    }

    internal void SendRPC(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        if (!InRoom) { Debug.LogError("PhotonView with ID " + view.viewID + " could not send RPC " + method + ": not in a room."); return; }
        int id = view.viewID;
        PhotonPlayer sender = player;
        Action<NetworkClient> deliver = c => c.Execute(id, method, args, sender);
        bool buffered = target == PhotonTargets.AllBuffered || target == PhotonTargets.OthersBuffered || target == PhotonTargets.AllBufferedViaServer;
        if (buffered) room.cache.Add(new CachedEvent { viewId = id, ownerId = sender.ID, replay = deliver });
        if (target == PhotonTargets.MasterClient)
        {
            if (IsMaster) deliver(this);
            else { NetworkClient m = room.master.client; m.Post(() => deliver(m)); }
            return;
        }
        // AllViaServer and AllBufferedViaServer run on this client at once here, just like All;
        // the plug-in runs them on the sender only when the server echoes them back, in the same
        // order the other clients get them.
        bool here = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered;
        foreach (NetworkClient other in room.Others(this)) other.Post(() => deliver(other));
        if (here) deliver(this);
    }

    static readonly Dictionary<(Type, string), MethodInfo> rpcCache = new Dictionary<(Type, string), MethodInfo>();
    static MethodInfo FindRpc(Type type, string name)
    {
        if (rpcCache.TryGetValue((type, name), out var m)) return m;
        for (Type t = type; t != null && m == null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPC), true));
        return rpcCache[(type, name)] = m;
    }

    void Execute(int viewId, string method, object[] args, PhotonPlayer sender)
    {
        if (!views.TryGetValue(viewId, out var view) || view == null)
        {
            Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewId + " but this PhotonView does not exist!");
            return;
        }
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = FindRpc(mb.GetType(), method);
            if (m == null) continue;
            found = true;
            if (m.GetParameters().Length != args.Length) { Debug.LogError("PhotonView with ID " + viewId + " has no method \"" + method + "\" that takes " + args.Length + " argument(s)"); continue; }
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewId + " has no method \"" + method + "\" marked with the [RPC] property! Args: " + string.Join(", ", args.Select(a => a?.GetType().Name)));
    }

    internal void SendSerialization()
    {
        if (!InRoom) return;
        foreach (PhotonView v in views.Values.ToList())
        {
            // Every mode but Off sends all observed values on each call here, whereas the plug-in
            // leaves out unchanged data for UnreliableOnChange and sends only changed values for
            // ReliableDeltaCompressed.
            if (v == null || !v.isMine || v.synchronization == ViewSynchronization.Off || !v.gameObject.activeInHierarchy) continue;
            var stream = new PhotonStream(true, null);
            var info = new PhotonMessageInfo(player, Time.time, v);
            foreach (Component c in v.ObservedComponents)
            {
                if (c == null) continue;
                if (c is Transform t) { stream.SendNext(t.position); stream.SendNext(t.rotation); }
                else Serialize(c, stream, info);
            }
            if (stream.Count == 0) continue;
            object[] data = stream.ToArray();
            int id = v.viewID;
            PhotonPlayer sender = player;
            foreach (NetworkClient other in room.Others(this))
                other.Post(() => other.Deserialize(id, data, sender));
        }
    }

    static void Serialize(Component c, PhotonStream stream, PhotonMessageInfo info)
    {
        MethodInfo m = Messages.Find(c.GetType(), "OnPhotonSerializeView", 2);
        if (m == null) return;
        try { m.Invoke(c, new object[] { stream, info }); }
        catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
    }

    void Deserialize(int viewId, object[] data, PhotonPlayer sender)
    {
        if (!views.TryGetValue(viewId, out var v) || v == null) return;
        var stream = new PhotonStream(false, data);
        var info = new PhotonMessageInfo(sender, Time.time, v);
        foreach (Component c in v.ObservedComponents)
        {
            if (c == null) continue;
            if (c is Transform t)
            {
                t.position = (Vector3)stream.ReceiveNext();
                t.rotation = (Quaternion)stream.ReceiveNext();
            }
            else Serialize(c, stream, info);
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    [NonSerialized] int viewIdValue;
    [NonSerialized] internal int ownerId;
    [NonSerialized] public int instantiationId;
    public ViewSynchronization synchronization = ViewSynchronization.Off;
    public List<Component> ObservedComponents = new List<Component>();

    NetworkClient Client => gameObject.world?.network;

    public int viewID
    {
        get => viewIdValue;
        set
        {
            Unregister();
            viewIdValue = value;
            if (value != 0 && Client != null) Client.views[value] = this;
        }
    }

    internal void Unregister()
    {
        if (viewIdValue != 0 && Client != null && Client.views.TryGetValue(viewIdValue, out var v) && ReferenceEquals(v, this)) Client.views.Remove(viewIdValue);
    }

    internal override void OnEngineDestroy() => Unregister();

    public bool isSceneView => ownerId == 0;
    public bool isMine => Client != null && (ownerId == 0 ? Client.IsMaster : Client.InRoom && Client.player.ID == ownerId);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) =>
        Client.SendRPC(this, methodName, target, parameters ?? new object[0]);

    public static PhotonView Find(int viewID) =>
        World.current != null && World.current.network.views.TryGetValue(viewID, out var v) && v != null ? v : null;
    public override string ToString() => "View (" + viewIdValue + ") " + (gameObject != null ? gameObject.name : "GO==null");
}

public static class GameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
    static NetworkClient C => World.current.network;
    public static ServerSettings PhotonServerSettings = new ServerSettings();

    /// <summary>
    /// The gameVersion argument and PhotonServerSettings are ignored here, so every client shares
    /// the rooms of this process; the plug-in passes the version to its server, which keeps clients
    /// of different versions apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion) { C.Connect(); return true; }
    public static PeerState connectionStateDetailed => C.state;
    public static bool insideLobby => C.inLobby;
    public static bool inRoom => C.InRoom;
    public static bool isMasterClient => C.IsMaster;
    public static Room room => C.room;
    public static PhotonPlayer player => C.player;
    public static PhotonPlayer[] playerList => C.room?.players.ToArray() ?? new PhotonPlayer[0];
    public static bool automaticallySyncScene { get => C.autoSync; set => C.autoSync = value; }

    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby) =>
        C.CreateRoom(roomName, isVisible, isOpen, maxPlayers, customRoomProperties, propsToListInLobby);
    public static bool JoinRoom(string roomName) => C.JoinRoom(roomName);
    public static RoomInfo[] GetRoomList() =>
        C.inLobby ? NetworkServer.rooms.Where(r => r.visible && r.players.Count > 0).Select(r => r.Listing()).ToArray() : new RoomInfo[0];

    /// <summary>
    /// The group argument is ignored here; in the plug-in it sets the group that the new object's
    /// views belong to.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) =>
        C.Instantiate(prefabName, position, rotation);
    public static void Destroy(GameObject targetGo) => C.Destroy(targetGo == null ? null : targetGo.GetComponent<PhotonView>());
    public static void Destroy(PhotonView targetView) => C.Destroy(targetView);
    public static void RemoveRPCs(PhotonView targetPhotonView) => C.RemoveRPCs(targetPhotonView);
    public static int AllocateViewID() => C.AllocateViewID();
    public static void UnAllocateViewID(int viewID) => C.allocated.Remove(viewID);

    /// <summary>
    /// Here this only holds back this client's incoming messages until LevelLoaded clears the flag.
    /// As master client with automaticallySyncScene set, the plug-in also writes the level into the
    /// room's properties so that the other players load it, but automaticallySyncScene has no
    /// effect here and the level never reaches other players.
    /// </summary>
    public static void LoadLevel(int levelNumber)
    {
        C.holding = true;
        Application.LoadLevel(levelNumber);
    }
}
