// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and the layer names, which the start registers.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = CreateNames();

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		static string[] CreateNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		// The project's layer table: the start names the game's layers (8..31) here.
		public static void RegisterLayer(int layer, string name)
		{
			s_Names[layer] = name;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= 32)
			{
				return "";
			}
			return s_Names[layer] ?? "";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
			{
				if (s_Names[i] == layerName)
				{
					return i;
				}
			}
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
