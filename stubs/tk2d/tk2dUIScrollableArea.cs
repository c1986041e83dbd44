// Stand-in for tk2dUIScrollableArea: the scrolled content's holder and its length; nothing scrolls here.
using System;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	[SerializeField]
	private float contentLength = 1.0f;

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; }
	}
}
