/*
 * Throws a loot object in a random sideways arc and detects when it has fallen back to endHeight.
 * Launch broadcasts OnTrajectoryStarted, may pick a random velocity, and applies it to the body.
 * FixedUpdate adds extra downward force until landing. On the server, offline, or for a pebble
 * effect, Update freezes the body at landing and broadcasts OnTrajectoryFinished and optionally
 * ShowDropDownAnimation. Other components hear of both events only through these name-based
 * messages.
 */
using UnityEngine;

public class CurrencyObjectForce : MonoBehaviour {

	public Vector3 LaunchVelocity = Vector3.zero;

    public LaunchDirection launchDirection;
	private bool trajectoryFinished = false;
	public float endHeight = 0f;
	private bool hasLaunched = false;
    public bool isPebbleEffect = false;

	public int[] XRange = new int[2] {300, 501};
	public int[] YRange = new int[2] {450, 501};
	public bool canShowDropDownAnimation = true;
	public Rect worldBounds = new Rect(0, 0, 1024, 768);
	public bool randomLaunch = true;

	void Start () {
	}

	void Update () {
		if(Network.peerType == NetworkPeerType.Server 
			|| Network.peerType == NetworkPeerType.Disconnected
			|| isPebbleEffect)
		{
			// The trajectoryFinished flag makes the landing messages fire only once.
			if (transform.position.y <= endHeight && !trajectoryFinished)
			{
				trajectoryFinished = true;
				// A kinematic body stops moving under physics, so the object stays where it
				// landed.
				GetComponent<Rigidbody>().isKinematic = true;
				BroadcastMessage("OnTrajectoryFinished", SendMessageOptions.DontRequireReceiver);
			
				if(canShowDropDownAnimation)
					BroadcastMessage("ShowDropDownAnimation", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void FixedUpdate () {
		if (!trajectoryFinished)
		{
			// Each physics step adds twice the object's weight along gravity, which makes the fall
			// faster.
			GetComponent<Rigidbody>().AddForce(Physics.gravity * GetComponent<Rigidbody>().mass * 2.0f);
		}
	}

	public void Launch () {
		BroadcastMessage("OnTrajectoryStarted", SendMessageOptions.DontRequireReceiver);
		
		if (randomLaunch)
			RandomizeLaunchVelocity();
		
		// A kinematic body ignores velocity, so velocity is only set on a dynamic one.
		if (!GetComponent<Rigidbody>().isKinematic)
		{
			GetComponent<Rigidbody>().velocity = LaunchVelocity;
		}

		hasLaunched = true;
	}

	private void RandomizeLaunchVelocity () {
		// This picks -1 or 1, because Random.Range with ints excludes its upper bound and so
		// returns index 0 or 1.
		int side = new int[2]{-1, 1}[Random.Range(0, 2)];
		
		//Launch Velocity Value
		LaunchVelocity.x = Random.Range (XRange[0], XRange[1]) * side;
		LaunchVelocity.y = Random.Range (YRange[0], YRange[1]);
		
		//Found that if we launch the loot right at the edge of the level, dunno why, but the loot will slowly creep off screen. This simple check fixes that.
		float pebbleLandLocation = transform.position.x + (150 * side);
		if (pebbleLandLocation < worldBounds.xMin)
			LaunchVelocity.x = Mathf.Abs (LaunchVelocity.x);

		else if(pebbleLandLocation > worldBounds.xMax)
			LaunchVelocity.x = -Mathf.Abs (LaunchVelocity.x);
		
		//Launch Direction
		if (LaunchVelocity.x > 0)
			launchDirection = LaunchDirection.Right;
		
		else
			launchDirection = LaunchDirection.Left;
	}
}
