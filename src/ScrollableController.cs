/*
 * Lays out ScrollableItem objects in a grid inside a tk2dUIScrollableArea's content container,
 * filling each row left to right before starting the next. Setting Items to a non-null list
 * destroys every existing child of the content container and then runs Layout; setting null only
 * clears the reference.
 */
using System.Collections.Generic;

using UnityEngine;

public class ScrollableItem
{
	public GameObject					gameObject;
	public float						height;
	public float						width;
	public Vector2						center;
}

public class ScrollableController : MonoBehaviour
{
	public enum ScrollAxis
	{
		x, y
	}

	public int							numberOfColumns						= 2;
	public float						leftPadding;
	public float						columnWidth;
	public float						columnPadding;
	public float						topPadding;
	public float						rowHeight;
	public float						rowPadding;
	public tk2dUIScrollableArea			scrollableArea;

	
	private List<ScrollableItem>		items;
	public List<ScrollableItem>			Items
	{
		get
		{
			return items;
		}
		
		set
		{
			items = value;
			
			if (items != null)
			{
				foreach(Transform child in scrollableArea.contentContainer.transform)
				{
					Destroy(child.gameObject);
				}
				
				Layout();
			}
		}
	}
	
	private void Start()
	{
	}
	
	
	private void Layout()
	{
		if (items == null)
			return;
		
		if (items.Count == 0)
			return;
	
		List<ScrollableItem> placedSlots	= new List<ScrollableItem>();
		List<ScrollableItem> toPlace		= new List<ScrollableItem>();
		
		toPlace.AddRange(items);
		
		// Row centers start half a row below topPadding and move down by rowHeight plus
		// rowPadding; with topPadding 0, rowHeight 100 and rowPadding 10, rows sit at -50, -160
		// and -270.
		float height						= topPadding - rowHeight / 2.0f;
		
		while(toPlace.Count > 0)
		{
			float width						= leftPadding + columnWidth / 2.0f;
			
			for(int i = 0; i < numberOfColumns; i++)
			{
				ScrollableItem slot			= toPlace[0];
				Vector3 position			= new Vector3(width, height, 0.0f);
				
				slot.gameObject.transform.parent			= scrollableArea.contentContainer.transform;
				slot.gameObject.transform.localPosition		= position;
				
				// The column step is columnWidth plus columnPadding; with leftPadding 10,
				// columnWidth 100 and columnPadding 5, centers are 60, 165 and 270.
				width						= width + columnWidth / 2.0f + columnPadding + columnWidth / 2.0f;
				
				// Overwritten at each placement, so the final value reaches the bottom edge of the
				// last row, e.g. 270 + 50 = 320 for a row centered at -270.
				scrollableArea.ContentLength				= Mathf.Abs(position.y) + rowHeight / 2.0f;
				
				placedSlots.Add(slot);
				
				toPlace.RemoveAt(0);
				
				if (toPlace.Count == 0)
					break;
			}
			
			height						= height - rowHeight / 2.0f - rowPadding - rowHeight / 2.0f;
		}
	}
}
