using UnityEngine;

public class NetworkBoneBarricadeController : MonoBehaviour
{
	public BoneBarricadeController barricadeController;
	public BoneBarricadeRepairController boneBarricadeRepair;
	public BoneBarricadeItemController boneBarricadeItemController;
	/// <summary>
	/// Holds the default player until an occupancy RPC sets it.
	/// </summary>
	private NetworkPlayer occupant = new NetworkPlayer();
	void Start()
	{
		if (barricadeController == null)
			barricadeController = GetComponent(typeof(BoneBarricadeController)) as BoneBarricadeController;


		if (boneBarricadeRepair == null)
			boneBarricadeRepair = GetComponent(typeof(BoneBarricadeRepairController)) as BoneBarricadeRepairController;

		// The server reports health, damage and destruction. Clients disable the local controller
		// and only forward repair start/stop to the server.
		if (Network.isServer)
		{
			barricadeController.healthBar.GetComponent<HealthBarController>().OnHealthBarShown += OnHealthBarShown;
			barricadeController.healthBar.GetComponent<HealthBarController>().OnHealthBarHiddden += OnHealthBarHidden;
			barricadeController.OnBarricadeDestroyed += OnBarricadeDestroyed;
			boneBarricadeRepair.OnBarricadeDamaged += OnBarricadeDamaged;
			boneBarricadeRepair.OnBarricadeFullyRepaired += OnBarricadeFullyRepaired;
		}
		else if (Network.isClient)
		{
			// disable the barricade controller (we don't need it for clients)
			barricadeController.enabled = false;
			boneBarricadeRepair.OnStartRepairCalled += OnStartRepairCalled;
			boneBarricadeRepair.OnStopRepairCalled += OnStopRepairCalled;
		}

		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			boneBarricadeRepair.OnRepairerEnterRange += OnRepairerEnterRange;
			boneBarricadeRepair.OnRepairerExitRange += OnRepairerExitRange;
		}

	}

	/// <summary>
	/// Clears buffered occupancy RPCs so late joiners don't receive them for a removed object.
	/// </summary>
	void OnDisable()
	{
		// remove any cached RPCs for this object on disable (when destroyed)
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
	}

	private void OnRepairerEnterRange(GameObject repairer)
	{
		if (Network.isServer)
		{
			// declare ourselves as the occupant
			GetComponent<NetworkView>().RPC("ReceiveOccupied", RPCMode.AllBuffered, Network.player);
			
		}
		else if (Network.isClient)
		{
			// Clients only ask; occupancy is set when the server answers with
			// ReceiveOccupyApproval.
			GetComponent<NetworkView>().RPC("ReceiveOccupyRequest", RPCMode.Server);
		}
	}

	private void OnRepairerExitRange(GameObject repairer)
	{
		if (Network.isServer)
		{
			GetComponent<NetworkView>().RPC("ReceiveUnOccupied", RPCMode.AllBuffered);
		}
		else if (Network.isClient)
		{
			// The server ignores this unless the sender is the current occupant.
			GetComponent<NetworkView>().RPC("ReceiveUnOccupyRequest", RPCMode.Server);
		}
	}
	private void OnBarricadeDamaged()
	{
		// send an RPC to the player that's repairing data telling them that they need to repair it
		if (occupant == Network.player)
			this.ReceiveRepairRequest();
		else GetComponent<NetworkView>().RPC("ReceiveRepairRequest", occupant);
	}

	private void OnBarricadeFullyRepaired()
	{
		// send an RPC to the player that's repairing data telling them that they can stop repairing it
		if (occupant == Network.player)
			this.ReceiveRepairStop();
		else GetComponent<NetworkView>().RPC("ReceiveRepairStop", occupant);
	}

	private void OnStartRepairCalled(RepairData data)
	{
		// Packet type 5 must match the SendPacket argument. Rate is written before interval, the
		// order ReceiveStartRepairCall reads them.
		PacketWriter.BuildPacket(5);
		PacketWriter.AddFloat(data.RepairRate);
		PacketWriter.AddFloat(data.RepairInterval);
		GetComponent<NetworkView>().SendPacket("ReceiveStartRepairCall", RPCMode.Server, 5, PacketWriter.PacketBytes);
	}

	private void OnStopRepairCalled()
	{
		GetComponent<NetworkView>().RPC("ReceiveStopRepairCall", RPCMode.Server);

	}

	void OnBarricadeDestroyed()
	{
		// send info to the client to handle destruction animation for the barricade
		GetComponent<NetworkView>().RPC("ReceiveBarricadeDestroyed", RPCMode.All);

		// call OnBoneBarricadeDestroyed for item barricade
		if (boneBarricadeItemController == null) {
			// wait for networkview to try to replicate then remove the barricade object

			Invoke("DestroyBarricade",0.1f);
		}
		else GetComponent<NetworkView> ().RPC ("ReceiveOnBoneBarricadeDestroyed", RPCMode.Others);
	}

	void DestroyBarricade()
	{
		// Clears buffered RPCs before the object and its view go away.
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		Network.Destroy(gameObject);
	}

	void OnHealthBarShown(float percentage)
	{
		GetComponent<NetworkView>().RPC("ReceiveHealthBarShow", RPCMode.Others, percentage);
	}

	void OnHealthBarHidden()
	{
		GetComponent<NetworkView>().RPC("ReceiveHealthBarHide", RPCMode.Others);
	}
	#region RPCCalls
	[RPC]
	private void ReceiveHealthBarShow(float percentage)
	{
		barricadeController.healthBar.GetComponent<HealthBarController>().ShowHealthBar(percentage);
	}
	
	[RPC]
	private void ReceiveHealthBarHide()
	{
		barricadeController.healthBar.GetComponent<HealthBarController>().HideHealthBar();
	}

	[RPC]
	private void ReceiveBarricadeDestroyed()
	{
		if (boneBarricadeRepair.OnObjectDestroyed != null)
			boneBarricadeRepair.OnObjectDestroyed(boneBarricadeRepair);
	}

	[RPC]
	private void ReceiveRepairRequest()
	{
		if (boneBarricadeRepair.OnRepairRequest != null)
			boneBarricadeRepair.OnRepairRequest(boneBarricadeRepair);
	}

	[RPC]
	private void ReceiveRepairStop()
	{
		if (boneBarricadeRepair.OnRepairFull != null)
			boneBarricadeRepair.OnRepairFull(boneBarricadeRepair);
	}
	[RPC]
	private void ReceiveStartRepairCall(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		// Arguments evaluate left to right, so the first float read is the rate and the second is
		// the interval.
		RepairData data = new RepairData(PacketReader.ReadFloat(), PacketReader.ReadFloat());
		boneBarricadeRepair.StartRepair(data);
	}

	[RPC]
	private void ReceiveStopRepairCall()
	{
		boneBarricadeRepair.StopRepair();
	}

	[RPC]
	private void ReceiveOnBoneBarricadeDestroyed ()
	{
		barricadeController.healthBar.SetActive (false);
		boneBarricadeItemController.OnBarricadeDestroyed ();
	}

	[RPC]
	private void ReceiveOccupyRequest(NetworkMessageInfo info)
	{
		// if the barricade hasn't been occupied previously or if the occupant is the same
		if (!boneBarricadeRepair.occupied || occupant == info.sender)
		{
			// make that player the occupant
			occupant = info.sender;
			// let the client know they can start repairing
			GetComponent<NetworkView>().RPC("ReceiveOccupyApproval", info.sender, true);
			
			// let everyone know that this barricade is now occupied
			GetComponent<NetworkView>().RPC("ReceiveOccupied", RPCMode.AllBuffered, info.sender);
		}
		else GetComponent<NetworkView>().RPC("ReceiveOccupyApproval", info.sender, false);
	}

	[RPC]
	private void ReceiveUnOccupyRequest(NetworkMessageInfo info)
	{
		// if the occupant is the same as the sender of the message
		if (occupant == info.sender)
			GetComponent<NetworkView>().RPC("ReceiveUnOccupied", RPCMode.AllBuffered);
	}

	[RPC]
	private void ReceiveOccupied(NetworkPlayer occupant)
	{
		this.occupant = occupant;
		boneBarricadeRepair.occupied = true;
		// Each peer works out for itself whether it holds the barricade.
		boneBarricadeRepair.localRepairerOccupying = occupant == Network.player;
	}

	[RPC]
	private void ReceiveOccupyApproval(bool approved)
	{
		if (approved)
		{
			// Sets local state at once, without waiting for the broadcast ReceiveOccupied.
			occupant = Network.player;
			boneBarricadeRepair.occupied = true;
			boneBarricadeRepair.localRepairerOccupying = true;
		}
	}

	[RPC]
	private void ReceiveUnOccupied()
	{
		boneBarricadeRepair.occupied = false;
		boneBarricadeRepair.localRepairerOccupying = false;
	}
	
	#endregion
}
