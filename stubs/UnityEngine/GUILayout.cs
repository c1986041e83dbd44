// Stand-in for UnityEngine.GUILayout: immediate-mode GUI, which draws nothing and is never clicked.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text)
		{
		}

		public static bool Button(string text)
		{
			return false;
		}

		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}
	}
}
