// Stands in for Unity's legacy networking: this process's peer, carrying RPCs, Network.Instantiate,
// view ids, buffered calls and observed state to the other game processes over TCP.
// The sockets are read and written on background threads; every message received is queued and
// handled on the main thread in an engine frame hook, so the game's code runs there.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Network
	{
		// Message kinds. The server relays what a client sends to the other clients it is for, and
		// keeps buffered calls and instantiations for clients that join later.
		private const byte Welcome = 1, Refused = 2, Bye = 3, Call = 4, Spawn = 5, Remove = 6, Unbuffer = 7, State = 8;
		// The mode of an RPC sent to one player.
		private const int Targeted = -1;
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private class Buffered
		{
			internal byte[] message;
			internal int sender;
			internal NetworkViewID view;
			internal int group;
		}

		private static NetworkPeerType peer = NetworkPeerType.Disconnected;
		// This peer's player index: 0 on the server and when not connected, 1 and up on clients.
		private static int me;
		private static int nextPlayer = 1;
		private static int nextViewID = 1;
		private static int attempt;
		private static TcpListener listener;
		private static NetworkConnection server;
		private static List<NetworkConnection> clients = new List<NetworkConnection>();
		private static List<Buffered> buffer = new List<Buffered>();
		private static HashSet<int> sendingDisabled = new HashSet<int>();
		// Calls and instantiations of a group whose sending is off wait here, in order, and go out
		// when it is on again: the level load turns sending off while the server builds the level,
		// and what it makes then (the altar, the food caves) still reaches the clients, whose paused
		// queues keep it until they have loaded the level too.
		private static List<KeyValuePair<int, Action>> held = new List<KeyValuePair<int, Action>>();
		private static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		private static float lastStateTime;
		private static Action hook = Pump;
		private static Dictionary<Type, Dictionary<string, MethodInfo>> rpcs = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly DateTime epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static bool isMessageQueueRunning = true;
		public static float sendRate = 15f;
		public static int maxConnections;

		public static NetworkPeerType peerType
		{
			get { return peer; }
		}

		public static bool isServer
		{
			get { return peer == NetworkPeerType.Server; }
		}

		public static bool isClient
		{
			get { return peer == NetworkPeerType.Client; }
		}

		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(me); }
		}

		// Every peer runs on this machine, so its wall clock is the network's common clock.
		public static double time
		{
			get { return (DateTime.UtcNow - epoch).TotalSeconds; }
		}

		public static NetworkPlayer[] connections
		{
			get
			{
				if (peer == NetworkPeerType.Client)
				{
					return new NetworkPlayer[] { new NetworkPlayer(0) };
				}
				NetworkPlayer[] players = new NetworkPlayer[clients.Count];
				for (int i = 0; i < players.Length; i++)
				{
					players[i] = new NetworkPlayer(clients[i].player);
				}
				return players;
			}
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (peer != NetworkPeerType.Disconnected)
			{
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			TcpListener l = new TcpListener(IPAddress.Any, listenPort);
			try
			{
				l.Start();
			}
			catch (SocketException)
			{
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			listener = l;
			maxConnections = connections;
			peer = NetworkPeerType.Server;
			me = 0;
			Hook();
			new Thread(() => Accept(l)) { IsBackground = true }.Start();
			inbox.Enqueue(() => SendToAll("OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (peer != NetworkPeerType.Disconnected)
			{
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			peer = NetworkPeerType.Connecting;
			me = 0;
			Hook();
			int current = ++attempt;
			new Thread(() =>
			{
				TcpClient client = new TcpClient();
				try
				{
					client.Connect(IP, remotePort);
				}
				catch (SocketException)
				{
					client.Close();
					inbox.Enqueue(() => Failed(current, NetworkConnectionError.ConnectionFailed));
					return;
				}
				inbox.Enqueue(() => Connected(current, client));
			}) { IsBackground = true }.Start();
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string[] IPs, int remotePort)
		{
			if (IPs == null || IPs.Length == 0)
			{
				return NetworkConnectionError.EmptyConnectTarget;
			}
			return Connect(IPs[0], remotePort);
		}

		public static NetworkConnectionError Connect(HostData hostData)
		{
			return Connect(hostData.ip, hostData.port);
		}

		public static void Disconnect()
		{
			Disconnect(200);
		}

		public static void Disconnect(int timeout)
		{
			if (peer == NetworkPeerType.Disconnected)
			{
				return;
			}
			bool connected = peer != NetworkPeerType.Connecting;
			byte[] bye = End(Begin(Bye));
			foreach (NetworkConnection c in clients)
			{
				c.Send(bye);
				c.Close();
			}
			if (server != null)
			{
				server.Send(bye);
				server.Close();
			}
			if (listener != null)
			{
				listener.Stop();
			}
			listener = null;
			clients.Clear();
			attempt++;
			Reset();
			Action dropped;
			while (inbox.TryDequeue(out dropped))
			{
			}
			if (connected)
			{
				inbox.Enqueue(() => SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
			}
		}

		// On the server: ends a client's link; the client hears it was disconnected if told so, and
		// the server gets OnPlayerDisconnected.
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			foreach (NetworkConnection c in clients)
			{
				if (c.player == target.index)
				{
					if (sendDisconnectionNotification)
					{
						c.Send(End(Begin(Bye)));
					}
					NetworkConnection closing = c;
					inbox.Enqueue(() => Ended(closing));
				}
			}
		}

		public static NetworkViewID AllocateViewID()
		{
			return new NetworkViewID(false, me, nextViewID++);
		}

		// The other peers load the same prefab with Resources.Load. Not connected, Unity makes
		// nothing (and logs an error); the callers instantiate locally then.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			if (peer != NetworkPeerType.Server && peer != NetworkPeerType.Client)
			{
				return null;
			}
			int first = nextViewID;
			double now = time;
			GameObject clone = Place((GameObject)prefab, position, rotation, group, me, first);
			nextViewID += Math.Max(1, clone.GetComponentsInChildren<NetworkView>(true).Length);
			BinaryWriter w = Begin(Spawn);
			w.Write(Engine.PrefabPath((GameObject)prefab));
			NetworkWire.Write(w, position);
			NetworkWire.Write(w, rotation);
			w.Write(group);
			w.Write(me);
			w.Write(first);
			w.Write(now);
			byte[] spawn = End(w);
			int owner = me;
			Send(group, () => Deliver(spawn, owner, (int)RPCMode.OthersBuffered, -1, new NetworkViewID(false, owner, first), group));
			Announce(clone, me, now);
			return clone;
		}

		public static void Destroy(NetworkViewID viewID)
		{
			NetworkView view = NetworkView.Find(viewID);
			if (view != null)
			{
				Object.Destroy(view.gameObject);
			}
			if (peer == NetworkPeerType.Server || peer == NetworkPeerType.Client)
			{
				BinaryWriter w = Begin(Remove);
				NetworkWire.Write(w, viewID);
				w.Write(me);
				Deliver(End(w), me, (int)RPCMode.Others, -1, viewID, 0);
			}
		}

		public static void Destroy(GameObject gameObject)
		{
			NetworkView view = gameObject.GetComponent<NetworkView>();
			if (view != null)
			{
				Destroy(view.viewID);
			}
			else
			{
				Object.Destroy(gameObject);
			}
		}

		// Destroys, on every peer, the objects whose views the player allocated.
		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
			{
				if (!view.viewID.scene && view.viewID.owner == playerID.index)
				{
					Destroy(view.viewID);
				}
			}
		}

		// Buffered calls are kept by the server; a client asks the server to drop them.
		public static void RemoveRPCs(NetworkPlayer playerID)
		{
			Unbuffered(0, playerID.index, new NetworkViewID(), 0);
		}

		public static void RemoveRPCs(NetworkViewID viewID)
		{
			Unbuffered(1, 0, viewID, 0);
		}

		public static void RemoveRPCsInGroup(int group)
		{
			Unbuffered(2, 0, new NetworkViewID(), group);
		}

		// View ids are never reused here, so the old and new level's ids stay apart without a prefix.
		public static void SetLevelPrefix(int prefix)
		{
		}

		public static void SetSendingEnabled(int group, bool enabled)
		{
			if (enabled)
			{
				sendingDisabled.Remove(group);
				List<KeyValuePair<int, Action>> waiting = held.FindAll(h => h.Key == group);
				held.RemoveAll(h => h.Key == group);
				foreach (KeyValuePair<int, Action> h in waiting)
				{
					h.Value();
				}
			}
			else
			{
				sendingDisabled.Add(group);
			}
		}

		// All and AllBuffered run here at once as well, as do Server on the server and a call to
		// this peer's own player. Not connected, Unity sends and runs nothing (and logs an error);
		// the callers check peerType first.
		internal static void SendRPC(NetworkView view, string name, int mode, int target, object[] args)
		{
			if (peer != NetworkPeerType.Server && peer != NetworkPeerType.Client)
			{
				return;
			}
			args = args ?? new object[0];
			NetworkViewID id = view.viewID;
			double now = time;
			if (target != me)
			{
				BinaryWriter w = Begin(Call);
				NetworkWire.Write(w, id);
				w.Write(name);
				w.Write(mode);
				w.Write(target);
				w.Write(me);
				w.Write(view.group);
				w.Write(now);
				NetworkWire.Write(w, args);
				byte[] call = End(w);
				int sender = me, group = view.group;
				Send(group, () => Deliver(call, sender, mode, target, id, group));
			}
			if (mode == (int)RPCMode.All || mode == (int)RPCMode.AllBuffered || target == me
				|| (mode == (int)RPCMode.Server && peer == NetworkPeerType.Server))
			{
				Invoke(view, name, args, new NetworkMessageInfo(player, now));
			}
		}

		private static void Send(int group, Action deliver)
		{
			if (sendingDisabled.Contains(group))
			{
				held.Add(new KeyValuePair<int, Action>(group, deliver));
			}
			else
			{
				deliver();
			}
		}

		private static void Hook()
		{
			if (!Engine.FrameHooks.Contains(hook))
			{
				Engine.FrameHooks.Add(hook);
			}
		}

		// Once a frame: handles what arrived (unless the game paused the queue), then sends the
		// observed state of this peer's views sendRate times a second.
		private static void Pump()
		{
			Action next;
			while (isMessageQueueRunning && inbox.TryDequeue(out next))
			{
				next();
			}
			float now = Time.realtimeSinceStartup;
			if ((peer == NetworkPeerType.Client || (peer == NetworkPeerType.Server && clients.Count > 0))
				&& (now - lastStateTime >= 1f / sendRate || now < lastStateTime))
			{
				lastStateTime = now;
				SendStates();
			}
		}

		private static void Accept(TcpListener l)
		{
			try
			{
				while (true)
				{
					TcpClient client = l.AcceptTcpClient();
					inbox.Enqueue(() => Accepted(l, client));
				}
			}
			catch (Exception)
			{
			}
		}

		private static void Accepted(TcpListener l, TcpClient client)
		{
			NetworkConnection c = new NetworkConnection(client);
			if (l != listener || clients.Count >= maxConnections)
			{
				BinaryWriter refusal = Begin(Refused);
				refusal.Write((int)NetworkConnectionError.TooManyConnectedPlayers);
				c.Send(End(refusal));
				c.Close();
				return;
			}
			c.player = nextPlayer++;
			clients.Add(c);
			BinaryWriter w = Begin(Welcome);
			w.Write(c.player);
			c.Send(End(w));
			foreach (Buffered b in buffer)
			{
				c.Send(b.message);
			}
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
			{
				view.lastState = null;
			}
			Listen(c);
			SendToAll("OnPlayerConnected", new NetworkPlayer(c.player));
		}

		private static void Connected(int current, TcpClient client)
		{
			if (current != attempt || peer != NetworkPeerType.Connecting)
			{
				client.Close();
				return;
			}
			server = new NetworkConnection(client);
			Listen(server);
		}

		private static void Failed(int current, NetworkConnectionError error)
		{
			if (current == attempt && peer == NetworkPeerType.Connecting)
			{
				Reset();
				SendToAll("OnFailedToConnect", error);
			}
		}

		private static void Listen(NetworkConnection c)
		{
			c.Start((from, message) => inbox.Enqueue(() => Received(from, message)), from => inbox.Enqueue(() => Ended(from)));
		}

		private static void Ended(NetworkConnection c)
		{
			if (c.closed)
			{
				return;
			}
			c.Close();
			if (peer == NetworkPeerType.Server)
			{
				clients.Remove(c);
				SendToAll("OnPlayerDisconnected", new NetworkPlayer(c.player));
			}
			else if (peer == NetworkPeerType.Connecting)
			{
				Reset();
				SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			}
			else
			{
				Reset();
				SendToAll("OnDisconnectedFromServer", c.bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
			}
		}

		// Engine.Reset: the links close and nothing they left behind is delivered.
		internal static void Shutdown()
		{
			Disconnect();
			Action dropped;
			while (inbox.TryDequeue(out dropped))
			{
			}
		}

		private static void Reset()
		{
			server = null;
			peer = NetworkPeerType.Disconnected;
			me = 0;
			buffer.Clear();
			held.Clear();
		}

		private static void Received(NetworkConnection c, byte[] message)
		{
			if (c.closed)
			{
				return;
			}
			BinaryReader r = new BinaryReader(new MemoryStream(message));
			switch (r.ReadByte())
			{
				case Welcome:
					me = r.ReadInt32();
					peer = NetworkPeerType.Client;
					SendToAll("OnConnectedToServer");
					break;
				case Refused:
					c.Close();
					Reset();
					SendToAll("OnFailedToConnect", (NetworkConnectionError)r.ReadInt32());
					break;
				case Bye:
					c.bye = true;
					break;
				case Call:
					ReceivedRPC(message, r);
					break;
				case Spawn:
					ReceivedSpawn(message, r);
					break;
				case Remove:
					ReceivedDestroy(message, r);
					break;
				case Unbuffer:
					Unbuffered(r.ReadByte(), r.ReadInt32(), NetworkWire.ReadViewID(r), r.ReadInt32());
					break;
				case State:
					ReceivedState(message, r);
					break;
			}
		}

		private static void ReceivedRPC(byte[] message, BinaryReader r)
		{
			NetworkViewID id = NetworkWire.ReadViewID(r);
			string name = r.ReadString();
			int mode = r.ReadInt32();
			int target = r.ReadInt32();
			int sender = r.ReadInt32();
			int group = r.ReadInt32();
			double stamp = r.ReadDouble();
			object[] args = NetworkWire.ReadArray(r);
			if (peer == NetworkPeerType.Server)
			{
				Deliver(message, sender, mode, target, id, group);
				if (mode == Targeted && target != me)
				{
					return;
				}
			}
			NetworkView view = NetworkView.Find(id);
			if (view == null)
			{
				Debug.LogError("View ID " + id + " not found during lookup. Strange behaviour may occur");
				return;
			}
			Invoke(view, name, args, new NetworkMessageInfo(new NetworkPlayer(sender), stamp));
		}

		private static void ReceivedSpawn(byte[] message, BinaryReader r)
		{
			string name = r.ReadString();
			Vector3 position = NetworkWire.ReadVector3(r);
			Quaternion rotation = NetworkWire.ReadQuaternion(r);
			int group = r.ReadInt32();
			int owner = r.ReadInt32();
			int first = r.ReadInt32();
			double stamp = r.ReadDouble();
			if (peer == NetworkPeerType.Server)
			{
				Deliver(message, owner, (int)RPCMode.OthersBuffered, -1, new NetworkViewID(false, owner, first), group);
			}
			GameObject prefab = Resources.Load(name) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("Network.Instantiate: no prefab named " + name);
				return;
			}
			Announce(Place(prefab, position, rotation, group, owner, first), owner, stamp);
		}

		private static void ReceivedDestroy(byte[] message, BinaryReader r)
		{
			NetworkViewID id = NetworkWire.ReadViewID(r);
			int sender = r.ReadInt32();
			if (peer == NetworkPeerType.Server)
			{
				Deliver(message, sender, (int)RPCMode.Others, -1, id, 0);
			}
			NetworkView view = NetworkView.Find(id);
			if (view != null)
			{
				Object.Destroy(view.gameObject);
			}
		}

		private static void ReceivedState(byte[] message, BinaryReader r)
		{
			NetworkViewID id = NetworkWire.ReadViewID(r);
			int sender = r.ReadInt32();
			double stamp = r.ReadDouble();
			byte[] data = r.ReadBytes(r.ReadInt32());
			if (peer == NetworkPeerType.Server)
			{
				Deliver(message, sender, (int)RPCMode.Others, -1, id, 0);
			}
			NetworkView view = NetworkView.Find(id);
			if (view != null && !view.isMine)
			{
				Serialize(view, new BitStream(data), new NetworkMessageInfo(new NetworkPlayer(sender), stamp));
			}
		}

		// A client sends what it sends to the server. The server sends a message on to the clients
		// it is for (all but the sender, or the one target), and keeps it if it is buffered.
		private static void Deliver(byte[] message, int sender, int mode, int target, NetworkViewID view, int group)
		{
			if (peer == NetworkPeerType.Client)
			{
				server.Send(message);
				return;
			}
			foreach (NetworkConnection c in clients)
			{
				if (c.player != sender && (mode == Targeted ? c.player == target : mode != (int)RPCMode.Server))
				{
					c.Send(message);
				}
			}
			if (mode == (int)RPCMode.OthersBuffered || mode == (int)RPCMode.AllBuffered)
			{
				buffer.Add(new Buffered { message = message, sender = sender, view = view, group = group });
			}
		}

		// Drops buffered calls (and instantiations) by sender (0), view (1) or group (2).
		private static void Unbuffered(byte by, int sender, NetworkViewID view, int group)
		{
			if (peer == NetworkPeerType.Client)
			{
				BinaryWriter w = Begin(Unbuffer);
				w.Write(by);
				w.Write(sender);
				NetworkWire.Write(w, view);
				w.Write(group);
				server.Send(End(w));
				return;
			}
			buffer.RemoveAll(b => by == 0 ? b.sender == sender : by == 1 ? b.view == view : b.group == group);
		}

		// Clones the prefab and names its views first, first + 1, ... in the order of
		// GetComponentsInChildren, the same on every peer.
		private static GameObject Place(GameObject prefab, Vector3 position, Quaternion rotation, int group, int owner, int first)
		{
			GameObject clone = (GameObject)Object.Instantiate(prefab, position, rotation);
			NetworkView[] views = clone.GetComponentsInChildren<NetworkView>(true);
			for (int i = 0; i < views.Length; i++)
			{
				views[i].viewID = new NetworkViewID(false, owner, first + i);
				views[i].group = group;
			}
			return clone;
		}

		private static void Announce(GameObject clone, int owner, double stamp)
		{
			NetworkMessageInfo info = new NetworkMessageInfo(new NetworkPlayer(owner), stamp);
			foreach (MonoBehaviour behaviour in clone.GetComponentsInChildren<MonoBehaviour>(false))
			{
				if (behaviour != null)
				{
					Message(behaviour, "OnNetworkInstantiate", info);
				}
			}
		}

		private static void SendStates()
		{
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
			{
				if (view.stateSynchronization == NetworkStateSynchronization.Off || !view.enabled || !view.isMine
					|| sendingDisabled.Contains(view.group))
				{
					continue;
				}
				double now = time;
				BitStream stream = new BitStream();
				if (!Serialize(view, stream, new NetworkMessageInfo(player, now)))
				{
					continue;
				}
				byte[] data = stream.ToArray();
				if (view.stateSynchronization == NetworkStateSynchronization.ReliableDeltaCompressed && view.lastState != null
					&& data.AsSpan().SequenceEqual(view.lastState))
				{
					continue;
				}
				view.lastState = data;
				BinaryWriter w = Begin(State);
				NetworkWire.Write(w, view.viewID);
				w.Write(me);
				w.Write(now);
				w.Write(data.Length);
				w.Write(data);
				Deliver(End(w), me, (int)RPCMode.Others, -1, view.viewID, view.group);
			}
		}

		// The observed component writes or reads its state in OnSerializeNetworkView.
		private static bool Serialize(NetworkView view, BitStream stream, NetworkMessageInfo info)
		{
			MonoBehaviour observed = view.observed as MonoBehaviour;
			if (observed == null)
			{
				return false;
			}
			Message(observed, "OnSerializeNetworkView", stream, info);
			return true;
		}

		// An RPC runs on every script of the view's object that has an [RPC] method of that name.
		private static void Invoke(NetworkView view, string name, object[] args, NetworkMessageInfo info)
		{
			bool found = false;
			foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
			{
				MethodInfo method = FindRPC(behaviour.GetType(), name);
				if (method != null)
				{
					found = true;
					Run(behaviour, method, args, info);
				}
			}
			if (!found)
			{
				Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + view.gameObject.name + "'");
			}
		}

		private static MethodInfo FindRPC(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!rpcs.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				rpcs[type] = methods;
			}
			MethodInfo found;
			if (!methods.TryGetValue(name, out found))
			{
				for (Type t = type; found == null && t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(Members))
					{
						if (m.Name == name && m.IsDefined(typeof(RPC), true))
						{
							found = m;
							break;
						}
					}
				}
				methods[name] = found;
			}
			return found;
		}

		// Sends a message to every script of the active objects, as Unity sends its network messages.
		private static void SendToAll(string name, params object[] args)
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType(typeof(MonoBehaviour)))
			{
				if (behaviour != null)
				{
					Message(behaviour, name, args);
				}
			}
		}

		// Calls the script's method of that name, with the arguments or with none.
		private static void Message(MonoBehaviour behaviour, string name, params object[] args)
		{
			for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Members))
				{
					int count = m.GetParameters().Length;
					if (m.Name == name && (count == args.Length || count == 0))
					{
						Run(behaviour, m, count == 0 ? new object[0] : args, new NetworkMessageInfo());
						return;
					}
				}
			}
		}

		// Calls the method with the arguments fitted to its parameters, and the info last when it
		// takes one more; a coroutine is started. An exception is logged, as Unity does.
		private static void Run(MonoBehaviour behaviour, MethodInfo method, object[] args, NetworkMessageInfo info)
		{
			ParameterInfo[] parameters = method.GetParameters();
			bool withInfo = parameters.Length == args.Length + 1 && parameters[args.Length].ParameterType == typeof(NetworkMessageInfo);
			if (parameters.Length != args.Length && !withInfo)
			{
				Debug.LogError(method.Name + " takes " + parameters.Length + " arguments but was sent " + args.Length);
				return;
			}
			object[] values = new object[parameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				values[i] = Fit(args[i], parameters[i].ParameterType);
			}
			if (withInfo)
			{
				values[args.Length] = info;
			}
			object result;
			try
			{
				result = method.Invoke(behaviour, values);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
			{
				behaviour.StartCoroutine(routine);
			}
		}

		private static object Fit(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, value);
			}
			return System.Convert.ChangeType(value, type);
		}

		private static BinaryWriter Begin(byte kind)
		{
			BinaryWriter w = new BinaryWriter(new MemoryStream());
			w.Write(kind);
			return w;
		}

		private static byte[] End(BinaryWriter w)
		{
			return ((MemoryStream)w.BaseStream).ToArray();
		}
	}
}
