// Stand-in for Unity's legacy networking (Network, NetworkView RPCs, Network.Instantiate) and its
// master server client, over plain loopback TCP between game processes on this machine. The server
// relays every call; incoming calls run in the frame loop while isMessageQueueRunning is true.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	public struct NetworkPlayer
	{
		internal int index;
		public NetworkPlayer(int index) { this.index = index; }
		public override string ToString() => index.ToString();
	}

	public struct NetworkViewID { }

	public class HostData
	{
		public string[] ip;
		public int port;
	}

	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }
	public enum ConnectionTesterStatus { Error = -2, Undetermined = -1, PublicIPIsConnectable = 0 }
	public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1, ConnectionFailed = 15 }
	public enum NetworkDisconnection { LostConnection = 20 }

	public class NetworkView : Behaviour
	{
		/// <summary>
		/// Targets the view by its GameObject name, found with GameObject.Find on the receiving
		/// side, not by NetworkViewID as Unity does, so calls for views on objects sharing a name
		/// all go to the first object found.
		/// </summary>
		public void RPC(string name, RPCMode mode, params object[] args) => Network.Send(new Network.Msg { view = gameObject.name, method = name, mode = (int)mode, args = args });
		public void RPC(string name, NetworkPlayer target, params object[] args) => Network.Send(new Network.Msg { view = gameObject.name, method = name, mode = -1, target = target.index, args = args });
	}

	public static class Network
	{
		internal class Msg { public int kind, mode, target, from; public string view = string.Empty, method = string.Empty; public object[] args = new object[0]; }
		class Peer { public TcpClient tcp; public BinaryWriter w; public int id; }
		const int Rpc = 0, Welcome = 1, Accept = 2, Closed = 3;

		public static string connectionTesterIP = string.Empty;
		public static int connectionTesterPort;
		public static bool isMessageQueueRunning = true;
		public static NetworkPlayer player;
		public static bool isServer, isClient;
		internal static int listenPort;
		static bool sending = true;
		static TcpListener listener;
		static Dictionary<int, Peer> clients = new Dictionary<int, Peer>();
		static Peer server;
		static int nextId;
		static List<Msg> buffer = new List<Msg>();
		static ConcurrentQueue<(Peer, Msg)> inbox = new ConcurrentQueue<(Peer, Msg)>();
		internal static List<Action> events = new List<Action>();

		public static bool HavePublicAddress() => false;
		/// <summary>
		/// Each call gives the same empty value, unlike Unity, which hands out a distinct view ID
		/// on each call.
		/// </summary>
		public static NetworkViewID AllocateViewID() => new NetworkViewID();
		/// <summary>
		/// The group argument is ignored, so turning sending off stops every group, while Unity
		/// switches only the given group.
		/// </summary>
		public static void SetSendingEnabled(int group, bool enabled) => sending = enabled;

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			try
			{
				// Listens on loopback only and ignores the connection limit and useNat, while
				// Unity's server accepts connections on the machine's network interfaces up to
				// that limit.
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Start();
			}
			catch (SocketException e)
			{
				Debug.Log("Failed to initialize network interface: " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			Network.listenPort = listenPort;
			isServer = true;
			player = new NetworkPlayer(0);
			nextId = 1;
			var l = listener;
			var q = inbox;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						var peer = Open(l.AcceptTcpClient());
						q.Enqueue((peer, new Msg { kind = Accept }));
						Listen(peer, q);
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			events.Add(() => Engine.Broadcast("OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData host)
		{
			try
			{
				var tcp = new TcpClient();
				// Connects synchronously, so a refused connection is known before returning and
				// comes back both as the return value and as OnFailedToConnect; Unity connects in
				// the background and reports such a failure through the event later.
				tcp.Connect(host.ip[0], host.port);
				server = Open(tcp);
				isClient = true;
				Listen(server, inbox);
				return NetworkConnectionError.NoError;
			}
			catch (SocketException)
			{
				events.Add(() => Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
				return NetworkConnectionError.ConnectionFailed;
			}
		}

		/// <summary>Answers Error until something listens at the connection tester's address.</summary>
		public static ConnectionTesterStatus TestConnection()
		{
			try
			{
				using var tcp = new TcpClient();
				// Blocks for up to two seconds; Unity's TestConnection returns Undetermined at
				// first and must be polled until the test finishes.
				return tcp.ConnectAsync(connectionTesterIP, connectionTesterPort).Wait(2000) ? ConnectionTesterStatus.PublicIPIsConnectable : ConnectionTesterStatus.Error;
			}
			catch (Exception) { return ConnectionTesterStatus.Error; }
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			var clone = Object.Instantiate(prefab, position, rotation);
			Send(new Msg { view = prefab.name, method = "\0instantiate", mode = (int)RPCMode.OthersBuffered, args = new object[] { position, rotation } });
			return clone;
		}

		static Peer Open(TcpClient tcp) => new Peer { tcp = tcp, w = new BinaryWriter(tcp.GetStream()) };

		static void Listen(Peer peer, ConcurrentQueue<(Peer, Msg)> q)
		{
			new Thread(() =>
			{
				var r = new BinaryReader(peer.tcp.GetStream());
				try { while (true) q.Enqueue((peer, Read(r))); }
				catch (Exception) { q.Enqueue((peer, new Msg { kind = Closed })); }
			}) { IsBackground = true }.Start();
		}

		internal static void Send(Msg m)
		{
			m.from = player.index;
			bool all = m.mode == (int)RPCMode.All || m.mode == (int)RPCMode.AllBuffered;
			if (isServer) Route(m, 0);
			else
			{
				if (all || m.mode == -1 && m.target == player.index) Execute(m);
				if (isClient && sending && !(m.mode == -1 && m.target == player.index)) Write(server, m);
			}
		}

		static void Route(Msg m, int from)
		{
			bool all = m.mode == (int)RPCMode.All || m.mode == (int)RPCMode.AllBuffered;
			bool others = m.mode == (int)RPCMode.Others || m.mode == (int)RPCMode.OthersBuffered;
			if (m.mode == (int)RPCMode.Server || all || others && from != 0 || m.mode == -1 && m.target == 0) Execute(m);
			foreach (var c in clients.Values.ToList())
				if (c.id != from && (all || others || m.mode == -1 && m.target == c.id)) Write(c, m);
			if (m.mode == (int)RPCMode.AllBuffered || m.mode == (int)RPCMode.OthersBuffered) buffer.Add(m);
		}

		static void Execute(Msg m)
		{
			if (m.method == "\0instantiate")
			{
				Object.Instantiate(Engine.prefabs.First(p => p.name == m.view), (Vector3)m.args[0], (Quaternion)m.args[1]);
				return;
			}
			var go = GameObject.Find(m.view);
			if (go == null) Debug.Log("Couldn't invoke RPC function '" + m.method + "' because the networkView '" + m.view + "' doesn't exist");
			else Engine.SendMessage(go, m.method, m.args);
		}

		internal static void Poll()
		{
			var now = events;
			events = new List<Action>();
			foreach (var e in now) e();
			while (isMessageQueueRunning && inbox.TryDequeue(out var item))
			{
				var (peer, m) = item;
				switch (m.kind)
				{
					case Accept:
						peer.id = nextId++;
						clients[peer.id] = peer;
						Write(peer, new Msg { kind = Welcome, target = peer.id });
						foreach (var b in buffer) Write(peer, b);
						Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.id));
						break;
					case Welcome:
						player = new NetworkPlayer(m.target);
						Engine.Broadcast("OnConnectedToServer");
						break;
					case Closed:
						if (isServer && clients.Remove(peer.id)) Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.id));
						else if (isClient && peer == server)
						{
							isClient = false;
							Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
						}
						break;
					default:
						if (isServer) Route(m, peer.id); else Execute(m);
						break;
				}
			}
		}

		/// <summary>Closes every connection and forgets the session (end of the run, or a fresh engine).</summary>
		internal static void Shutdown()
		{
			listener?.Stop();
			foreach (var c in clients.Values) c.tcp.Close();
			server?.tcp.Close();
			MasterServer.Close();
			listener = null;
			server = null;
			clients = new Dictionary<int, Peer>();
			buffer = new List<Msg>();
			inbox = new ConcurrentQueue<(Peer, Msg)>();
			events = new List<Action>();
			isServer = isClient = false;
			isMessageQueueRunning = sending = true;
			player = new NetworkPlayer(0);
			connectionTesterIP = string.Empty;
		}

		static void Write(Peer p, Msg m)
		{
			lock (p)
			{
				try
				{
					var w = p.w;
					w.Write((byte)m.kind); w.Write(m.view); w.Write(m.method);
					w.Write(m.mode); w.Write(m.target); w.Write(m.from); w.Write(m.args.Length);
					foreach (var a in m.args)
						switch (a)
						{
							case int i: w.Write('i'); w.Write(i); break;
							case float f: w.Write('f'); w.Write(f); break;
							case bool b: w.Write('b'); w.Write(b); break;
							case string s: w.Write('s'); w.Write(s); break;
							case Vector3 v: w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
							case Quaternion q: w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
							case NetworkPlayer n: w.Write('p'); w.Write(n.index); break;
							// A NetworkViewID argument, among others, falls here and arrives as
							// null, whereas Unity's RPCs carry NetworkViewID values.
							default: w.Write('n'); break;
						}
					w.Flush();
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
			}
		}

		static Msg Read(BinaryReader r)
		{
			var m = new Msg { kind = r.ReadByte(), view = r.ReadString(), method = r.ReadString(), mode = r.ReadInt32(), target = r.ReadInt32(), from = r.ReadInt32() };
			m.args = new object[r.ReadInt32()];
			for (int i = 0; i < m.args.Length; i++)
				m.args[i] = r.ReadChar() switch
				{
					'i' => r.ReadInt32(),
					'f' => r.ReadSingle(),
					'b' => r.ReadBoolean(),
					's' => r.ReadString(),
					'v' => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
					'q' => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
					'p' => new NetworkPlayer(r.ReadInt32()),
					_ => (object)null,
				};
			return m;
		}
	}

	/// <summary>Client of the master server stand-in (stubs/MasterServer): one line a request.</summary>
	public static class MasterServer
	{
		public static string ipAddress = string.Empty;
		public static int port = 23466;
		static TcpClient registration;
		static HostData[] hosts = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			Close();
			registration = Ask("REGISTER\t" + gameTypeName + "\t" + gameName + "\t" + comment + "\t" + Network.listenPort, reader => reader.ReadLine() == "OK"
				? MasterServerEvent.RegistrationSucceeded : MasterServerEvent.RegistrationFailedNoServer);
		}

		public static void RequestHostList(string gameTypeName)
		{
			Ask("LIST\t" + gameTypeName, reader =>
			{
				var list = new List<HostData>();
				for (string line; (line = reader.ReadLine()) != null && line != "END";)
				{
					var f = line.Split('\t');
					list.Add(new HostData { ip = new[] { f[0] }, port = int.Parse(f[1]) });
				}
				hosts = list.ToArray();
				return MasterServerEvent.HostListReceived;
			})?.Close();
		}

		public static HostData[] PollHostList() => hosts;

		static TcpClient Ask(string request, Func<StreamReader, MasterServerEvent> answer)
		{
			try
			{
				var tcp = new TcpClient();
				tcp.Connect(ipAddress, port);
				var stream = tcp.GetStream();
				new StreamWriter(stream) { AutoFlush = true }.WriteLine(request);
				var e = answer(new StreamReader(stream));
				Network.events.Add(() => Engine.Broadcast("OnMasterServerEvent", e));
				return tcp;
			}
			catch (Exception ex) when (ex is SocketException || ex is IOException)
			{
				Network.events.Add(() => Engine.Broadcast("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
				return null;
			}
		}

		internal static void Close()
		{
			registration?.Close();
			registration = null;
			hosts = new HostData[0];
		}
	}
}
