// Stand-in for UnityEngine.Network (Unity 4 legacy networking): copies of the game on this machine talk over TCP on loopback, with length-prefixed binary messages.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static partial class Player
	{
		// While a game is hosted or joined, frames keep pace with the wall clock, so two running copies stay in step.
		public static bool networkPace = true;
	}

	public static class Network
	{
		internal const int ToOthers = -1, ToServer = -3;
		const byte Welcome = 1, Refuse = 2, Rpc = 3, Spawn = 4, State = 5, Bye = 6, Event = 100, Closed = 101;
		// Messages carry the sender's loaded level; one for a level this copy has not loaded yet waits (up to HoldSeconds) until it has.
		const double HoldSeconds = 5, ConnectTimeout = 5, CloseTimeout = 2;

		class Peer
		{
			public TcpClient tcp;
			public NetworkStream stream;
			public int index;
			public bool dead;
			public double closeBy;
			public MemoryStream data = new MemoryStream();
		}

		class Msg
		{
			public byte kind;
			public string level, name;
			public int sender, target;
			public byte[] raw;
			public BinaryReader body;
			public Peer from;
			public object arg;
			public double arrived;
		}

		static Stopwatch wall = Stopwatch.StartNew();
		static TcpListener listener;
		static List<Peer> peers = new List<Peer>(), closing = new List<Peer>();
		static Peer joining;
		static Task connectTask;
		static double connectStart, sendTimer, paced = -1;
		static bool server, client;
		static int me, maxConnections, nextPlayer = 1, nextView;
		static Queue<Msg> inbox = new Queue<Msg>();
		static List<NetworkView> views = new List<NetworkView>();
		static Dictionary<NetworkView, int[]> made = new Dictionary<NetworkView, int[]>(ReferenceEqualityComparer.Instance);
		static Dictionary<int, NetworkView> byId = new Dictionary<int, NetworkView>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		public static float sendRate = 15f;
		public static string connectionTesterIP = "127.0.0.1";
		public static int connectionTesterPort = 10737;

		[ModuleInitializer]
		internal static void Init()
		{
			Player.FrameHook += Pump;
			Player.ResetHook += Shutdown;
		}

		public static bool isServer { get { return server; } }
		public static double time { get { return wall.Elapsed.TotalSeconds; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(me); } }
		public static NetworkPlayer[] connections { get { return peers.ConvertAll(p => new NetworkPlayer(p.index)).ToArray(); } }
		/// <summary>
		/// Always false here; Unity answers from the machine's own network interfaces.
		/// </summary>
		public static bool HavePublicAddress() { return false; }

		// Plain: no outside tester; a game hosted here is reachable, otherwise no server is started.
		public static ConnectionTesterStatus TestConnection()
		{
			return server ? ConnectionTesterStatus.PublicIPIsConnectable : ConnectionTesterStatus.PublicIPNoServerStarted;
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (server || client || joining != null) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			try
			{
				// Listens on loopback only, so only copies on this machine can join, and useNat is
				// never read; Unity listens on every interface and can use NAT punchthrough.
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
			}
			catch (SocketException)
			{
				listener = null;
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			server = true;
			me = 0;
			nextPlayer = 1;
			maxConnections = connections;
			Enqueue(new Msg { kind = Event, name = "OnServerInitialized" });
			return NetworkConnectionError.NoError;
		}

		// Connects in the background; OnConnectedToServer or OnFailedToConnect(error) follows in a later frame.
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			if (server || client || joining != null) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
			joining = new Peer { tcp = new TcpClient() };
			try { connectTask = joining.tcp.ConnectAsync(IP.Trim(), remotePort); }
			catch (Exception e) { connectTask = Task.FromException(e); }
			connectStart = time;
			return NetworkConnectionError.NoError;
		}

		// Says goodbye to every peer (the other side gets OnPlayerDisconnected) and drops what has not been handled yet.
		public static void Disconnect()
		{
			if (joining != null) Close(joining);
			joining = null;
			foreach (Peer p in peers)
			{
				Send(p, Header(Bye, 0));
				try { p.tcp.Client.Shutdown(SocketShutdown.Send); } catch (Exception) { }
				p.closeBy = time + CloseTimeout;
				closing.Add(p);
			}
			peers.Clear();
			if (listener != null) listener.Stop();
			listener = null;
			// No OnDisconnectedFromServer reaches this copy's scripts, though Unity sends it to
			// them when a copy disconnects.
			server = client = false;
			inbox.Clear();
		}

		// Instantiates here with fresh view IDs and tells the others to instantiate the prefab registered under the same Resources path.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			string path = PathOf(prefab);
			Object copy = Object.Instantiate(prefab, position, rotation);
			BinaryWriter w = Header(Spawn, ToOthers);
			w.Write(path ?? "");
			Write(w, position);
			Write(w, rotation);
			NetworkView[] vs = ObjectOf(copy).GetComponentsInChildren<NetworkView>(true);
			w.Write(vs.Length);
			foreach (NetworkView v in vs)
			{
				int id = ((me + 1) << 20) + ++nextView;
				Allocate(v, id, me);
				w.Write(id);
			}
			// A prefab with no registered Resources path is made only on this copy, and the group
			// argument is never used; Unity instantiates the prefab on every connected copy.
			if (path != null) Route(w, ToOthers, me);
			return copy;
		}

		// ---- views ----

		internal static void Register(NetworkView v) { views.Add(v); }
		static GameObject ObjectOf(Object o) { return o is Component ? ((Component)o).gameObject : o as GameObject; }

		static void Allocate(NetworkView v, int id, int owner)
		{
			made[v] = new int[] { id, owner };
			byId[id] = v;
		}

		// A scene view (not made by Network.Instantiate) is named by its object's path of names from the root plus its index
		// among that object's NetworkViews, hashed (FNV-1a) into the negative numbers; made views count up from 2^20.
		internal static int IdOf(NetworkView v)
		{
			int[] m;
			if (made.TryGetValue(v, out m)) return m[0];
			string path = "#" + Array.IndexOf(v.gameObject.GetComponents<NetworkView>(), v);
			for (Transform t = v.transform; (object)t != null; t = t.parent) path = "/" + t.name + path;
			uint h = 2166136261;
			foreach (char c in path) { h ^= c; h *= 16777619; }
			return (int)(h | 0x80000000);
		}

		// Scene views belong to the server (and to anyone not connected); made views to the player who made them.
		internal static bool IsMine(NetworkView v)
		{
			int[] m;
			return made.TryGetValue(v, out m) ? m[1] == me : !client;
		}

		internal static NetworkPlayer OwnerOf(NetworkView v)
		{
			int[] m;
			return new NetworkPlayer(made.TryGetValue(v, out m) ? m[1] : 0);
		}

		static NetworkView FindView(int id)
		{
			NetworkView v;
			if (byId.TryGetValue(id, out v) && !v._destroyed) return v;
			views.RemoveAll(x => x._destroyed);
			foreach (NetworkView s in views)
				if (id < 0 && !s._go._isAsset && !made.ContainsKey(s) && IdOf(s) == id) return s;
			return null;
		}

		static string PathOf(Object prefab)
		{
			GameObject go = ObjectOf(prefab);
			foreach (KeyValuePair<string, Object> kv in Player.resources)
				if (ReferenceEquals(kv.Value, prefab) || ReferenceEquals(ObjectOf(kv.Value), go)) return kv.Key;
			return null;
		}

		// ---- RPCs ----

		internal static void SendRpc(NetworkView view, string name, int target, object[] args)
		{
			if (!server && !client) return;
			BinaryWriter w = Header(Rpc, target);
			w.Write(IdOf(view));
			w.Write(name);
			w.Write(args.Length);
			foreach (object a in args)
				if (!WriteArg(w, a)) return;
			bool onlyHere = target == me || target == ToServer && server;
			if (onlyHere) Invoke(view, name, args, new NetworkMessageInfo(player));
			else Route(w, target, me);
		}

		// The game's RPCs send ints and strings only; an RPC with another argument is not sent.
		static bool WriteArg(BinaryWriter w, object a)
		{
			if (a is int) { w.Write('i'); w.Write((int)a); }
			else if (a is string || a == null) { w.Write('s'); w.Write((string)a ?? ""); }
			else return false;
			return true;
		}

		static object ReadArg(BinaryReader r)
		{
			if (r.ReadChar() == 'i') return r.ReadInt32();
			return r.ReadString();
		}

		// Calls the method of that name on every script of the view's object; a trailing NetworkMessageInfo parameter gets the info.
		static void Invoke(NetworkView view, string name, object[] args, NetworkMessageInfo info)
		{
			foreach (Component c in view.gameObject._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				MethodInfo m = (object)b == null || b._destroyed ? null : Method(b.GetType(), name, args.Length);
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					object a = i < args.Length ? args[i] : info;
					Type pt = ps[i].ParameterType;
					call[i] = a is IConvertible && !pt.IsInstanceOfType(a) && typeof(IConvertible).IsAssignableFrom(pt) ? Convert.ChangeType(a, pt) : a;
				}
				try { m.Invoke(b, call); }
				catch (TargetInvocationException e) { if (!(e.InnerException is EndOfStreamException)) Player.Report(e.InnerException); }
				catch (ArgumentException e) { Player.Report(e); }
			}
		}

		static MethodInfo Method(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + ":" + name + "/" + argc;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] ps = m.GetParameters();
					// Any method with the right name and argument count matches, with or without
					// the RPC attribute that Unity requires on an RPC method.
					if (m.Name == name && (ps.Length == argc || ps.Length == argc + 1 && ps[argc].ParameterType == typeof(NetworkMessageInfo))) { found = m; break; }
				}
			methods[key] = found;
			return found;
		}

		// ---- state synchronization ----

		// The object's scripts' OnSerializeNetworkView write the state on the owner and read it back on the others.
		static void Serialize(NetworkView v, BitStream s, NetworkMessageInfo info)
		{
			Invoke(v, "OnSerializeNetworkView", new object[] { s }, info);
		}

		static void SendStates()
		{
			views.RemoveAll(x => x._destroyed);
			foreach (NetworkView v in views.ToArray())
			{
				if (v._destroyed || v._go._isAsset || !v.enabled || !v._go.activeInHierarchy || !IsMine(v)) continue;
				BitStream s = new BitStream();
				Serialize(v, s, new NetworkMessageInfo(player));
				byte[] bytes = s.ToArray();
				if (bytes.Length == 0) continue;
				BinaryWriter w = Header(State, ToOthers);
				w.Write(IdOf(v));
				w.Write(bytes.Length);
				w.Write(bytes);
				Route(w, ToOthers, me);
			}
		}

		// ---- transport ----

		static BinaryWriter Header(byte kind, int target)
		{
			BinaryWriter w = new BinaryWriter(new MemoryStream());
			w.Write(kind);
			w.Write(Application.loadedLevelName ?? "");
			w.Write(me);
			w.Write(target);
			return w;
		}

		static void Write(BinaryWriter w, Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
		static void Write(BinaryWriter w, Quaternion q) { w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
		static Vector3 ReadVector(BinaryReader r) { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
		static Quaternion ReadQuaternion(BinaryReader r) { return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
		static void Send(Peer p, BinaryWriter w) { Send(p, ((MemoryStream)w.BaseStream).ToArray()); }

		static void Send(Peer p, byte[] payload)
		{
			if (p.dead) return;
			byte[] frame = new byte[payload.Length + 4];
			BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
			payload.CopyTo(frame, 4);
			try { p.stream.Write(frame, 0, frame.Length); }
			catch (Exception) { p.dead = true; }
		}

		static void Route(BinaryWriter w, int target, int sender) { Route(((MemoryStream)w.BaseStream).ToArray(), target, sender); }

		// A client sends everything to the server; the server sends to the clients the target names, never back to the sender.
		static void Route(byte[] raw, int target, int sender)
		{
			foreach (Peer p in peers.ToArray())
				if (client || p.index != sender && (target == ToOthers || target == p.index)) Send(p, raw);
		}

		static void Close(Peer p)
		{
			try { p.tcp.Close(); } catch (Exception) { }
		}

		static void Enqueue(Msg m)
		{
			m.arrived = time;
			inbox.Enqueue(m);
		}

		// Reads what has arrived into whole frames; false once the other side has closed.
		static bool Read(Peer p, List<byte[]> frames)
		{
			bool open;
			try
			{
				Socket s = p.tcp.Client;
				byte[] buf = new byte[8192];
				int n;
				while (s.Available > 0 && (n = p.stream.Read(buf, 0, buf.Length)) > 0) p.data.Write(buf, 0, n);
				open = !(s.Poll(0, SelectMode.SelectRead) && s.Available == 0);
			}
			catch (Exception) { open = false; }
			byte[] all = p.data.ToArray();
			int at = 0;
			while (all.Length - at >= 4 && all.Length - at - 4 >= BitConverter.ToInt32(all, at))
			{
				int len = BitConverter.ToInt32(all, at);
				byte[] f = new byte[len];
				Array.Copy(all, at + 4, f, 0, len);
				frames.Add(f);
				at += 4 + len;
			}
			p.data = new MemoryStream();
			p.data.Write(all, at, all.Length - at);
			return open;
		}

		static Msg Parse(byte[] raw, Peer from)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(raw));
			return new Msg { kind = r.ReadByte(), level = r.ReadString(), sender = r.ReadInt32(), target = r.ReadInt32(), raw = raw, body = r, from = from };
		}

		static void Pump()
		{
			if (server) Accept();
			if (joining != null) Join();
			foreach (Peer p in peers.ToArray())
			{
				if (p.dead) continue;
				List<byte[]> frames = new List<byte[]>();
				bool open = Read(p, frames);
				foreach (byte[] f in frames)
				{
					Msg m = Parse(f, p);
					if (m.kind == Bye) { open = false; break; }
					Enqueue(m);
				}
				if (open) continue;
				p.dead = true;
				Enqueue(new Msg { kind = Closed, from = p });
			}
			Dispatch();
			sendTimer += Time.unscaledDeltaTime;
			if (peers.Count > 0 && sendTimer >= 1f / sendRate)
			{
				sendTimer = 0;
				SendStates();
			}
			else if (peers.Count == 0) sendTimer = 0;
			foreach (Peer p in closing.ToArray())
			{
				if (Read(p, new List<byte[]>()) && time < p.closeBy) continue;
				Close(p);
				closing.Remove(p);
			}
			Pace();
		}

		static void Accept()
		{
			while (listener != null && listener.Pending())
			{
				TcpClient tcp = listener.AcceptTcpClient();
				tcp.NoDelay = true;
				Peer p = new Peer { tcp = tcp, stream = tcp.GetStream() };
				if (peers.Count >= maxConnections)
				{
					Send(p, Header(Refuse, (int)NetworkConnectionError.TooManyConnectedPlayers));
					Close(p);
					continue;
				}
				p.index = nextPlayer++;
				Send(p, Header(Welcome, p.index));
				peers.Add(p);
				Enqueue(new Msg { kind = Event, name = "OnPlayerConnected", arg = new NetworkPlayer(p.index) });
			}
		}

		// A client is connected once the server's welcome (its player number) arrives.
		static void Join()
		{
			Peer p = joining;
			NetworkConnectionError error = NetworkConnectionError.NoError;
			if (p.stream == null && connectTask.IsCompletedSuccessfully)
			{
				p.tcp.NoDelay = true;
				p.stream = p.tcp.GetStream();
			}
			if (p.stream != null)
			{
				List<byte[]> frames = new List<byte[]>();
				bool open = Read(p, frames);
				if (frames.Count > 0)
				{
					Msg m = Parse(frames[0], p);
					if (m.kind == Refuse) error = (NetworkConnectionError)m.target;
					else
					{
						me = m.target;
						client = true;
						joining = null;
						peers.Add(p);
						Enqueue(new Msg { kind = Event, name = "OnConnectedToServer" });
						for (int i = 1; i < frames.Count; i++) Enqueue(Parse(frames[i], p));
						return;
					}
				}
				else if (!open) error = NetworkConnectionError.ConnectionFailed;
			}
			else if (connectTask.IsCompleted) error = NetworkConnectionError.ConnectionFailed;
			if (error == NetworkConnectionError.NoError && time - connectStart > ConnectTimeout) error = NetworkConnectionError.ConnectionFailed;
			if (error == NetworkConnectionError.NoError) return;
			Close(p);
			joining = null;
			Enqueue(new Msg { kind = Event, name = "OnFailedToConnect", arg = error });
		}

		// In arrival order; a message for a level not loaded here yet holds back the rest, a state update for another level is dropped.
		static void Dispatch()
		{
			while (inbox.Count > 0)
			{
				Msg m = inbox.Peek();
				bool here = string.IsNullOrEmpty(m.level) || m.level == Application.loadedLevelName;
				if (!here && m.kind != State && time - m.arrived < HoldSeconds) break;
				inbox.Dequeue();
				if (here || m.kind != State) Handle(m);
			}
		}

		static void Handle(Msg m)
		{
			if (m.kind == Event)
			{
				Player.SendToAll(m.name, m.arg, m.arg != null);
				return;
			}
			if (m.kind == Closed)
			{
				peers.Remove(m.from);
				Close(m.from);
				// A client that loses its server only drops the flag here, with no
				// OnDisconnectedFromServer, which Unity sends to the client's scripts.
				if (client) client = false;
				else if (server) Player.SendToAll("OnPlayerDisconnected", new NetworkPlayer(m.from.index), true);
				return;
			}
			if (server && m.target != ToServer && m.target != me) Route(m.raw, m.target, m.sender);
			if (server && m.target >= 0 && m.target != me) return;
			BinaryReader r = m.body;
			try
			{
				if (m.kind == Rpc)
				{
					NetworkView v = FindView(r.ReadInt32());
					string name = r.ReadString();
					object[] args = new object[r.ReadInt32()];
					for (int i = 0; i < args.Length; i++) args[i] = ReadArg(r);
					if (v != null) Invoke(v, name, args, new NetworkMessageInfo(new NetworkPlayer(m.sender)));
				}
				else if (m.kind == Spawn)
				{
					string path = r.ReadString();
					Vector3 pos = ReadVector(r);
					Quaternion rot = ReadQuaternion(r);
					Object prefab = Resources.Load(path);
					if (prefab == null) return;
					NetworkView[] vs = ObjectOf(Object.Instantiate(prefab, pos, rot)).GetComponentsInChildren<NetworkView>(true);
					int n = r.ReadInt32();
					for (int i = 0; i < n && i < vs.Length; i++) Allocate(vs[i], r.ReadInt32(), m.sender);
				}
				else if (m.kind == State)
				{
					NetworkView v = FindView(r.ReadInt32());
					byte[] bytes = r.ReadBytes(r.ReadInt32());
					if (v != null && !IsMine(v)) Serialize(v, new BitStream(bytes), new NetworkMessageInfo(new NetworkPlayer(m.sender)));
				}
			}
			catch (EndOfStreamException) { }
		}

		static void Pace()
		{
			if (!Player.networkPace || !server && !client && joining == null) { paced = -1; return; }
			if (paced < 0) paced = time;
			paced += Time.unscaledDeltaTime;
			double ahead = paced - time;
			if (ahead > 0) Thread.Sleep((int)(ahead * 1000));
			else if (ahead < -0.5) paced = time;
		}

		static void Shutdown()
		{
			Disconnect();
			foreach (Peer p in closing) Close(p);
			closing.Clear();
			views.Clear();
			made.Clear();
			byId.Clear();
			me = nextView = 0;
			sendTimer = 0;
			paced = -1;
			sendRate = 15f;
		}
	}
}
