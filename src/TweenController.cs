/*
 * Wraps iTween.ValueTo to tween this object's local position or local scale. Each update sets the
 * transform through a named callback, and completion is reported through OnTweenMoveCompleted or
 * OnTweenScaleCompleted. Starting a move or rescale first stops any running tween of the same
 * kind, and the new one starts from the current transform value.
 */
using UnityEngine;
using System.Collections;
using System;

public class TweenController : MonoBehaviour {

	public Action OnTweenMoveCompleted;
	public Action OnTweenScaleCompleted;

	public void MoveLocal(Vector3 position, float time) {
		// Stopping by name lets a new call take over midway; "from" reads the current position, so
		// there is no jump.
		iTween.StopByName(gameObject, "move");
		Hashtable args = new Hashtable();
		args.Add ("type", "move");
		args.Add ("name", "move");
		args.Add ("from", transform.localPosition);
		args.Add ("to", position);
		args.Add ("time", time);
		// iTween finds these callbacks by method name on the gameObject, so renaming
		// UpdateLocalPosition, UpdateScale or the complete handlers stops them from being called.
		args.Add ("onupdate", "UpdateLocalPosition");
		args.Add ("looptype", iTween.LoopType.none);
		args.Add ("easetype", iTween.EaseType.linear);
		args.Add ("oncomplete", "OnMoveComplete");
		// Uses scaled time, so a Time.timeScale of 0 pauses the tween.
		args.Add ("ignoretimescale", false);
		iTween.ValueTo (gameObject, args);
	}
	
	public void Rescale(Vector3 scale, float time) {
		iTween.StopByName(gameObject, "rescale");
		Hashtable args = new Hashtable();
		args.Add ("type", "rescale");
		args.Add ("name", "rescale");
		args.Add ("from", transform.localScale);
		args.Add ("to", scale);
		args.Add ("time", time);
		args.Add ("onupdate", "UpdateScale");
		args.Add ("looptype", iTween.LoopType.none);
		args.Add ("easetype", iTween.EaseType.linear);
		args.Add ("oncomplete", "OnScaleComplete");
		args.Add ("ignoretimescale", false);
		iTween.ValueTo (gameObject, args);
	}
	
	private void UpdateLocalPosition(Vector3 position) {
		transform.localPosition = position;
	}
	
	private void UpdateScale(Vector3 scale) {
		transform.localScale = scale;
	}
	
	/// <summary>
	/// The callback field is not cleared after it runs; it stays until a caller assigns a new one.
	/// </summary>
	private void OnScaleComplete() {
		if (OnTweenScaleCompleted != null) {
			OnTweenScaleCompleted();
		}
	}
	
	private void OnMoveComplete() {
		if (OnTweenMoveCompleted != null) {
			OnTweenMoveCompleted();
		}
	}
}
