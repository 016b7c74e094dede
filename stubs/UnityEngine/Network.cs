// Stand-in for Unity's legacy networking between game processes on this machine: Network.InitializeServer
// listens on loopback, Network.Connect connects, NetworkView.RPC runs the [RPC] method of the same-named
// object on the other side (Others, All, AllBuffered with replay to a peer that joins later; a trailing
// NetworkMessageInfo filled in), and the connection messages reach the scripts. NetworkViews synchronize
// their object's transform and rigidbody as Unity's observed views do, sent by the process that last set a
// body in motion while everything was at rest (the player who shot). Messages are lines of tab-separated
// fields over TCP.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1, ConnectionFailed = 15 }

    public enum ConnectionTesterStatus
    {
        Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4,
        LimitedNATPunchthroughPortRestricted = 5, LimitedNATPunchthroughSymmetric = 6, NATpunchthroughFullCone = 7,
        NATpunchthroughAddressRestrictedCone = 8,
    }

    public struct NetworkPlayer
    {
        public string ipAddress, guid;
        public int port;
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
        public double timestamp;
    }

    public class NetworkView : Behaviour
    {
        public int group;

        public void RPC(string name, RPCMode mode, params object[] args) => Network.SendRpc(gameObject.name, group, name, mode, args);
    }

    public static class MasterServer
    {
        public static string ipAddress = "127.0.0.1";
        public static int port = 23466;
        public static void UnregisterHost() { }
    }

    public static class Network
    {
        public static string natFacilitatorIP = "127.0.0.1", proxyIP = "127.0.0.1", connectionTesterIP = "127.0.0.1";
        public static int natFacilitatorPort = 50005, proxyPort = 10746, connectionTesterPort = 10737;
        public static bool isMessageQueueRunning = true;

        class Peer
        {
            public TcpClient client;
            public StreamWriter writer;
            public NetworkPlayer player;
        }

        static readonly string guid = Guid.NewGuid().ToString("N").Substring(0, 16);
        static readonly object gate = new object();
        static readonly List<Peer> peers = new List<Peer>();
        static readonly ConcurrentQueue<(Peer from, string[] message)> inbox = new ConcurrentQueue<(Peer, string[])>();
        static readonly List<string[]> buffered = new List<string[]>();
        static readonly HashSet<int> sendingDisabled = new HashSet<int>();
        static TcpListener listener;
        static int listenPort;
        static bool isServer, authority, applyingState;
        static readonly Dictionary<string, string> lastSent = new Dictionary<string, string>();

        public static NetworkPlayer player => new NetworkPlayer { ipAddress = "127.0.0.1", guid = guid, port = listenPort };
        internal static bool Connected { get { lock (gate) return peers.Count > 0; } }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            try
            {
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (SocketException) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
            Network.listenPort = listenPort;
            isServer = true;
            var l = listener;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = l.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    Open(c, "connected");
                }
            }) { IsBackground = true }.Start();
            inbox.Enqueue((null, new[] { "initialized" }));
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string[] IPs, int remotePort)
        {
            new Thread(() =>
            {
                foreach (var ip in IPs)
                {
                    try
                    {
                        var c = new TcpClient();
                        c.Connect(ip, remotePort);
                        Open(c, "joined");
                        return;
                    }
                    catch (Exception) { }
                }
                inbox.Enqueue((null, new[] { "failed" }));
            }) { IsBackground = true }.Start();
            return NetworkConnectionError.NoError;
        }

        // NAT punch-through needs a facilitator that is not rebuilt: the connection fails.
        public static NetworkConnectionError Connect(string GUID)
        {
            inbox.Enqueue((null, new[] { "failed" }));
            return NetworkConnectionError.NoError;
        }

        static void Open(TcpClient c, string how)
        {
            var peer = new Peer { client = c, writer = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
            var ep = (IPEndPoint)c.Client.RemoteEndPoint;
            peer.player = new NetworkPlayer { ipAddress = ep.Address.ToString(), port = ep.Port };
            lock (gate) peers.Add(peer);
            inbox.Enqueue((peer, new[] { how }));
            new Thread(() =>
            {
                try
                {
                    var reader = new StreamReader(c.GetStream(), Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null) inbox.Enqueue((peer, line.Split('\t').Select(Unescape).ToArray()));
                }
                catch (Exception) { }
                inbox.Enqueue((peer, new[] { "closed" }));
            }) { IsBackground = true }.Start();
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        static void Write(Peer peer, string[] fields)
        {
            try { lock (peer) peer.writer.WriteLine(string.Join("\t", fields.Select(Escape))); }
            catch (Exception) { }
        }

        static void SendTo(IEnumerable<Peer> to, string[] fields) { foreach (var p in to.ToList()) Write(p, fields); }
        static List<Peer> Peers() { lock (gate) return peers.ToList(); }

        public static void Disconnect()
        {
            bool was = Connected || listener != null;
            Close();
            if (was) UnityStandIn.Runtime.Broadcast("OnDisconnectedFromServer");
        }

        static void Close()
        {
            foreach (var p in Peers()) p.client.Close();
            lock (gate) peers.Clear();
            listener?.Stop();
            listener = null;
            isServer = authority = false;
            buffered.Clear();
        }

        /// <summary>This machine's answer: a public address when one of its interfaces has one.</summary>
        public static bool HavePublicAddress() =>
            NetworkInterface.GetAllNetworkInterfaces().SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(a => a.Address)
                .Any(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a) && !IsPrivate(a));

        static bool IsPrivate(IPAddress a)
        {
            var b = a.GetAddressBytes();
            return b[0] == 10 || (b[0] == 172 && b[1] >= 16 && b[1] < 32) || (b[0] == 192 && b[1] == 168) || (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] < 128);
        }

        public static ConnectionTesterStatus TestConnection() =>
            HavePublicAddress() ? ConnectionTesterStatus.PublicIPIsConnectable : ConnectionTesterStatus.NATpunchthroughFullCone;
        public static ConnectionTesterStatus TestConnection(bool forceTest) => TestConnection();
        public static ConnectionTesterStatus TestConnectionNAT() => TestConnection();
        public static void SetLevelPrefix(int prefix) { }
        public static void SetSendingEnabled(int group, bool enabled) { if (enabled) sendingDisabled.Remove(group); else sendingDisabled.Add(group); }

        static string Encode(object o) => o switch
        {
            int i => "i" + i.ToString(CultureInfo.InvariantCulture),
            float f => "f" + f.ToString("R", CultureInfo.InvariantCulture),
            bool b => b ? "b1" : "b0",
            _ => "s" + o,
        };

        static object Decode(string s) => s[0] switch
        {
            'i' => int.Parse(s.Substring(1), CultureInfo.InvariantCulture),
            'f' => float.Parse(s.Substring(1), CultureInfo.InvariantCulture),
            'b' => s == "b1",
            _ => s.Substring(1),
        };

        internal static void SendRpc(string objectName, int group, string method, RPCMode mode, object[] args)
        {
            var fields = new[] { "rpc", objectName, method, guid }.Concat(args.Select(Encode)).ToArray();
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered) RunRpc(fields, player);
            if (sendingDisabled.Contains(group)) return;
            if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) buffered.Add(fields);
            SendTo(Peers(), fields);
        }

        static void RunRpc(string[] fields, NetworkPlayer sender)
        {
            var g = GameObject.Find(fields[1]);
            if (g == null) { Debug.LogError("RPC " + fields[2] + " for " + fields[1] + ": no such object"); return; }
            UnityStandIn.Runtime.SendRpc(g, fields[2], fields.Skip(4).Select(Decode).ToArray(), new NetworkMessageInfo { sender = sender, timestamp = Time.time });
        }

        /// <summary>The messages that arrived since the last frame, run at the start of a frame.</summary>
        internal static void Poll()
        {
            while (inbox.TryPeek(out var item))
            {
                var (from, m) = item;
                if ((m[0] == "rpc" || m[0] == "state") && !isMessageQueueRunning) return;
                inbox.TryDequeue(out _);
                switch (m[0])
                {
                    case "initialized": UnityStandIn.Runtime.Broadcast("OnServerInitialized", player); break;
                    case "connected":
                        foreach (var b in buffered) Write(from, b);
                        UnityStandIn.Runtime.Broadcast("OnPlayerConnected", from.player);
                        break;
                    case "joined": UnityStandIn.Runtime.Broadcast("OnConnectedToServer"); break;
                    case "failed": UnityStandIn.Runtime.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed); break;
                    case "closed":
                        bool known;
                        lock (gate) known = peers.Remove(from);
                        if (known) UnityStandIn.Runtime.Broadcast(isServer ? "OnPlayerDisconnected" : "OnDisconnectedFromServer", from.player);
                        break;
                    case "rpc":
                        if (isServer) SendTo(Peers().Where(p => p != from), m); // the server relays to its other clients
                        RunRpc(m, new NetworkPlayer { ipAddress = from.player.ipAddress, guid = m[3], port = from.player.port });
                        break;
                    case "authority": authority = false; break;
                    case "state": ApplyState(m); break;
                }
            }
        }

        // ---- state synchronization of the NetworkViews' rigidbodies ----

        /// <summary>A script set a body in motion: when everything was at rest, this process now sends the state.</summary>
        internal static void Moved(Rigidbody body)
        {
            if (applyingState || authority || !Connected) return;
            if (UnityStandIn.Runtime.Objects.Select(g => g.GetComponent<Rigidbody>()).Any(b => b && b != body && b.velocity.sqrMagnitude > 1e-4f)) return;
            authority = true;
            lastSent.Clear();
            SendTo(Peers(), new[] { "authority" });
        }

        static string F(float f) => f.ToString("R", CultureInfo.InvariantCulture);

        static bool restSent;

        /// <summary>After a frame: the process that has the state sends every body while any moves, all once more
        /// when they come to rest, and then what changed.</summary>
        internal static void Stream()
        {
            if (!authority || !isMessageQueueRunning || sendingDisabled.Contains(0) || !Connected) return;
            var views = UnityStandIn.Runtime.Objects.Where(o => o.activeInHierarchy && o.GetComponent<NetworkView>() && o.GetComponent<Rigidbody>()).ToList();
            bool moving = views.Any(o => o.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0);
            foreach (var g in views)
            {
                var b = g.GetComponent<Rigidbody>();
                Vector3 p = g.transform.position, v = b.velocity, w = b.angularVelocity;
                Quaternion r = g.transform.rotation;
                var fields = new[] { "state", g.name, F(p.x), F(p.y), F(p.z), F(r.x), F(r.y), F(r.z), F(r.w), F(v.x), F(v.y), F(v.z), F(w.x), F(w.y), F(w.z) };
                string key = string.Join(" ", fields.Skip(2).Take(7));
                if (restSent && !moving && lastSent.TryGetValue(g.name, out var last) && last == key) continue;
                lastSent[g.name] = key;
                SendTo(Peers(), fields);
            }
            restSent = !moving;
        }

        static void ApplyState(string[] m)
        {
            var g = GameObject.Find(m[1]);
            var b = g != null ? g.GetComponent<Rigidbody>() : null;
            if (b == null || authority) return;
            float[] f = m.Skip(2).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            applyingState = true;
            g.transform.position = new Vector3(f[0], f[1], f[2]);
            g.transform.rotation = new Quaternion(f[3], f[4], f[5], f[6]);
            b.velocity = new Vector3(f[7], f[8], f[9]);
            b.angularVelocity = new Vector3(f[10], f[11], f[12]);
            applyingState = false;
        }

        internal static void Reset()
        {
            Close();
            lastSent.Clear();
            while (inbox.TryDequeue(out _)) { }
            isMessageQueueRunning = true;
            sendingDisabled.Clear();
        }
    }
}
