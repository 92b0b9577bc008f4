// Stand-in for Unity 4's legacy networking types: NetworkView, NetworkPlayer, NetworkViewID, NetworkMessageInfo, BitStream, RPC, MasterServer and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }

	public enum NetworkConnectionError
	{
		InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3, CreateSocketOrThreadFailure = -2,
		AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18
	}

	public enum ConnectionTesterStatus
	{
		Error = -2, Undetermined = -1, PublicIPIsConnectable = 2, PublicIPPortBlocked = 3, PublicIPNoServerStarted = 4
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	// Players are numbered: the server is 0, clients 1, 2, ... Everyone runs on this machine, so the address is loopback.
	public struct NetworkPlayer
	{
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }

		// As Unity's; here the port stands for the player number.
		public NetworkPlayer(string ip, int port) { index = port; }
		public string ipAddress { get { return "127.0.0.1"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID
	{
		internal int id;
		internal NetworkViewID(int id) { this.id = id; }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return "ViewID " + id; }
	}

	public struct NetworkMessageInfo
	{
		NetworkPlayer from;
		double time;
		NetworkView view;

		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView networkView) { from = sender; time = timestamp; view = networkView; }

		// The stand-in's own: lets a caller (e.g. a test) make the info an RPC receives.
		public NetworkMessageInfo(NetworkPlayer sender) : this(sender, Network.time, null) { }
		public NetworkPlayer sender { get { return from; } }
		public double timestamp { get { return time; } }
		public NetworkView networkView { get { return view; } }
	}

	// Written by the owner's OnSerializeNetworkView, read back in the same order on the others.
	public class BitStream
	{
		BinaryWriter writer;
		BinaryReader reader;

		internal BitStream() { writer = new BinaryWriter(new MemoryStream()); }
		internal BitStream(byte[] data) { reader = new BinaryReader(new MemoryStream(data)); }
		public bool isWriting { get { return writer != null; } }
		public bool isReading { get { return reader != null; } }
		internal byte[] ToArray() { return ((MemoryStream)writer.BaseStream).ToArray(); }
		public void Serialize(ref bool value) { if (writer != null) writer.Write(value); else value = reader.ReadBoolean(); }
		public void Serialize(ref int value) { if (writer != null) writer.Write(value); else value = reader.ReadInt32(); }
		public void Serialize(ref float value) { if (writer != null) writer.Write(value); else value = reader.ReadSingle(); }

		public void Serialize(ref Vector3 value)
		{
			Serialize(ref value.x);
			Serialize(ref value.y);
			Serialize(ref value.z);
		}

		public void Serialize(ref Quaternion value)
		{
			Serialize(ref value.x);
			Serialize(ref value.y);
			Serialize(ref value.z);
			Serialize(ref value.w);
		}
	}

	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public int group;
		public NetworkView() { Network.Register(this); }
		public NetworkViewID viewID { get { return new NetworkViewID(Network.IdOf(this)); } }
		public bool isMine { get { return Network.IsMine(this); } }
		public NetworkPlayer owner { get { return Network.OwnerOf(this); } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			int target = mode == RPCMode.Server ? Network.ToServer : mode == RPCMode.All || mode == RPCMode.AllBuffered ? Network.ToAll : Network.ToOthers;
			Network.SendRpc(this, name, target, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args) { Network.SendRpc(this, name, target.index, args); }
	}

	// No master server runs here: the host list is always empty.
	public sealed class MasterServer
	{
		public static HostData[] PollHostList() { return new HostData[0]; }
	}

	public sealed class HostData
	{
		public string gameName, guid;
		public string[] ip;
		public int port;
	}
}
