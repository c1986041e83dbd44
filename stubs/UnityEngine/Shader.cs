// Stand-in for UnityEngine.Shader: a named shader; Find gives one of any name.
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}
