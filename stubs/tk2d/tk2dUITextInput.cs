// Stand-in for tk2dUITextInput: a text field's text.
using System;
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
	[SerializeField]
	private string text = "";

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
