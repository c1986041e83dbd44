// Stand-in for tk2dClippedSprite: a sprite that shows only its clip rectangle (0..1 of the sprite).
using System;
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Vector2 _clipBottomLeft = new Vector2(0, 0);
	public Vector2 _clipTopRight = new Vector2(1, 1);

	public Vector2 clipBottomLeft
	{
		get { return _clipBottomLeft; }
		set { _clipBottomLeft = value; }
	}

	public Vector2 clipTopRight
	{
		get { return _clipTopRight; }
		set { _clipTopRight = value; }
	}

	public Rect ClipRect
	{
		get { return new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y); }
		set
		{
			_clipBottomLeft = new Vector2(value.x, value.y);
			_clipTopRight = new Vector2(value.xMax, value.yMax);
		}
	}
}
