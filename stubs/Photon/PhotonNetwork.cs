// Stand-in for the Photon PUN client library: talks a line-based JSON protocol to the relay server in
// stubs/PhotonServer (its address in the setting PHOTON_SERVER, host:port, default localhost:5055), which
// stands in for every Photon region. Callbacks reach the scripts on the main thread, from the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool isVisible = true, isOpen = true;
    public int maxPlayers;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name { get; internal set; }
}

public class RoomInfo
{
    public string name { get; internal set; }
    public bool visible { get; internal set; }
    public bool open { get; internal set; }
    public virtual int playerCount { get; internal set; }
    public int maxPlayers { get; internal set; }
}

/// <summary>The room this client is in; changing open or visible tells the server.</summary>
public class Room : RoomInfo
{
    public new bool open { get => base.open; set { base.open = value; PhotonNetwork.SendProps(); } }
    public new bool visible { get => base.visible; set { base.visible = value; PhotonNetwork.SendProps(); } }
    public override int playerCount => PhotonNetwork.playerList.Length;
}

public static class PhotonExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
    public static bool autoJoinLobby, autoCleanUpPlayerObjects, automaticallySyncScene;
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    public static bool isMasterClient => inRoom && masterId == player.ID;
    public static PhotonPlayer[] playerList => inRoom ? players.ToArray() : new PhotonPlayer[0];

    internal static readonly PhotonPlayer player = new PhotonPlayer { ID = -1, name = "" };
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static int masterId, lastView, connection;
    static StreamWriter writer;
    static TcpClient tcp;

    public static string playerName
    {
        get => player.name;
        set { player.name = value; Send(new JsonObject { ["op"] = "name", ["name"] = value }); }
    }

    public static RoomInfo[] GetRoomList() => roomList;

    internal static PhotonPlayer Find(int id) => players.FirstOrDefault(p => p.ID == id);

    /// <summary>Every region is the one server that the setting PHOTON_SERVER names.</summary>
    public static void ConnectToRegion(CloudRegionCode region, string appVersion)
    {
        Disconnect();
        string[] address = (Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055").Split(':');
        try { tcp = new TcpClient(address[0], int.Parse(address[1])); }
        catch (SocketException e)
        {
            // A failed connection is only logged and no callback fires, unlike PUN, which reports
            // the failure through OnFailedToConnectToPhoton.
            Debug.Log("photon: cannot connect to " + string.Join(":", address) + ": " + e.Message);
            return;
        }
        int id = ++connection;
        writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        var reader = new StreamReader(tcp.GetStream());
        new Thread(() =>
        {
            string line;
            try { while ((line = reader.ReadLine()) != null) { var m = JsonNode.Parse(line); Engine.Post(() => { if (id == connection) Handle(m); }); } }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            Engine.Post(() => { if (id == connection) Lost(); });
        }) { IsBackground = true }.Start();
        // This stub never sends OnConnectedToPhoton or OnConnectedToMaster, which PUN sends once a
        // connection is made; with autoJoinLobby, the lobby request goes out at once.
        Send(new JsonObject { ["op"] = "hello", ["name"] = player.name, ["region"] = region.ToString(), ["version"] = appVersion });
        if (autoJoinLobby) Send(new JsonObject { ["op"] = "lobby" });
    }

    public static void Disconnect()
    {
        if (tcp == null) return;
        tcp.Close();
        Lost();
    }

    static void Lost()
    {
        connection++;
        tcp = null;
        writer = null;
        LeftRoom();
        Callback("OnDisconnectedFromPhoton");
    }

    static void LeftRoom()
    {
        room = null;
        players.Clear();
        views.Clear();
    }

    static void Send(JsonObject message)
    {
        var w = writer;
        if (w == null) return;
        try { lock (w) w.WriteLine(message.ToJsonString()); }
        catch (IOException) { }
    }

    static JsonObject Options(string name, RoomOptions options) => new JsonObject
    {
        ["room"] = name, ["visible"] = options.isVisible, ["open"] = options.isOpen, ["max"] = options.maxPlayers
    };

    public static void CreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        var m = Options(roomName, options);
        m["op"] = "create";
        Send(m);
    }

    public static void JoinOrCreateRoom(string roomName, RoomOptions options, TypedLobby lobby)
    {
        var m = Options(roomName, options);
        m["op"] = "joinorcreate";
        Send(m);
    }

    public static void JoinRoom(string roomName) => Send(new JsonObject { ["op"] = "join", ["room"] = roomName });
    public static void JoinRandomRoom() => Send(new JsonObject { ["op"] = "random" });

    public static void LeaveRoom()
    {
        if (!inRoom) return;
        // No OnLeftRoom callback follows, unlike PUN, which sends it to the scripts after leaving
        // a room.
        Send(new JsonObject { ["op"] = "leave" });
        LeftRoom();
        if (autoJoinLobby) Send(new JsonObject { ["op"] = "lobby" });
    }

    /// <summary>Loads the level; the master in a room records it, so that joining clients follow.</summary>
    public static void LoadLevel(string level)
    {
        // Handle has no case for a level message, so in this stub clients already in the room do
        // not load the level, while in PUN, with automaticallySyncScene on, they follow at once.
        if (isMasterClient) Send(new JsonObject { ["op"] = "level", ["level"] = level });
        Application.LoadLevel(level);
    }

    internal static void SendProps() => Send(new JsonObject { ["op"] = "props", ["open"] = room.open, ["visible"] = room.visible });

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // The group argument is ignored here, unlike PUN, which places the object in that interest
        // group.
        int view = player.ID * 1000 + ++lastView;
        var go = Spawn(prefabName, position, rotation, view, player.ID);
        Send(new JsonObject { ["op"] = "inst", ["prefab"] = prefabName, ["view"] = view, ["owner"] = player.ID, ["pos"] = Encode(position), ["rot"] = Encode(rotation) });
        return go;
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int view, int owner)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
        var v = go.GetPhotonView() ?? go.AddComponent<PhotonView>();
        v.viewID = view;
        v.ownerId = owner;
        v.networked = true;
        views[view] = v;
        return go;
    }

    /// <summary>No RPC here is buffered on the server, so there is nothing of the player's to remove.</summary>
    public static void RemoveRPCs(PhotonPlayer target) { }

    public static void DestroyPlayerObjects(PhotonPlayer target)
    {
        DestroyLocal(target.ID);
        Send(new JsonObject { ["op"] = "destroy", ["owner"] = target.ID });
    }

    static void DestroyLocal(int owner)
    {
        foreach (var v in views.Values.Where(v => v.ownerId == owner).ToArray()) UnityEngine.Object.Destroy(v.gameObject);
    }

    internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args) =>
        Send(new JsonObject
        {
            ["op"] = "rpc", ["view"] = view.viewID, ["method"] = method, ["master"] = target == PhotonTargets.MasterClient,
            ["args"] = new JsonArray(args.Select(a => (JsonNode)Encode(a)).ToArray())
        });

    internal static void SendPosition(PhotonView view) => Send(new JsonObject
        { ["op"] = "pos", ["view"] = view.viewID, ["pos"] = Encode(view.transform.position), ["rot"] = Encode(view.transform.rotation) });

    static string F(float f) => f.ToString("R", CultureInfo.InvariantCulture);

    /// <summary>RPC arguments as tagged text: int, float, bool, string, Vector3, Quaternion.</summary>
    static string Encode(object a) => a switch
    {
        int i => "i" + i,
        float f => "f" + F(f),
        bool b => b ? "b1" : "b0",
        string s => "s" + s,
        Vector3 v => "v" + F(v.x) + "," + F(v.y) + "," + F(v.z),
        Quaternion q => "q" + F(q.x) + "," + F(q.y) + "," + F(q.z) + "," + F(q.w),
        _ => throw new ArgumentException("photon: cannot send " + a?.GetType())
    };

    static object Decode(string s)
    {
        string body = s.Substring(1);
        float[] n = s[0] == 'v' || s[0] == 'q' ? body.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
        switch (s[0])
        {
            case 'i': return int.Parse(body, CultureInfo.InvariantCulture);
            case 'f': return float.Parse(body, CultureInfo.InvariantCulture);
            case 'b': return body == "1";
            case 'v': return new Vector3(n[0], n[1], n[2]);
            case 'q': return new Quaternion(n[0], n[1], n[2], n[3]);
            default: return body;
        }
    }

    static void Callback(string name, object arg = null) => Engine.SendToAll(name, arg);

    static PhotonPlayer AddPlayer(JsonNode p)
    {
        int id = (int)p["id"];
        var pl = id == player.ID ? player : new PhotonPlayer { ID = id };
        pl.name = (string)p["name"];
        players.Add(pl);
        return pl;
    }

    static void Handle(JsonNode m)
    {
        switch ((string)m["op"])
        {
            case "lobby":
                Callback("OnJoinedLobby");
                break;
            case "list":
                roomList = m["rooms"].AsArray().Select(r => new RoomInfo
                {
                    name = (string)r["room"], visible = (bool)r["visible"], open = (bool)r["open"], playerCount = (int)r["count"], maxPlayers = (int)r["max"]
                }).ToArray();
                Callback("OnReceivedRoomListUpdate");
                break;
            case "joined":
                LeftRoom();
                player.ID = (int)m["actor"];
                masterId = (int)m["masterId"];
                room = new Room { name = (string)m["room"], maxPlayers = (int)m["max"] };
                ((RoomInfo)room).open = (bool)m["open"];
                ((RoomInfo)room).visible = (bool)m["visible"];
                foreach (var p in m["players"].AsArray()) AddPlayer(p);
                if ((bool)m["created"]) Callback("OnCreatedRoom");
                string level = (string)m["level"];
                if (automaticallySyncScene && level != null && level != Application.loadedLevelName) Application.LoadLevel(level);
                Callback("OnJoinedRoom");
                break;
            case "fail":
                // Only a failed random join reaches the scripts; other failures are only logged,
                // unlike PUN, which calls OnPhotonCreateRoomFailed or OnPhotonJoinRoomFailed.
                if ((string)m["what"] == "random") Callback("OnPhotonRandomJoinFailed");
                else Debug.Log("photon: " + (string)m["what"] + " failed: " + (string)m["msg"]);
                break;
            case "enter":
                Callback("OnPhotonPlayerConnected", AddPlayer(m));
                break;
            case "left":
                var gone = Find((int)m["id"]);
                players.Remove(gone);
                if (autoCleanUpPlayerObjects) DestroyLocal(gone.ID);
                Callback("OnPhotonPlayerDisconnected", gone);
                if ((int)m["masterId"] != masterId)
                {
                    masterId = (int)m["masterId"];
                    Callback("OnMasterClientSwitched", Find(masterId));
                }
                break;
            case "name":
                var named = Find((int)m["id"]);
                if (named != null) named.name = (string)m["name"];
                break;
            case "props":
                ((RoomInfo)room).open = (bool)m["open"];
                ((RoomInfo)room).visible = (bool)m["visible"];
                break;
            case "inst":
                var pos = (Vector3)Decode((string)m["pos"]);
                Spawn((string)m["prefab"], pos, (Quaternion)Decode((string)m["rot"]), (int)m["view"], (int)m["owner"]);
                break;
            case "destroy":
                DestroyLocal((int)m["owner"]);
                break;
            case "rpc":
                if (views.TryGetValue((int)m["view"], out var target))
                    target.Execute((string)m["method"], m["args"].AsArray().Select(a => Decode((string)a)).ToArray());
                break;
            case "pos":
                if (views.TryGetValue((int)m["view"], out var moved) && moved)
                {
                    moved.transform.position = (Vector3)Decode((string)m["pos"]);
                    moved.transform.rotation = (Quaternion)Decode((string)m["rot"]);
                }
                break;
        }
    }
}

