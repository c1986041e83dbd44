// Stand-in for TouchScript.TouchManager: raises TouchesBegan each frame that fingers go down (from Input's touches).
using System;
using UnityEngine;

namespace TouchScript
{
	public class TouchManager : MonoBehaviour
	{
		private static TouchManager instance;

		public event EventHandler<TouchEventArgs> TouchesBegan;

		/// <summary>
		/// The manager, made (and kept across scene loads) on first use.
		/// </summary>
		public static TouchManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(TouchManager)) as TouchManager;
					if (instance == null)
					{
						GameObject go = new GameObject("TouchScript");
						DontDestroyOnLoad(go);
						instance = go.AddComponent<TouchManager>();
					}
				}
				return instance;
			}
		}

		private void Update()
		{
			int began = 0;
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					began++;
				}
			}
			if (began > 0 && TouchesBegan != null)
			{
				TouchesBegan(this, new TouchEventArgs());
			}
		}
	}
}
