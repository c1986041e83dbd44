// Stand-in for TagFrenzy's tag holder: the extra tags of a GameObject, kept on it so clones keep them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TagFrenzy
{
	public class TagFrenzyList : MonoBehaviour
	{
		public List<string> tags = new List<string>();
	}
}
