// Stand-in for Unity's networking and matchmaker, written from this project's calls. Host and
// client are the one process: every Command and ClientRpc call runs directly, and the
// matchmaker is an in-process list of rooms.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public sealed class ServerAttribute : Attribute { }

    public sealed class ClientAttribute : Attribute { }

    public sealed class ClientRpcAttribute : Attribute { }

    public sealed class CommandAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer { get; internal set; }
        public bool isLocalPlayer { get; internal set; }

        public virtual void OnStartServer() { }

        public virtual void OnStartLocalPlayer() { }
    }

    /// <summary>
    /// Listen returns true without opening a port, unlike Unity's NetworkServer.Listen, which
    /// starts a server on the port and can return false.
    /// </summary>
    public static class NetworkServer
    {
        /// <summary>The host is this process, so there is nothing to open.</summary>
        public static bool Listen(MatchInfo matchInfo, int listenPort) => true;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public string onlineScene;
        public NetworkMatch matchMaker;
        MatchInfo hosted;

        void Awake()
        {
            if (singleton == null)
            {
                singleton = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (singleton != this)
            {
                Destroy(gameObject);
            }
        }

        public void StartMatchMaker()
        {
            if (matchMaker == null) matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        /// <summary>Loads onlineScene, then spawns playerPrefab as this machine's player.</summary>
        public void StartHost(MatchInfo info)
        {
            hosted = info;
            Engine.Load(Engine.SceneIndex(onlineScene), () => Spawn(true));
        }

        /// <summary>Spawns the joining machine's player into the game this process hosts for the match.</summary>
        public void StartClient(MatchInfo info)
        {
            if (hosted != null && hosted.networkId == info.networkId) Spawn(false);
            else Debug.LogError("No host is reachable for match " + (ulong)info.networkId);
        }

        public void StopHost()
        {
            if (hosted != null) NetworkMatch.rooms.RemoveAll(r => r.networkId == hosted.networkId);
            hosted = null;
        }

        void Spawn(bool local)
        {
            var player = Instantiate(playerPrefab).GetComponent<NetworkBehaviour>();
            player.isServer = true;
            player.isLocalPlayer = local;
            player.OnStartServer();
            if (local) player.OnStartLocalPlayer();
        }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public NetworkID networkId { get; }

        public MatchInfo(NetworkID networkId) => this.networkId = networkId;
    }

    public class MatchInfoSnapshot
    {
        public string name { get; }
        public NetworkID networkId { get; }

        public MatchInfoSnapshot(string name, NetworkID networkId)
        {
            this.name = name;
            this.networkId = networkId;
        }
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);

        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal static readonly List<MatchInfoSnapshot> rooms = new List<MatchInfoSnapshot>();
        static ulong lastId;

        /// <summary>
        /// Adds the room and calls back before returning, with ids counting up from 1; Unity's
        /// matchmaker sends a web request and calls back later.
        /// </summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var room = new MatchInfoSnapshot(matchName, (NetworkID)(++lastId));
            rooms.Add(room);
            callback(true, "", new MatchInfo(room.networkId));
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
            => callback(true, "", rooms.Where(r => r.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList());

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var found = rooms.Any(r => r.networkId == netId);
            callback(found, found ? "" : "No such match", found ? new MatchInfo(netId) : null);
        }

        public void DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
            => callback(rooms.RemoveAll(r => r.networkId == netId) > 0, "");
    }
}
