// Stand-in for Unity 4's legacy networking types: NetworkView, NetworkPlayer, NetworkMessageInfo, BitStream, RPC, MasterServer and their enums.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RPCMode { Server = 0, Others = 1 }

	public enum NetworkConnectionError
	{
		EmptyConnectTarget = -4, CreateSocketOrThreadFailure = -2,
		AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18
	}

	public enum ConnectionTesterStatus
	{
		Error = -2, PublicIPIsConnectable = 2, PublicIPNoServerStarted = 4
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	// Players are numbered: the server is 0, clients 1, 2, ... Everyone runs on this machine, so the address is loopback.
	public struct NetworkPlayer
	{
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }

		public string ipAddress { get { return "127.0.0.1"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkMessageInfo
	{
		NetworkPlayer from;

		// The stand-in's own: lets a caller (e.g. a test) make the info an RPC receives.
		public NetworkMessageInfo(NetworkPlayer sender) { from = sender; }
		public NetworkPlayer sender { get { return from; } }
	}

	// Written by the owner's OnSerializeNetworkView, read back in the same order on the others.
	public class BitStream
	{
		BinaryWriter writer;
		BinaryReader reader;

		internal BitStream() { writer = new BinaryWriter(new MemoryStream()); }
		internal BitStream(byte[] data) { reader = new BinaryReader(new MemoryStream(data)); }
		public bool isWriting { get { return writer != null; } }
		internal byte[] ToArray() { return ((MemoryStream)writer.BaseStream).ToArray(); }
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
		public NetworkView() { Network.Register(this); }
		public bool isMine { get { return Network.IsMine(this); } }
		public NetworkPlayer owner { get { return Network.OwnerOf(this); } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.SendRpc(this, name, mode == RPCMode.Server ? Network.ToServer : Network.ToOthers, args);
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
		public string guid;
	}
}
