/*
 * Loops the object from startPosition toward endPosition with a run clip playing, between Run and
 * Stop calls, and Stop leaves it wherever it is.
 */
using UnityEngine;

public class LoadingRunController : MonoBehaviour
{
	public string runAnimClipName;
	public tk2dSpriteAnimator animator;
	
	public Vector3 startPosition;
	public Vector3 endPosition;
	
	/// <summary>
	/// Distance moved per frame, not per second.
	/// </summary>
	public float speed;
	
	private bool running;
	
	private Transform myTransform;
	
	private void Awake()
	{
		myTransform = transform;
	}
	
	public void Run()
	{
		if (running) return;
		running = true;
		
		myTransform.localPosition = startPosition;
		animator.Play(runAnimClipName);
	}
	
	public void Stop()
	{
		if (!running) return;
		running = false;
		animator.Stop();
	}
	
	private void Update()
	{
		if (running)
		{
			myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition, endPosition, speed);
			
			// Converting to Vector2 ignores z, and within 0.3 units the object jumps back to the
			// start, repeating the run.
			if (Vector2.Distance(myTransform.localPosition, endPosition) <= 0.3f)
			{
				myTransform.localPosition = startPosition;
			}
		}
	}
}
