/*
 * Lays footprint prefabs along a polyline of anchors between two map markers, either all at once
 * or one per delay inside a coroutine, then calls OnConnectorCompleted with the stored stageInfo.
 * Each segment gets as many prints as its end anchor's footstep count, alternating right and left
 * and turned along the segment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StageMarkerConnector : MonoBehaviour
{
	public GameObject rightFootPrefab;
	public GameObject leftFootPrefab;
	[HideInInspector]
	public StageInfo stageInfo;
	
	public delegate void ConnectorDelegate(StageInfo info);
	public ConnectorDelegate OnConnectorCompleted;
	
	private enum Foot
	{
		Left, Right
	}
	
	public void CreateFootPrints(List<ConnectorAnchor> anchors)
	{
		// With fewer than two anchors there is no segment, so only the callback runs.
		if(anchors.Count < 2)
		{
			if (OnConnectorCompleted != null)
			{
				OnConnectorCompleted(stageInfo);
			}
			return;
		}
		
		for(int i=0; i<anchors.Count-1; i++)
		{
			ConnectorAnchor start = anchors[i];
			ConnectorAnchor end = anchors[i+1];
			Vector3 startPos = new Vector3(start.Position.x, start.Position.y, start.Position.z);
			Vector3 endPos = new Vector3(end.Position.x, end.Position.y, end.Position.z);
			for (int j = 0; j < end.ConnectorFootStepCount; j++) 
			{
				AddFootPrint(j, startPos, endPos, end.ConnectorFootStepCount);
			}
		}
		if (OnConnectorCompleted != null)
		{
			OnConnectorCompleted(stageInfo);
		}
	}
	
	public IEnumerator CreateFootPrintsAnimated(List<ConnectorAnchor> anchors, float stepRate)
	{
		if(anchors.Count >= 2)
		{
			for(int i=0; i<anchors.Count-1; i++)
			{
				ConnectorAnchor startAnchor = anchors[i];
				ConnectorAnchor endAnchor = anchors[i+1];
				Vector3 startPos = new Vector3(startAnchor.Position.x, startAnchor.Position.y, startAnchor.Position.z);
				Vector3 endPos = new Vector3(endAnchor.Position.x, endAnchor.Position.y, endAnchor.Position.z);
				for (int j = 0; j < endAnchor.ConnectorFootStepCount; j++) 
				{
					AddFootPrint(j, startPos, endPos, endAnchor.ConnectorFootStepCount);
					// The caller supplies the delay between prints; the callback fires only after
					// the last one.
					yield return new WaitForSeconds(stepRate);
				}
			}
		}
		if (OnConnectorCompleted != null)
		{
			OnConnectorCompleted(stageInfo);
		}
	}
	
	/// <summary>
	/// Spacing divides the 2D distance, z ignored, by count + 2, so the prints cover only the first
	/// part of the segment. Example: distance 120 and count 4 give spacing 20 and prints at 0, 20,
	/// 40 and 60. Even numbers are right feet, odd ones left.
	/// </summary>
	private void AddFootPrint(int footPrintNumber, Vector3 start, Vector3 end, int numberOfFootPrints) 
	{
		float segmentLength = Vector2.Distance(start, end) / (numberOfFootPrints + 2);
		Vector3 pos = Vector2DHelper.PointFromStartOfLine(start, end, segmentLength * (footPrintNumber));
		float angleFromOrigin = Vector2DHelper.AngleFromPointToPoint(start, end);
		
		Vector3 eulerAngles = new Vector3(0, 0, angleFromOrigin - 90);
		
		Foot footType;
		Vector3 offset = Vector3.zero;
		if (footPrintNumber % 2 == 1)
		{
			footType = Foot.Left;
			offset = Vector3.left;
		}
		else
		{
			footType = Foot.Right;
			offset = Vector3.right;
		}
		CreateFootPrint(footType, pos, eulerAngles, offset);
	}
	
	/// <summary>
	/// Rotates the print to face along the segment, shifts it 10 units to its own right or left so
	/// alternating feet form two tracks, and parents it to this connector.
	/// </summary>
	private void CreateFootPrint(Foot footType, Vector3 position, Vector3 eulerAngles, Vector3 offset) 
	{
		GameObject obj;
		switch (footType)
		{
		case Foot.Left:
			obj = Instantiate(leftFootPrefab, position, Quaternion.identity) as GameObject;
			break;
		case Foot.Right:
			obj = Instantiate(rightFootPrefab, position, Quaternion.identity) as GameObject;
			break;
		default:
			obj = Instantiate(leftFootPrefab, position, Quaternion.identity) as GameObject;
			break;
		}

		obj.transform.eulerAngles = eulerAngles;
		
		if (offset == Vector3.right)
		{
			obj.transform.position += obj.transform.right * 10;
		}
		else if (offset == -Vector3.right)
		{
			obj.transform.position -= obj.transform.right * 10;
		}
		obj.transform.parent = transform;
	}
}
