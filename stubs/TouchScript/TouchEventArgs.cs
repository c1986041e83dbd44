// Stand-in for TouchScript.TouchEventArgs: the arguments of TouchManager's touch events.
using System;

namespace TouchScript
{
	public class TouchEventArgs : EventArgs
	{
	}
}
