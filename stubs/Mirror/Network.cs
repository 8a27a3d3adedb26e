// Stand-in for Mirror's networking (host mode in one process): identities, spawning, the manager, SyncList and remote peers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    // No weaver runs here: these are markers, and the methods they mark are plain calls.
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public bool requiresAuthority = true; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { }

    public class NetworkConnection
    {
        public NetworkIdentity identity { get; internal set; }
    }

    public class NetworkConnectionToClient : NetworkConnection { }

    public class NetworkIdentity : MonoBehaviour
    {
        internal bool sceneObject;

        public uint netId { get; internal set; }
        public bool isServer { get { return netId != 0 && NetworkServer.active; } }
        public bool isClient { get { return netId != 0 && NetworkClient.active; } }
        public bool isLocalPlayer { get; internal set; }
        public NetworkConnectionToClient connectionToClient { get; internal set; }
        public NetworkBehaviour[] NetworkBehaviours { get { return GetComponents<NetworkBehaviour>().ToArray(); } }

        void OnDestroy()
        {
            NetworkServer.spawned.Remove(netId);
            NetworkClient.spawned.Remove(netId);
        }
    }

    public abstract partial class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity { get { return GetComponent<NetworkIdentity>(); } }
        public uint netId { get { return netIdentity.netId; } }
        public bool isServer { get { return netIdentity && netIdentity.isServer; } }
        public bool isClient { get { return netIdentity && netIdentity.isClient; } }
        public bool isLocalPlayer { get { return netIdentity && netIdentity.isLocalPlayer; } }
        public NetworkConnectionToClient connectionToClient { get { return netIdentity.connectionToClient; } }
        public int ComponentIndex { get { return Array.IndexOf(netIdentity.NetworkBehaviours, this); } }

        public virtual void OnStartClient() { }
    }

    public static class NetworkServer
    {
        static uint nextNetId = 1;

        public static bool active { get; internal set; }
        public static Dictionary<uint, NetworkIdentity> spawned { get; } = new Dictionary<uint, NetworkIdentity>();

        // Gives the object a netId, enters it in both spawned tables and starts it on the server and the (host's) client.
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (!identity)
            {
                Debug.Log("Spawn: " + obj.name + " has no NetworkIdentity");
                return;
            }
            if (identity.netId != 0) return;
            identity.netId = nextNetId++;
            identity.connectionToClient = ownerConnection as NetworkConnectionToClient;
            spawned[identity.netId] = identity;
            NetworkClient.spawned[identity.netId] = identity;
            // Only OnStartClient is called in this stub; Mirror also calls OnStartServer on the
            // server and OnStartLocalPlayer for the local player.
            foreach (NetworkBehaviour behaviour in identity.NetworkBehaviours) Engine.Call(behaviour.OnStartClient);
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (identity)
            {
                spawned.Remove(identity.netId);
                NetworkClient.spawned.Remove(identity.netId);
            }
            UnityEngine.Object.Destroy(obj);
        }

        // Spawns the loaded scene's networked objects that aren't spawned yet.
        public static void SpawnObjects()
        {
            if (!active) return;
            foreach (NetworkIdentity identity in Resources.FindObjectsOfTypeAll<NetworkIdentity>())
                if (identity.netId == 0)
                {
                    identity.sceneObject = true;
                    Spawn(identity.gameObject);
                }
        }

        // Ends the server: what it spawned at run time is destroyed, scene objects are unspawned.
        public static void Shutdown()
        {
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(spawned.Values))
            {
                if (!identity) continue;
                if (identity.sceneObject) identity.netId = 0;
                else UnityEngine.Object.Destroy(identity.gameObject);
            }
            spawned.Clear();
            active = false;
            nextNetId = 1;
        }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
        public static NetworkConnection connection { get; internal set; }
        public static Dictionary<uint, NetworkIdentity> spawned { get; } = new Dictionary<uint, NetworkIdentity>();

        public static void Shutdown()
        {
            spawned.Clear();
            connection = null;
            active = false;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public GameObject playerPrefab;
        public string onlineScene;
        public string offlineScene;

        bool starting;

        void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        // Server and client in this process: the online scene loads, its objects spawn, then the host's player is added.
        public void StartHost()
        {
            NetworkServer.active = true;
            NetworkClient.active = true;
            NetworkClient.connection = new NetworkConnectionToClient();
            starting = true;
            SceneManager.LoadScene(onlineScene);
        }

        // Connects to a host of this process; there is none unless this process hosts.
        public void StartClient()
        {
            if (!NetworkServer.active)
            {
                Debug.Log("Client failed to connect to " + networkAddress + ": no host answered there.");
                SceneManager.LoadScene(offlineScene);
                return;
            }
            NetworkClient.active = true;
            NetworkClient.connection = new NetworkConnectionToClient();
            AddPlayer((NetworkConnectionToClient)NetworkClient.connection, true);
        }

        public void StopHost()
        {
            NetworkServer.Shutdown();
            StopClient();
        }

        public void StopClient()
        {
            NetworkClient.Shutdown();
            SceneManager.LoadScene(offlineScene);
        }

        void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (!starting || scene.name != onlineScene) return;
            starting = false;
            NetworkServer.SpawnObjects();
            AddPlayer((NetworkConnectionToClient)NetworkClient.connection, true);
        }

        internal void AddPlayer(NetworkConnectionToClient connection, bool local)
        {
            GameObject player = Instantiate(playerPrefab);
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>();
            identity.isLocalPlayer = local;
            connection.identity = identity;
            NetworkServer.Spawn(player, connection);
        }
    }

    // A player on another machine, stood in by a client in this process.
    public class RemoteClient
    {
        public NetworkConnectionToClient connection { get; private set; }

        public static RemoteClient Connect()
        {
            if (!NetworkServer.active || !NetworkManager.singleton)
            {
                Debug.Log("Remote client failed to connect: no host is running.");
                return null;
            }
            RemoteClient client = new RemoteClient { connection = new NetworkConnectionToClient() };
            NetworkManager.singleton.AddPlayer(client.connection, false);
            return client;
        }

        // The client calls a Command on one of the server's objects.
        public void Send(NetworkBehaviour target, string commandName, params object[] args)
        {
            MethodInfo method = null;
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == commandName && m.GetParameters().Length == args.Length) method = m;
            CommandAttribute command = method?.GetCustomAttribute<CommandAttribute>();
            if (command == null)
            {
                Debug.Log(commandName + " is not a Command of " + target.GetType().Name);
                return;
            }
            if (command.requiresAuthority && target.connectionToClient != connection)
            {
                Debug.Log(commandName + " refused: this client does not own " + target.name);
                return;
            }
            Engine.Call(() => method.Invoke(target, args));
        }

        public void Disconnect()
        {
            if (connection.identity) NetworkServer.Destroy(connection.identity.gameObject);
            connection.identity = null;
        }
    }

    public class SyncList<T> : IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }
        public delegate void SyncListChanged(Operation op, int itemIndex, T oldItem, T newItem);

        readonly List<T> objects = new List<T>();

        // Raised on every change, each handler on its own.
        public event SyncListChanged Callback;

        void Changed(Operation op, int index, T oldItem, T newItem)
        {
            if (Callback == null) return;
            foreach (Delegate handler in Callback.GetInvocationList())
                Engine.Call(() => ((SyncListChanged)handler)(op, index, oldItem, newItem));
        }

        public int Count { get { return objects.Count; } }
        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return objects[index]; }
            set
            {
                T old = objects[index];
                objects[index] = value;
                Changed(Operation.OP_SET, index, old, value);
            }
        }

        public void Add(T item)
        {
            objects.Add(item);
            Changed(Operation.OP_ADD, objects.Count - 1, default(T), item);
        }

        public void Insert(int index, T item)
        {
            objects.Insert(index, item);
            Changed(Operation.OP_INSERT, index, default(T), item);
        }

        public void RemoveAt(int index)
        {
            T old = objects[index];
            objects.RemoveAt(index);
            Changed(Operation.OP_REMOVEAT, index, old, default(T));
        }

        public bool Remove(T item)
        {
            int index = objects.IndexOf(item);
            if (index < 0) return false;
            RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Changed(Operation.OP_CLEAR, 0, default(T), default(T));
        }

        public int IndexOf(T item) { return objects.IndexOf(item); }
        public bool Contains(T item) { return objects.Contains(item); }
        public void CopyTo(T[] array, int index) { objects.CopyTo(array, index); }
        public IEnumerator<T> GetEnumerator() { return objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return objects.GetEnumerator(); }
    }
}
