/*
 * Shows a preview for a god ability, drawing instances from one pool per configured key and
 * returning the previous instance to its pool on each switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EncyclopediaGodAbilityPreview : MonoBehaviour
{
	[System.Serializable]
	public class AbilityPreview
	{
		public string key;
		public GameObject preview;
	}
	
	public AbilityPreview[] previews;
	private AbilityPreview activePreview;
	private Dictionary<string, GameObjectPool> previewPools;
	
	/// <summary>
	/// Keys must be unique, as Dictionary.Add throws on a duplicate. activePreview starts with no
	/// instance, so the first switch has nothing to return.
	/// </summary>
	void Awake ()
	{
		if (previews == null)
			return;
		
		previewPools = new Dictionary<string, GameObjectPool> ();
		activePreview = new AbilityPreview ();
		
		for (int i = 0; i < previews.Length; i++) {			
			AbilityPreview previewInfo = previews [i];		
			GameObjectPool pool = new GameObjectPool ();
			pool.Prefab = previewInfo.preview;
			previewPools.Add (previewInfo.key, pool);
		}
	}
	
	void Start ()
	{
	
	}
	
	public void ShowPreview (string previewKey)
	{
		StartCoroutine (DelayedShowPreview (previewKey));
	}
	
	/// <summary>
	/// The swap waits for the end of two frames; previewKey must be a configured key, as the
	/// dictionary indexer throws otherwise.
	/// </summary>
	IEnumerator DelayedShowPreview (string previewKey)
	{
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		
		if (activePreview.preview != null) {
			GameObjectPool oldActivePool = previewPools [activePreview.key];
			oldActivePool.ReturnInstance (activePreview.preview);
		}

        GameObjectPool pool = previewPools[previewKey];
		GameObject preview = pool.GetInstance ();
		activePreview.key = previewKey;
		activePreview.preview = preview;
		
		preview.transform.parent = this.transform;
		preview.transform.localScale = Vector3.one;
		preview.transform.localPosition = Vector3.zero;
	}
}
