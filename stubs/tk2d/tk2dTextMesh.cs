// Stand-in for tk2dTextMesh: the shown text and its color; nothing is drawn.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	private string _text = "";
	[SerializeField]
	private Color _color = Color.white;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>
	/// Builds the mesh from the text in tk2d; the text is already what shows here.
	/// </summary>
	public void Commit()
	{
	}
}
