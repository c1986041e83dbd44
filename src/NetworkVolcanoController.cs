using UnityEngine;

// Keeps a volcano's eruptions in step: the server's countdown runs the volcano, and each second it
// counts is sent to the clients, whose volcanoes follow that remote countdown instead of their own.
public class NetworkVolcanoController : MonoBehaviour
{
	private VolcanoController volcanoController;

	private void Awake()
	{
		volcanoController = GetComponent<VolcanoController>();
		if (Network.isClient)
		{
			volcanoController.eruptionOnRemote = true;
			volcanoController.timer.checkPointsOnRemote = true;
		}
	}

	private void OnEnable()
	{
		if (Network.isServer)
		{
			volcanoController.OnVolcanoTimerSync += OnVolcanoTimerSync;
		}
	}

	private void OnDisable()
	{
		volcanoController.OnVolcanoTimerSync -= OnVolcanoTimerSync;
	}

	private void OnVolcanoTimerSync(float time)
	{
		GetComponent<NetworkView>().RPC("ReceiveVolcanoTimerSync", RPCMode.Others, time);
	}

	[RPC]
	private void ReceiveVolcanoTimerSync(float time)
	{
		volcanoController.timer.RemoteTimer(time);
	}
}
