/*
 * Keeps a cave slot's occupancy in step across peers using Unity NetworkView RPCs. When the local
 * CaveSlotController opens or closes its UI, the server broadcasts the new state directly. A
 * client instead asks the server, which approves only if the slot is free or already held by the
 * sender. ReceiveOccupied and ReceiveUnOccupied then set occupied, occupantLocalHero and the slot
 * sprite on every peer, and these calls are buffered so players who join later get them too. When
 * the occupying player disconnects, the server frees the slot.
 */
using System;
using UnityEngine;

public class NetworkCaveSlotController : MonoBehaviour
{
	public NetworkPlayer occupant;

	public CaveSlotController caveSlotController;

	private bool isHeroInRange;

	private void Awake()
	{
		// Hooks are attached in Awake, so caveSlotController must already be assigned when the
		// object wakes.
		this.caveSlotController.OnOpenCaveSlotUI += new Action<CaveSlotController>(this.OnOccupyCaveSlot);
		this.caveSlotController.OnCloseCaveSlotUI += new Action<CaveSlotController>(this.OnUnOccupyCaveSlot);
		this.caveSlotController.heroInteractableController.OnHeroEnterRange += new Action<GameObject>(this.OnHeroEnterRange);
		this.caveSlotController.heroInteractableController.OnHeroExitRange += new Action<GameObject>(this.OnHeroExitRange);
	}

	private void Start()
	{
	}

	private void OnPlayerDisconnected(NetworkPlayer player)
	{
		// Only the server releases the slot, and only when the disconnecting player is the one
		// recorded as occupant.
		if (Network.isServer && player == this.occupant)
		{
			base.GetComponent<NetworkView>().RPC("ReceiveUnOccupied", RPCMode.AllBuffered, new object[0]);
		}
	}

	private void OnOccupyCaveSlot(CaveSlotController caveSlotController)
	{
		if (Network.isServer)
		{
			// The server claims the slot for itself without asking, using AllBuffered so every
			// peer, including ones that connect later, records it.
			base.GetComponent<NetworkView>().RPC("ReceiveOccupied", RPCMode.AllBuffered, new object[]
			{
				Network.player
			});
		}
		else if (Network.isClient)
		{
			// The client sets no state here; its UI opens right away, and a refusal later closes
			// it through ReceiveOccupyApproval.
			base.GetComponent<NetworkView>().RPC("ReceiveOccupyRequest", RPCMode.Server, new object[0]);
		}
	}

	private void OnUnOccupyCaveSlot(CaveSlotController caveSlotController)
	{
		if (Network.isServer)
		{
			base.GetComponent<NetworkView>().RPC("ReceiveUnOccupied", RPCMode.AllBuffered, new object[0]);
		}
		else if (Network.isClient)
		{
			base.GetComponent<NetworkView>().RPC("ReceiveUnOccupyRequest", RPCMode.Server, new object[0]);
		}
	}

	private void OnHeroEnterRange(GameObject hero)
	{
		this.isHeroInRange = true;
	}

	private void OnHeroExitRange(GameObject hero)
	{
		this.isHeroInRange = false;
	}

	[RPC]
	private void ReceiveOccupyRequest(NetworkMessageInfo info)
	{
		// Approves when the slot is free or the sender already holds it, so a repeat request from
		// the occupant also succeeds.
		if (!this.caveSlotController.occupied || this.occupant == info.sender)
		{
			base.GetComponent<NetworkView>().RPC("ReceiveOccupyApproval", info.sender, new object[]
			{
				true
			});
			// The approval goes only to the sender, while the occupancy change goes to every peer.
			base.GetComponent<NetworkView>().RPC("ReceiveOccupied", RPCMode.AllBuffered, new object[]
			{
				info.sender
			});
		}
		else
		{
			base.GetComponent<NetworkView>().RPC("ReceiveOccupyApproval", info.sender, new object[]
			{
				false
			});
		}
	}

	[RPC]
	private void ReceiveUnOccupyRequest(NetworkMessageInfo info)
	{
		// Requests from anyone but the current occupant are dropped without a reply.
		if (this.occupant == info.sender)
		{
			base.GetComponent<NetworkView>().RPC("ReceiveUnOccupied", RPCMode.AllBuffered, new object[0]);
		}
	}

	[RPC]
	private void ReceiveOccupied(NetworkPlayer occupant)
	{
		this.occupant = occupant;
		this.caveSlotController.occupied = true;
		// This peer counts as the local occupant only when the occupant is its own network player.
		this.caveSlotController.occupantLocalHero = (occupant == Network.player);
		if (occupant != Network.player && this.isHeroInRange)
		{
			// A hero in range on another peer loses the highlight, since someone else now holds
			// the slot.
			this.caveSlotController.sprite.spriteId = this.caveSlotController.sprite.GetSpriteIdByName(this.caveSlotController.normalSpriteName);
		}
	}

	[RPC]
	private void ReceiveOccupyApproval(bool approved)
	{
		if (approved)
		{
			this.occupant = Network.player;
			this.caveSlotController.occupantLocalHero = true;
			this.caveSlotController.occupied = true;
			// OpenBuildCaveUI returns early if the client's UI is already open, so an approval
			// does not reopen it.
			this.caveSlotController.OpenBuildCaveUI();
		}
		else
		{
			this.caveSlotController.CloseBuildCaveUI();
		}
	}

	[RPC]
	private void ReceiveUnOccupied()
	{
		this.caveSlotController.occupied = false;
		// Resetting occupantLocalHero to true lets any hero use the free slot again.
		this.caveSlotController.occupantLocalHero = true;
		// The occupant field is not cleared above, so this compares against the previous occupant:
		// other peers with a hero in range get the pressed sprite back.
		if (this.occupant != Network.player && this.isHeroInRange)
		{
			this.caveSlotController.sprite.spriteId = this.caveSlotController.sprite.GetSpriteIdByName(this.caveSlotController.pressedSpriteName);
		}
	}
}
