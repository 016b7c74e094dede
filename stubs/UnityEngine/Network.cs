// Stand-in for Unity's legacy networking (Network, NetworkView.RPC, MasterServer). Without a connection an
// RPC to RPCMode.All / AllBuffered runs here only and one to Others goes nowhere.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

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

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered)
                UnityStandIn.Runtime.SendRpc(gameObject, name, args, new NetworkMessageInfo { sender = Network.player });
        }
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

        public static NetworkPlayer player => new NetworkPlayer { ipAddress = "127.0.0.1", guid = "0", port = 0 };
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) => NetworkConnectionError.NoError;
        public static NetworkConnectionError Connect(string[] IPs, int remotePort) => NetworkConnectionError.ConnectionFailed;
        public static NetworkConnectionError Connect(string GUID) => NetworkConnectionError.ConnectionFailed;
        public static void Disconnect() { }
        public static bool HavePublicAddress() => false;
        public static ConnectionTesterStatus TestConnection() => ConnectionTesterStatus.PublicIPIsConnectable;
        public static ConnectionTesterStatus TestConnection(bool forceTest) => TestConnection();
        public static ConnectionTesterStatus TestConnectionNAT() => TestConnection();
        public static void SetLevelPrefix(int prefix) { }
        public static void SetSendingEnabled(int group, bool enabled) { }
    }
}
