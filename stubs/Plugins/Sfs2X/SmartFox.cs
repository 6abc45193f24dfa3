// Stand-in for the SmartFoxServer 2X client (Sfs2X): a TCP client to the server stand-in
// (stubs/GameServer), one JSON line per message (contract 3 in COMMON.md). Replies are read on a
// network thread and queued; the events are raised, and the client state they carry (MySelf,
// LastJoinedRoom) is applied, only in ProcessEvents() on the caller's thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
	/// <summary>
	/// Only MySelf, LastJoinedRoom and a room map are tracked: the client's user and room managers,
	/// joined-room list and its many other events, such as USER_EXIT_ROOM, have no counterpart
	/// here, and Room and User carry just an id and a name.
	/// </summary>
	public class SmartFox
	{
		readonly ConcurrentQueue<BaseEvent> events = new ConcurrentQueue<BaseEvent>();
		readonly Dictionary<string, List<EventListenerDelegate>> listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly ConcurrentDictionary<int, Room> rooms = new ConcurrentDictionary<int, Room>();
		readonly object sendLock = new object();
		TcpClient client;
		StreamWriter writer;
		volatile bool connected, connecting;

		public bool IsConnected { get { return connected; } }
		public bool IsConnecting { get { return connecting; } }
		public Room LastJoinedRoom { get; private set; }
		public User MySelf { get; private set; }

		public void Connect(string host, int port)
		{
			if (connected || connecting)
				return;
			connecting = true;
			var c = new TcpClient();
			client = c;
			new Thread(() => Run(c, host, port)) { IsBackground = true, Name = "Sfs2X " + host + ":" + port }.Start();
		}

		void Run(TcpClient c, string host, int port)
		{
			StreamReader reader;
			try
			{
				c.Connect(host, port);
				var stream = c.GetStream();
				reader = new StreamReader(stream, new UTF8Encoding(false));
				lock (sendLock)
					writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
			}
			catch (Exception e)
			{
				if (client == c)
				{
					connecting = false;
					Enqueue(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message);
				}
				return;
			}
			connected = true;
			connecting = false;
			Enqueue(SFSEvent.CONNECTION, "success", true);
			try
			{
				string line;
				while ((line = reader.ReadLine()) != null)
					if (line.Length > 0)
						Receive(JObject.Parse(line));
			}
			catch (Exception)
			{
			}
			if (client != c)
				return;
			connected = false;
			client = null;
			c.Close();
			Enqueue(SFSEvent.CONNECTION_LOST, "reason", "unknown");
		}

		void Receive(JObject m)
		{
			Interlocked.Exchange(ref replyAwaited, 0);
			switch ((string)m["t"])
			{
			case "login":
				Enqueue(SFSEvent.LOGIN, "user", new User((int)m["id"], (string)m["user"]), "data", Wire.Read(m["params"] as JObject));
				break;
			case "loginError":
				Enqueue(SFSEvent.LOGIN_ERROR, "errorCode", (short)m["code"], "errorMessage", (string)m["message"]);
				break;
			case "ext":
				Room room;
				int roomId = m["room"] == null ? -1 : (int)m["room"];
				rooms.TryGetValue(roomId, out room);
				Enqueue(SFSEvent.EXTENSION_RESPONSE, "cmd", (string)m["cmd"], "params", Wire.Read(m["params"] as JObject), "room", room, "sourceRoom", roomId);
				break;
			case "roomJoin":
				var r = new Room((int)m["room"]["id"], (string)m["room"]["name"]);
				rooms[r.Id] = r;
				Enqueue(SFSEvent.ROOM_JOIN, "room", r);
				break;
			case "roomJoinError":
				Enqueue(SFSEvent.ROOM_JOIN_ERROR, "errorCode", (short)m["code"], "errorMessage", (string)m["message"]);
				break;
			case "logout":
				Enqueue(SFSEvent.LOGOUT);
				break;
			}
		}

		void Enqueue(string type, params object[] args)
		{
			var p = new Dictionary<string, object>();
			for (int i = 0; i + 1 < args.Length; i += 2)
				p[(string)args[i]] = args[i + 1];
			events.Enqueue(new SFSEvent(type, p));
		}

		// Until when (ticks) a reply to the last request is awaited: the engine's test clock waits for it.
		static long replyAwaited;

		static SmartFox()
		{
			UnityEngine.EngineHost.ReplyAwaited += () => DateTime.UtcNow.Ticks < Interlocked.Read(ref replyAwaited);
		}

		public void Send(IRequest request)
		{
			var m = request.Message(this);
			lock (sendLock)
			{
				if (!connected || writer == null)
					return;
				try
				{
					writer.WriteLine(m.ToString(Formatting.None));
					Interlocked.Exchange(ref replyAwaited, DateTime.UtcNow.AddMilliseconds(300).Ticks);
				}
				catch (IOException)
				{
				}
				catch (ObjectDisposedException)
				{
				}
			}
		}

		internal void Left(Room room)
		{
			if (room == null)
				return;
			Room r;
			rooms.TryRemove(room.Id, out r);
			if (LastJoinedRoom == room)
				LastJoinedRoom = null;
		}

		public void Disconnect()
		{
			var c = client;
			client = null;
			bool was = connected;
			connected = false;
			connecting = false;
			lock (sendLock)
				writer = null;
			if (c != null)
				c.Close();
			rooms.Clear();
			if (was)
				Enqueue(SFSEvent.CONNECTION_LOST, "reason", "manual");
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			List<EventListenerDelegate> list;
			if (!listeners.TryGetValue(eventType, out list))
				listeners[eventType] = list = new List<EventListenerDelegate>();
			list.Add(listener);
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			List<EventListenerDelegate> list;
			if (listeners.TryGetValue(eventType, out list))
				list.Remove(listener);
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}

		public void ProcessEvents()
		{
			BaseEvent e;
			while (events.TryDequeue(out e))
			{
				if (e.Type == SFSEvent.LOGIN)
					MySelf = (User)e.Params["user"];
				else if (e.Type == SFSEvent.ROOM_JOIN)
					LastJoinedRoom = (Room)e.Params["room"];
				else if (e.Type == SFSEvent.LOGOUT || e.Type == SFSEvent.CONNECTION_LOST)
				{
					MySelf = null;
					LastJoinedRoom = null;
				}
				List<EventListenerDelegate> list;
				if (listeners.TryGetValue(e.Type, out list))
					foreach (var fn in list.ToArray())
						fn(e);
			}
		}
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public string Type { get; private set; }
		public IDictionary Params { get; private set; }

		public BaseEvent(string type, IDictionary args)
		{
			Type = type;
			Params = args ?? new Dictionary<string, object>();
		}
	}

	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "connection";
		public const string CONNECTION_LOST = "connectionLost";
		public const string LOGIN = "login";
		public const string LOGIN_ERROR = "loginError";
		public const string LOGOUT = "logout";
		public const string ROOM_JOIN = "roomJoin";
		public const string ROOM_JOIN_ERROR = "roomJoinError";
		public const string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, IDictionary args) : base(type, args)
		{
		}
	}
}

