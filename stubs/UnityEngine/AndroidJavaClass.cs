// Stand-in for UnityEngine.AndroidJavaClass: a Java class on the phone's native side.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
