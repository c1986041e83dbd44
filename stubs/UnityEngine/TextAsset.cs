// Stand-in for UnityEngine.TextAsset: a text file loaded with Resources.Load.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] content;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			content = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			content = bytes;
		}

		// Without a byte order mark.
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(content);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public byte[] bytes
		{
			get { return content; }
		}

		public override string ToString()
		{
			return text;
		}
	}
}