namespace Sfs2X.Entities
{
	public class Room
	{
		public int Id { get; private set; }
		public string Name { get; private set; }

		public Room(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public override string ToString()
		{
			return "[Room: " + Name + ", Id: " + Id + "]";
		}
	}

	public class User
	{
		public int Id { get; private set; }
		public string Name { get; private set; }

		public User(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public override string ToString()
		{
			return "[User: " + Name + ", Id: " + Id + "]";
		}
	}
}

namespace Sfs2X.Requests
{
	public interface IRequest
	{
		JObject Message(SmartFox sfs);
	}

	public class LoginRequest : IRequest
	{
		readonly string userName, password, zoneName;
		readonly ISFSObject parameters;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters = null)
		{
			this.userName = userName;
			this.password = password;
			this.zoneName = zoneName;
			this.parameters = parameters;
		}

		public JObject Message(SmartFox sfs)
		{
			return new JObject { ["t"] = "login", ["zone"] = zoneName, ["user"] = userName, ["pass"] = password, ["params"] = Wire.Write(parameters ?? new SFSObject()) };
		}
	}

	public class JoinRoomRequest : IRequest
	{
		readonly object id;
		readonly string pass;

		/// <summary>
		/// Unlike the client's JoinRoomRequest, which by default leaves the last joined room, this
		/// one leaves nothing and takes no room to leave or spectator flag, so an earlier room
		/// stays in the map until a LeaveRoomRequest.
		/// </summary>
		public JoinRoomRequest(object id, string pass = null)
		{
			this.id = id;
			this.pass = pass;
		}

		public JObject Message(SmartFox sfs)
		{
			return new JObject { ["t"] = "join", ["room"] = JToken.FromObject(id), ["pass"] = pass };
		}
	}

	public class LeaveRoomRequest : IRequest
	{
		readonly Room room;

		public LeaveRoomRequest(Room room = null)
		{
			this.room = room;
		}

		public JObject Message(SmartFox sfs)
		{
			// The room is dropped from the client's state as soon as the message is built, before
			// the server answers and even when Send then discards the message for want of a
			// connection, whereas the client waits for the server's USER_EXIT_ROOM event.
			var r = room ?? sfs.LastJoinedRoom;
			sfs.Left(r);
			return new JObject { ["t"] = "leave", ["room"] = r == null ? -1 : r.Id };
		}
	}

	public class LogoutRequest : IRequest
	{
		public JObject Message(SmartFox sfs)
		{
			return new JObject { ["t"] = "logout" };
		}
	}

	public class ExtensionRequest : IRequest
	{
		readonly string extCmd;
		readonly ISFSObject parameters;
		readonly Room room;

		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
		{
			this.extCmd = extCmd;
			this.parameters = parameters;
			this.room = room;
		}

		public JObject Message(SmartFox sfs)
		{
			return new JObject { ["t"] = "ext", ["cmd"] = extCmd, ["params"] = Wire.Write(parameters ?? new SFSObject()), ["room"] = room == null ? -1 : room.Id };
		}
	}
}
