// Stand-in for the Unity engine, which is not rebuilt here: only what the game's code calls.
// All phones run in this one process, each a GameObject with a NetworkView. RPCs and network
// events are queued for the next frame; Engine.Run() is the host's main loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Time.deltaTime is fixed at 0.02 in this stub, unlike Unity, where it is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime
		{
			get { return 0.02f; }
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public class RPCAttribute : Attribute
	{
	}

	public class GameObject
	{
		public string name;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.Find(o => o.name == name);
		}

		/// <summary>
		/// This stub never calls Awake, unlike Unity, which calls it from AddComponent; only Start
		/// runs, on the next frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.unstarted.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// what UnitySendMessage does: calls the public method of that name on the object's components
		public void SendMessage(string methodName, object value)
		{
			bool found = false;
			foreach(Component component in components.ToList())
			{
				found |= Engine.Call(component, methodName, new object[] { value });
			}
			if(!found)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component
	{
		public GameObject gameObject;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Engine.routines.RemoveAll(r => r.owner == this);
		}
	}

	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> unstarted = new List<Component>();
		internal static List<Routine> routines = new List<Routine>();
		private static List<Action> queued = new List<Action>();
		// the phone whose code runs now
		internal static GameObject current;

		// runs frames until nothing is queued and no coroutine runs
		public static void Run()
		{
			while(unstarted.Count > 0 || queued.Count > 0 || routines.Count > 0)
			{
				Frame();
			}
		}

		private static void Frame()
		{
			List<Component> starting = unstarted;
			unstarted = new List<Component>();
			foreach(Component component in starting)
			{
				Call(component, "Start", new object[0]);
			}
			foreach(Routine routine in routines.ToList())
			{
				if(routines.Contains(routine))
				{
					Step(routine);
				}
			}
			List<Action> events = queued;
			queued = new List<Action>();
			foreach(Action e in events)
			{
				e();
			}
		}

		internal static void Queue(GameObject target, string method, params object[] args)
		{
			queued.Add(() => target.components.ToList().ForEach(c => Call(c, method, args)));
		}

		// calls each public method of that name that takes no more than the arguments given
		internal static bool Call(Component component, string method, object[] args)
		{
			bool found = false;
			foreach(MethodInfo m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				int count = m.GetParameters().Length;
				if(m.Name == method && count <= args.Length)
				{
					found = true;
					As(component.gameObject, () => m.Invoke(component, args.Take(count).ToArray()));
				}
			}
			return found;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
		{
			Routine routine = new Routine();
			routine.owner = owner;
			routine.steps = steps;
			routines.Add(routine);
			Step(routine);
		}

		private static void Step(Routine routine)
		{
			bool more = false;
			As(routine.owner.gameObject, () => more = routine.steps.MoveNext());
			if(!more)
			{
				routines.Remove(routine);
			}
		}

		// runs code as that phone; an exception is logged and the frame goes on, as in Unity
		private static void As(GameObject phone, Action code)
		{
			GameObject caller = current;
			current = phone;
			try
			{
				code();
			}
			catch(Exception e)
			{
				Debug.LogError(e.InnerException ?? e);
			}
			current = caller;
		}
	}

	public struct NetworkPlayer
	{
		public int index;

		public NetworkPlayer(int index)
		{
			this.index = index;
		}

		public override string ToString()
		{
			return index.ToString();
		}
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	/// <summary>
	/// This stub has no buffered modes, unlike Unity, which also offers OthersBuffered and
	/// AllBuffered.
	/// </summary>
	public enum RPCMode { Server, Others, All };

	public class NetworkView : Component
	{
		internal NetworkPlayer owner;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Send(name, Network.peers.FindAll(p => mode == RPCMode.All || (mode == RPCMode.Server ? p.owner.index == 0 : p != this)), args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Send(name, Network.peers.FindAll(p => p.owner.index == target.index), args);
		}

		private void Send(string name, List<NetworkView> targets, object[] args)
		{
			if(!Network.peers.Contains(this))
			{
				Debug.LogError("RPC " + name + ": not connected");
				return;
			}
			NetworkMessageInfo info = new NetworkMessageInfo();
			info.sender = owner;
			foreach(NetworkView target in targets)
			{
				Engine.Queue(target.gameObject, name, args.Append(info).ToArray());
			}
		}
	}

	public static class Network
	{
		// the server first, then the clients in the order they connected
		internal static List<NetworkView> peers = new List<NetworkView>();
		private static int port;
		private static int next;

		public static NetworkPlayer[] connections
		{
			get
			{
				NetworkView me = Engine.current.GetComponent<NetworkView>();
				if(!peers.Contains(me))
				{
					return new NetworkPlayer[0];
				}
				return peers.Where(p => p != me && (me == peers[0] || p == peers[0])).Select(p => p.owner).ToArray();
			}
		}

		/// <summary>
		/// This stub ignores connections and useNat, so no client limit applies, unlike Unity,
		/// which refuses clients beyond connections.
		/// </summary>
		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			NetworkView server = Engine.current.GetComponent<NetworkView>();
			server.owner = new NetworkPlayer(0);
			peers = new List<NetworkView> { server };
			port = listenPort;
			next = 1;
			Engine.Queue(server.gameObject, "OnServerInitialized");
		}

		/// <summary>
		/// This stub ignores IP, so any address reaches the one server whose port matches, and a
		/// failure is only logged, unlike Unity, which calls OnFailedToConnect.
		/// </summary>
		public static void Connect(string IP, int remotePort)
		{
			if(peers.Count == 0 || remotePort != port)
			{
				Debug.LogError("no server at " + IP + ":" + remotePort);
				return;
			}
			NetworkView client = Engine.current.GetComponent<NetworkView>();
			client.owner = new NetworkPlayer(next++);
			peers.Add(client);
			Engine.Queue(client.gameObject, "OnConnectedToServer");
		}

		/// <summary>
		/// This stub ignores sendDisconnectionNotification and can only drop clients, never the
		/// server.
		/// </summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification)
		{
			NetworkView peer = peers.Skip(1).FirstOrDefault(p => p.owner.index == target.index);
			if(peer != null)
			{
				peers.Remove(peer);
				Engine.Queue(peers[0].gameObject, "OnPlayerDisconnected", target);
			}
		}

		// nothing is buffered here, so there is nothing to remove
		public static void RemoveRPCs(NetworkPlayer playerToRemove)
		{
		}
	}
}
