// Stand-in for TagFrenzy's GameObject extensions: many tags on an object besides Unity's one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TagFrenzy
{
	public static class TagFrenzyExtensions
	{
		public static void AddTag(this GameObject go, string tag)
		{
			TagFrenzyList list = go.GetComponent<TagFrenzyList>();
			if (list == null)
			{
				list = go.AddComponent<TagFrenzyList>();
			}
			if (!list.tags.Contains(tag))
			{
				list.tags.Add(tag);
			}
		}

		/// <summary>
		/// The object's tags: its Unity tag (unless Untagged) and those added.
		/// </summary>
		public static List<string> tags(this GameObject go)
		{
			List<string> all = new List<string>();
			if (!string.IsNullOrEmpty(go.tag) && go.tag != "Untagged")
			{
				all.Add(go.tag);
			}
			TagFrenzyList list = go.GetComponent<TagFrenzyList>();
			if (list != null)
			{
				foreach (string tag in list.tags)
				{
					if (!all.Contains(tag))
					{
						all.Add(tag);
					}
				}
			}
			return all;
		}
	}
}
