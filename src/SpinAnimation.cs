/*
 * Rotates this object about its z axis at rotationSpeed degrees per second while playing; playing
 * starts on enable when autoPlay is set, or when AutoPlay is set true.
 */
using UnityEngine;

public class SpinAnimation : MonoBehaviour 
{
	public float rotationSpeed = 0.2f;
	private bool isPlaying;
	private Transform myTransform;

	[SerializeField]
	private bool autoPlay = true;
	public bool AutoPlay 
	{
		get
		{
			return autoPlay;
		}
		set
		{
			// Setting false leaves a running spin going; only Stop halts it.
			autoPlay = value;
			if(autoPlay)
			{
				Play();
			}
		}
	}

	#region Unity
	private void Awake()
	{
		myTransform = transform;
	}

	private void OnEnable()
	{
		if(autoPlay)
		{
			Play();
		}
	}
	#endregion

	public void Play()
	{
		isPlaying = true;
	}

	public void Stop()
	{
		isPlaying = false;
	}

	private void Update()
	{
		if(!isPlaying)
		{
			return;
		}

		myTransform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
	}
}
