// Stand-in for the Photon game server: keeps rooms, the lobby and each room's network objects, and relays
// RPCs and positions between the clients of stubs/Photon. Listens on loopback, on the port in PHOTON_PORT
// (default 5055). One JSON object a line each way.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

class Client
{
    public StreamWriter writer;
    public string name = "";
    public Room room;
    public int actor;
    public bool inLobby;

    public void Send(JsonObject message)
    {
        try { lock (writer) writer.WriteLine(message.ToJsonString()); }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
    }
}

class Room
{
    public string name, level;
    public bool visible, open;
    public int max, nextActor = 1;
    public readonly List<Client> players = new List<Client>();
    public readonly List<JsonObject> objects = new List<JsonObject>();
    public Client master => players[0];
}

static class Server
{
    static readonly object gate = new object();
    static readonly List<Client> clients = new List<Client>();
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

    static void Main()
    {
        // Real Photon speaks its own binary protocol, by default over UDP on port 5055, while this
        // stub reads JSON lines over TCP.
        int port = int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055");
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("photon server listening on 127.0.0.1:" + port);
        while (true)
        {
            var tcp = listener.AcceptTcpClient();
            new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient tcp)
    {
        var c = new Client { writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
        lock (gate) clients.Add(c);
        try
        {
            var reader = new StreamReader(tcp.GetStream());
            string line;
            while ((line = reader.ReadLine()) != null)
                lock (gate) Handle(c, JsonNode.Parse(line).AsObject());
        }
        catch (IOException) { }
        lock (gate)
        {
            Leave(c);
            clients.Remove(c);
        }
        tcp.Close();
    }

    static void Handle(Client c, JsonObject m)
    {
        string room = (string)m["room"];
        switch ((string)m["op"])
        {
            case "hello":
            case "name":
                c.name = (string)m["name"];
                if (c.room != null) Others(c, new JsonObject { ["op"] = "name", ["id"] = c.actor, ["name"] = c.name });
                break;
            case "lobby":
                c.inLobby = true;
                c.Send(new JsonObject { ["op"] = "lobby" });
                c.Send(List());
                break;
            case "create":
                if (rooms.ContainsKey(room)) Fail(c, "create", "a room named " + room + " exists");
                else Join(c, Create(m), true);
                break;
            case "joinorcreate":
                if (!rooms.ContainsKey(room)) Join(c, Create(m), true);
                else TryJoin(c, room);
                break;
            case "join":
                TryJoin(c, room);
                break;
            case "random":
                // A room with a max of 0 is never picked here, while Photon treats a MaxPlayers of
                // 0 as no limit.
                var free = rooms.Values.FirstOrDefault(r => r.open && r.visible && r.players.Count < r.max);
                if (free == null) Fail(c, "random", "no free room");
                else Join(c, free, false);
                break;
            case "leave":
                Leave(c);
                break;
            case "level":
                if (c.room?.master == c) c.room.level = (string)m["level"];
                break;
            case "props":
                if (c.room == null) break;
                c.room.open = (bool)m["open"];
                c.room.visible = (bool)m["visible"];
                Others(c, m);
                ListChanged();
                break;
            case "inst":
                if (c.room == null) break;
                c.room.objects.Add(m);
                Others(c, m);
                break;
            case "destroy":
                if (c.room == null) break;
                c.room.objects.RemoveAll(o => (int)o["owner"] == (int)m["owner"]);
                Others(c, m);
                break;
            case "rpc":
                if (c.room == null) break;
                if ((bool)m["master"]) c.room.master.Send(m);
                else Others(c, m);
                break;
            case "pos":
                if (c.room == null) break;
                var held = c.room.objects.FirstOrDefault(o => (int)o["view"] == (int)m["view"]);
                if (held != null) { held["pos"] = (string)m["pos"]; held["rot"] = (string)m["rot"]; }
                Others(c, m);
                break;
        }
    }

    static Room Create(JsonObject m)
    {
        var r = new Room { name = (string)m["room"], visible = (bool)m["visible"], open = (bool)m["open"], max = (int)m["max"] };
        rooms[r.name] = r;
        return r;
    }

    static void TryJoin(Client c, string name)
    {
        // A max of 0 makes every join fail as full, unlike Photon, where 0 sets no limit.
        if (!rooms.TryGetValue(name, out var r)) Fail(c, "join", "no room named " + name);
        else if (!r.open) Fail(c, "join", name + " is closed");
        else if (r.players.Count >= r.max) Fail(c, "join", name + " is full");
        else Join(c, r, false);
    }

    static void Fail(Client c, string what, string why) => c.Send(new JsonObject { ["op"] = "fail", ["what"] = what, ["msg"] = why });

    static void Join(Client c, Room r, bool created)
    {
        Leave(c);
        c.inLobby = false;
        c.room = r;
        c.actor = r.nextActor++;
        r.players.Add(c);
        c.Send(new JsonObject
        {
            ["op"] = "joined", ["room"] = r.name, ["actor"] = c.actor, ["masterId"] = r.master.actor, ["max"] = r.max,
            ["open"] = r.open, ["visible"] = r.visible, ["level"] = r.level, ["created"] = created,
            ["players"] = new JsonArray(r.players.Select(p => (JsonNode)new JsonObject { ["id"] = p.actor, ["name"] = p.name }).ToArray())
        });
        foreach (var o in r.objects) c.Send(o);
        Others(c, new JsonObject { ["op"] = "enter", ["id"] = c.actor, ["name"] = c.name });
        ListChanged();
    }

    /// <summary>The leaver's objects go; the earliest player left is the master; an empty room is removed.</summary>
    static void Leave(Client c)
    {
        var r = c.room;
        if (r == null) return;
        c.room = null;
        r.players.Remove(c);
        r.objects.RemoveAll(o => (int)o["owner"] == c.actor);
        if (r.players.Count == 0) rooms.Remove(r.name);
        else foreach (var p in r.players) p.Send(new JsonObject { ["op"] = "left", ["id"] = c.actor, ["masterId"] = r.master.actor });
        ListChanged();
    }

    static void Others(Client c, JsonObject m)
    {
        foreach (var p in c.room.players.Where(p => p != c)) p.Send(m);
    }

    static JsonObject List() => new JsonObject
    {
        ["op"] = "list",
        ["rooms"] = new JsonArray(rooms.Values.Select(r => (JsonNode)new JsonObject
            { ["room"] = r.name, ["visible"] = r.visible, ["open"] = r.open, ["count"] = r.players.Count, ["max"] = r.max }).ToArray())
    };

    static void ListChanged()
    {
        foreach (var c in clients.Where(c => c.inLobby)) c.Send(List());
    }
}
