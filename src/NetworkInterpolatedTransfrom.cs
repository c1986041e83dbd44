using UnityEngine;

/// <summary>
/// Plays remote transforms a fixed time in the past by blending buffered network states, so updates
/// arriving late still move smoothly.
/// </summary>
public class NetworkInterpolatedTransfrom : MonoBehaviour
{
	public bool lateUpdateSynchronization = false;
	
	private int timestampCount;
	public double interpolationBackTime = 0.1;
	
	public bool localPositionInterpolate = true;
	public bool localRotationInterpolate = true;
	public bool localEulerInterpolate = true;
	
	TransformState[] bufferedState = new TransformState[20];
	
	internal struct TransformState
	{
		internal double timestamp;
		internal Vector3 position;
		internal Quaternion rotation;
		internal Vector3 eulerAngles;
	}
	
	void OnSerializeNetworkView( BitStream stream, NetworkMessageInfo info )
	{
		if ( stream.isWriting )
		{
			// The flags pick local or world space when sending, but the receiver always applies
			// them as local values, so sender and receiver must agree on the hierarchy.
			Vector3 localPosition = localPositionInterpolate ? transform.localPosition : transform.position;
			Quaternion localRotation = localRotationInterpolate ? transform.localRotation : transform.rotation;
			Vector3 localEulerAngles = localEulerInterpolate ? transform.localEulerAngles : transform.eulerAngles;

			stream.Serialize( ref localPosition );
			stream.Serialize( ref localRotation );
			stream.Serialize( ref localEulerAngles );
		}
		else
		{
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			Vector3 eulerAngles = Vector3.zero;
			
			stream.Serialize( ref position );
			stream.Serialize( ref rotation );
			stream.Serialize( ref eulerAngles );
			
			// Shifts the buffer one slot so index 0 is always the newest state; the oldest of the
			// 20 slots is dropped.
			for ( int i = bufferedState.Length - 1; i >= 1; i-- ) 
			{
				bufferedState[i] = bufferedState[i-1];                
			}
			
			TransformState transformState;
			transformState.timestamp = info.timestamp;
			transformState.position = position;
			transformState.rotation = rotation;
			transformState.eulerAngles = eulerAngles;
			bufferedState[0] = transformState;
			
			// Counts filled slots up to the buffer size, so playback never reads slots that were
			// never written.
			timestampCount = Mathf.Min( timestampCount + 1, bufferedState.Length );
			
			for ( int i = 0; i < timestampCount - 1; i++ )
			{
				// Newest-first order is expected; an older timestamp in front of a newer one is
				// only logged, not reordered.
				if ( bufferedState[i].timestamp < bufferedState[i + 1].timestamp )
				{
					DLogger.LogError( "NetworkInterpolatedTransform: State inconsistent" );
				}
			}
		}
	}
	
	private void Update()
	{
		// Only non-owners interpolate; the owner's transform is the source being sent.
		if ( !GetComponent<NetworkView>().isMine
		     && !lateUpdateSynchronization ) 
		{
			TransformInterpolate();
		}
	}

	private void LateUpdate() 
	{
		if ( !GetComponent<NetworkView>().isMine
		     && lateUpdateSynchronization ) 
		{
			TransformInterpolate();
		}
	}
	
	void TransformInterpolate()
	{
		double currentTime = Network.time;
		// With the default 0.1, the playback time at Network.time 10.000 is 9.900.
		double interpolationTime = currentTime - interpolationBackTime;

		// We have a window of interpolationBackTime where we basically play 
		// By having interpolationBackTime the average ping, you will usually use interpolation.
		// And only if no more data arrives we will use extrapolation
		if ( bufferedState[0].timestamp > interpolationTime )
		{
			for ( int i = 0; i < timestampCount; i++)
			{
				// Takes the first state no newer than playback time, or the oldest if all are
				// newer, so the loop always assigns and returns.
				if ( bufferedState[i].timestamp <= interpolationTime || i == timestampCount-1 )
				{
					// The state one slot newer (<100ms) than the best playback state
					TransformState rhs = bufferedState[Mathf.Max( i - 1, 0 )];
					// The best playback state (closest to 100 ms old (default time))
					TransformState lhs = bufferedState[i];
					
					// Use the time between the two slots to determine if interpolation is necessary
					double length = rhs.timestamp - lhs.timestamp;
					// For a single buffered state, or two with almost equal timestamps, t stays 0
					// and the older state is used as is.
					float t = 0.0F;
					// As the time difference gets closer to 100 ms t gets closer to 1 in 
					// which case rhs is only used
					// Example:
					// Time is 10.000, so sampleTime is 9.900 
					// lhs.time is 9.910 rhs.time is 9.980 length is 0.070
					// t is 9.900 - 9.910 / 0.070 = 0.14. So it uses 14% of rhs, 86% of lhs.
					if ( length > 0.0001 )
						t = (float)( ( interpolationTime - lhs.timestamp ) / length );
					
					// if t=0 => lhs is used directly
					// this is generally our case
					transform.localPosition = Vector3.Lerp( lhs.position, rhs.position, t );
					transform.localRotation = Quaternion.Lerp( lhs.rotation, rhs.rotation, t );
					transform.localEulerAngles = Vector3.Lerp( lhs.eulerAngles, rhs.eulerAngles, t );
					
					return;
				}
			}
		}
		else
		{
			// Playback time is past the newest state, so the object snaps to it and holds until
			// more data arrives.
			TransformState latest = bufferedState[0];

			transform.localPosition = latest.position;
			transform.localRotation = latest.rotation;
			transform.localEulerAngles = latest.eulerAngles;
		}
	}
}