/// <summary>A network object's identity; a view that nobody instantiated through PhotonNetwork is its holder's own.</summary>
public class PhotonView : MonoBehaviour
{
    internal int viewID, ownerId;
    internal bool networked;
    Vector3 sentPosition;
    Quaternion sentRotation;

    public PhotonPlayer owner => networked ? PhotonNetwork.Find(ownerId) : PhotonNetwork.player;
    public bool isMine => !networked || ownerId == PhotonNetwork.player.ID;

    /// <summary>All runs here at once and on the others; Others only there; MasterClient on the master.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool here = target == PhotonTargets.All || (target == PhotonTargets.MasterClient && (PhotonNetwork.isMasterClient || !networked));
        if (networked && PhotonNetwork.inRoom && !(here && target == PhotonTargets.MasterClient))
            PhotonNetwork.SendRpc(this, methodName, target, parameters);
        if (here) Execute(methodName, parameters);
    }

    internal void Execute(string methodName, object[] parameters)
    {
        foreach (var c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(k => k.Name == methodName && k.IsDefined(typeof(PunRPC)));
            if (m == null) continue;
            var p = m.GetParameters();
            Engine.Guard(() => m.Invoke(c, parameters.Select((a, i) => Convert.ChangeType(a, p[i].ParameterType, CultureInfo.InvariantCulture)).ToArray()));
            return;
        }
        Debug.Log("photon: no [PunRPC] method " + methodName + " on view " + viewID);
    }

    /// <summary>The owner's copy sends its position and rotation when they change.</summary>
    void Update()
    {
        // Every networked view's transform is sent on any frame in which it changed, while PUN
        // sends only what a view's observed components write, at its serialization rate.
        if (!networked || !isMine || !PhotonNetwork.inRoom) return;
        if (transform.position.Equals(sentPosition) && transform.rotation.Equals(sentRotation)) return;
        sentPosition = transform.position;
        sentRotation = transform.rotation;
        PhotonNetwork.SendPosition(this);
    }

    void OnDestroy()
    {
        if (networked && PhotonNetwork.views.TryGetValue(viewID, out var v) && v == this) PhotonNetwork.views.Remove(viewID);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnCreatedRoom() { }
    }
}
