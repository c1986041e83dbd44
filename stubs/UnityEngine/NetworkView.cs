// Stands in for Unity's legacy networking: NetworkView, which names an object on every peer, carries
// its RPCs and streams the state of its observed component.
namespace UnityEngine
{
	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
		public int group;

		private NetworkViewID id;
		private bool assigned;
		// The state last sent, so an unchanged state is not sent again (ReliableDeltaCompressed).
		internal byte[] lastState;

		// A view nobody gave an id (a scene object's) takes one from its place in the hierarchy, so
		// the same object in the same scene has the same id on every peer, as Unity's scene ids do.
		public NetworkViewID viewID
		{
			get
			{
				if (!assigned)
				{
					id = new NetworkViewID(true, 0, SceneID());
					assigned = true;
				}
				return id;
			}
			set
			{
				id = value;
				assigned = true;
			}
		}

		public bool isMine
		{
			get { return viewID.isMine; }
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Network.SendRPC(this, name, (int)mode, -1, args);
		}

		public void RPC(string name, NetworkPlayer target, params object[] args)
		{
			Network.SendRPC(this, name, -1, target.index, args);
		}

		public static NetworkView Find(NetworkViewID viewID)
		{
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView)))
			{
				if (view.viewID == viewID)
				{
					return view;
				}
			}
			return null;
		}

		// FNV-1a of the path of names and child indexes from the root, and the index among the
		// object's views.
		private int SceneID()
		{
			string path = System.Array.IndexOf(GetComponents<NetworkView>(), this).ToString();
			for (Transform t = transform; t != null; t = t.parent)
			{
				int index = 0;
				if (t.parent != null)
				{
					while (index < t.parent.childCount && t.parent.GetChild(index) != t)
					{
						index++;
					}
				}
				path = t.gameObject.name + "#" + index + "/" + path;
			}
			uint hash = 2166136261;
			foreach (char c in path)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)(hash | 1);
		}
	}
}
