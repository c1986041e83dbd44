// Stands in for Unity's legacy networking: the id that names a NetworkView on every peer.
namespace UnityEngine
{
	public struct NetworkViewID
	{
		// A scene view's id comes from its place in the hierarchy and belongs to the server; an
		// allocated id belongs to the player that allocated it. Id 0 is unassigned.
		internal bool scene;
		internal int owner;
		internal int id;

		internal NetworkViewID(bool scene, int owner, int id)
		{
			this.scene = scene;
			this.owner = owner;
			this.id = id;
		}

		public static NetworkViewID unassigned
		{
			get { return new NetworkViewID(); }
		}

		public bool isMine
		{
			get { return owner == Network.player.index; }
		}

		public static bool operator ==(NetworkViewID a, NetworkViewID b)
		{
			return a.scene == b.scene && a.owner == b.owner && a.id == b.id;
		}

		public static bool operator !=(NetworkViewID a, NetworkViewID b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is NetworkViewID && (NetworkViewID)other == this;
		}

		public override int GetHashCode()
		{
			return id * 31 + owner;
		}

		public override string ToString()
		{
			return scene ? "SceneID: " + id + " Level Prefix: 0" : "AllocatedID: " + owner + "/" + id;
		}
	}
}
