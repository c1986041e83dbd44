/*
 * The arrow handlers step Width and Height by one through their setters, which clamp and redraw
 * the numbers; Set sends the stored pair through OnMapSizeChange and then raises OnClose as Close
 * does.
 */
using System;
using UnityEngine;

/// <summary>
/// Popup that sets the map's size in tiles: the arrows change the width and height shown, Set hands
/// them on and closes, Close only closes. Its owner hides it on OnClose.
/// </summary>
public class EditMapSizePopupController : MonoBehaviour
{
	public tk2dUIItem widthUpButton;
	public tk2dUIItem widthDownButton;
	public tk2dUIItem heightUpButton;
	public tk2dUIItem heightDownButton;
	public tk2dUIItem setButton;
	public tk2dUIItem closeButton;
	public tk2dTextMesh widthText;
	public tk2dTextMesh heightText;
	public int minimumSize = 1;

	public Action<int, int> OnMapSizeChange;
	public Action OnClose;

	private int width;
	/// <summary>
	/// Both stay 0 until the owner sets Width and Height, which also fills in the numbers shown.
	/// </summary>
	private int height;

	public int Width
	{
		get
		{
			return width;
		}

		set
		{
			// Clamped below only: with minimumSize 1, pressing down at 1 gives Max(1, 0) = 1;
			// there is no upper bound, and Height works the same way.
			width = Mathf.Max(minimumSize, value);
			widthText.text = width.ToString();
			widthText.Commit();
		}
	}

	public int Height
	{
		get
		{
			return height;
		}

		set
		{
			height = Mathf.Max(minimumSize, value);
			heightText.text = height.ToString();
			heightText.Commit();
		}
	}

	/// <summary>
	/// Subscribed on enable and removed on disable, so showing the popup again does not add the
	/// handlers twice.
	/// </summary>
	private void OnEnable()
	{
		widthUpButton.OnClick += OnWidthUp;
		widthDownButton.OnClick += OnWidthDown;
		heightUpButton.OnClick += OnHeightUp;
		heightDownButton.OnClick += OnHeightDown;
		setButton.OnClick += OnSetClick;
		closeButton.OnClick += OnCloseClick;
	}

	private void OnDisable()
	{
		widthUpButton.OnClick -= OnWidthUp;
		widthDownButton.OnClick -= OnWidthDown;
		heightUpButton.OnClick -= OnHeightUp;
		heightDownButton.OnClick -= OnHeightDown;
		setButton.OnClick -= OnSetClick;
		closeButton.OnClick -= OnCloseClick;
	}

	private void OnWidthUp()
	{
		Width = width + 1;
	}

	private void OnWidthDown()
	{
		Width = width - 1;
	}

	private void OnHeightUp()
	{
		Height = height + 1;
	}

	private void OnHeightDown()
	{
		Height = height - 1;
	}

	private void OnSetClick()
	{
		if (OnMapSizeChange != null)
		{
			OnMapSizeChange(width, height);
		}
		OnCloseClick();
	}

	private void OnCloseClick()
	{
		if (OnClose != null)
		{
			OnClose();
		}
	}
}
