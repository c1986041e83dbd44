using UnityEngine;

/// <summary>
/// Relays owner-side monster events to the other peers through this object's NetworkView, and
/// applies incoming events on peers that do not own the monster.
/// </summary>
public class NetworkMonsterController : MonoBehaviour 
{
	public MonsterMeleeStateController meleeStateController;
	public MonsterRangeStateController rangeStateController;
	public NetworkInterpolatedTransfrom networkTransform;
	public LootDropper lootDropper;
	public MonsterAnimationController monsterAnimationController;
	public Health health;
	public HealthBarController healthbar;
	public MonsterSoundController soundController;
	public MonsterDebuffHandler debuffHandler;
	public MonsterPebbleDropPenalty monsterPebbleDropPenalty;
	
	// High case color for deserialization
	private Color monsterColor;

	
	// Called upon instantiating the prefab (server instantiated object)
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		//// If this is me, I will do all the things
		if(GetComponent<NetworkView>().isMine)
		{
			// The owner drives the monster itself, so no interpolation is needed
			networkTransform.enabled = false;			

			// Only the owning peer subscribes, so only the owner broadcasts state. The other peers
			// apply it through the Receive RPCs below.
			monsterAnimationController.OnAnimationChanged += OnAnimationChanged;
			monsterAnimationController.OnAnimationStopped += OnAnimationStopped;
			monsterAnimationController.OnAnimationPaused += OnAnimationPaused;
			monsterAnimationController.OnAnimationResumed += OnAnimationResumed;
			health.OnHealthChanged += OnHealthChanged;
			health.OnHealthDead += OnHealthDead;
			healthbar.OnHealthBarShown += OnHealthBarShown;
			healthbar.OnHealthBarHiddden += OnHealthBarHidden;
			soundController.OnPlayAttackSound += OnPlayAttackSound;
			soundController.OnPlayDeathSound += OnPlayDeathSound;
			debuffHandler.MudSlowDebuffAdded += OnMudSlowDebuffAdded;
			monsterPebbleDropPenalty.OnPebbleDropPenaltyUpdate += OnPebbleDropPenaltyUpdate;
		}
		else
		{
			// Monster logic only runs on the owner
			if(meleeStateController != null)
				meleeStateController.enabled = false;
			if(rangeStateController != null)
				rangeStateController.enabled = false;
			// On a non-owning peer, damage is relayed to the server through OnDamageTaken.
			GetComponent<MonsterDamageReceiver>().OnDamageTaken += OnDamageTaken;
			
			networkTransform.enabled = true;
		}	
	}

	// Awake is called upon instantiating the prefab (for all peers)
	// The sequence is Awake -> OnNetworkInstantiate
	void Awake()
	{
		// The freeze handler is added only while connected. OnFreezeDebuffAdded itself then acts
		// only on the server.
		if(Network.peerType != NetworkPeerType.Disconnected)
		{
			// All peers will listen to debuff events for color updates
			GetComponent<MonsterDebuffHandler>().FreezeDebuffAdded += OnFreezeDebuffAdded;
		}

		// Read from the sprite before any colour packet can arrive, so OnFreeze and OnUnfreeze
		// always have a value to send.
		monsterColor = GetComponent<tk2dSprite>().color;
	}

	// Start is called right after Awake
	void Start () 
	{
		// This code is server specific
		if(GetComponent<NetworkView>().isMine && Network.peerType == NetworkPeerType.Server)
		{
			// Listen in for death event
			monsterAnimationController.OnDeathAnimationComplete = null;
			// Assigning null first drops any earlier subscribers, so this handler ends up as the
			// only one even if Start runs again.
			monsterAnimationController.OnDeathAnimationComplete += DeathAnimationComplete;
			MonsterMovementController monsterMovementController = GetComponent<MonsterMovementController>();
			monsterMovementController.OnMonsterReachedEndOfWayPoint = null;
			monsterMovementController.OnMonsterReachedEndOfWayPoint += OnMonsterReachedEndOfWayPoint;
		}
	}
	
	// Called when prefab instance is destroyed
	void OnDisable()
	{
        // If this is the origin server, make sure to terminate all RPCs to prevent orphaned RPCs
		if(GetComponent<NetworkView>().isMine && Network.peerType != NetworkPeerType.Disconnected)
			Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
	}

	/// <summary>
	/// RPC names are strings matched to [RPC] methods by name. Renaming a Receive method without
	/// updating the string breaks the call with no compile error.
	/// </summary>
	private void OnPlayAttackSound()
	{
		GetComponent<NetworkView>().RPC("ReceivePlayAttackSound", RPCMode.Others);
	}

	private void OnPlayDeathSound()
	{
		GetComponent<NetworkView>().RPC("ReceivePlayDeathSound", RPCMode.Others);
	}
    
    // Forwards damage dealt by a hero on this peer to the server
    void OnDamageTaken(float damage, GameObject causeOfDamage)
    {
		// Monster has been attacked by something that's not a hero
		if(causeOfDamage == null || !causeOfDamage.CompareTag("Hero"))
			return;
		
		// Sending a packet because this call exceeds 49 bytes
		// The other solution if to break this RPC into several RPCs with 49 bytes each
		PacketWriter.BuildPacket(3);
		// The packet type 3 given to BuildPacket matches the packetType argument of SendPacket.
		// Receivers must read the fields in the order they were written.
		PacketWriter.AddFloat(damage);
		// The attacker is sent as its view ID, and the server turns it back into a GameObject with
		// GetGameObjectWithViewId.
		GetComponent<NetworkView>().SendPacket("ReceiveDamageTaken", RPCMode.Server, 3, PacketWriter.PacketBytes, causeOfDamage.GetComponent<NetworkView>().viewID);
    }

	void OnHealthChanged()
	{
		if(health == null)
			return;
		PacketWriter.BuildPacket(3);
		PacketWriter.AddFloat(health.CurrentHP);
		GetComponent<NetworkView>().SendPacket("ReceiveHealthChange", RPCMode.Others, 3, PacketWriter.PacketBytes);
	}	

	void OnHealthDead()
	{
		GetComponent<NetworkView>().RPC("ReceiveHealthDead", RPCMode.Others);
	}

	void OnHealthBarShown(float percentage)
	{
		PacketWriter.BuildPacket(3);
		PacketWriter.AddFloat(percentage);
		GetComponent<NetworkView>().SendPacket("ReceiveHealthBarShow", RPCMode.Others, 3, PacketWriter.PacketBytes);
	}

	void OnHealthBarHidden()
	{
		GetComponent<NetworkView>().RPC("ReceiveHealthBarHide", RPCMode.Others);
	}

	/// <summary>
	/// Server called function.
	/// Handles freeze debuff.
	/// If server, it will set the monster to a
	/// freeze state and makes all clients set the
	/// monster to a freeze state
	///
	/// If client, it will not do anything.
	/// Color changes are sent to the clients whenever the monster gets frozen
	/// or unfrozen
	/// </summary>
	void OnFreezeDebuffAdded()
	{
		if(Network.isServer)
		{
			// The component is added only on the first freeze, so OnFreeze and OnUnfreeze are
			// subscribed once per component. Later freezes only refresh the duration.
			IceboxDebuff iceboxDebuff = GetComponent<IceboxDebuff>();
			if(iceboxDebuff == null)
			{
				gameObject.AddComponent<IceboxDebuff>();
				iceboxDebuff = GetComponent<IceboxDebuff>();
				iceboxDebuff.OnFreeze += OnFreeze;
				iceboxDebuff.OnUnfreeze += OnUnfreeze;
			}
			else // If icebox debuff is already found, then refreshing the duration
			{
				iceboxDebuff.Freeze(true);
			}
		}
	}

	void OnMudSlowDebuffAdded(UnitEffect data)
	{
		// UnitEffect travels as a serialized string, and ReceiveMudSlowDebuff turns it back with
		// the same DataSerializer.
		string serialized = DataSerializer.SerializeData(data);
		PacketWriter.BuildPacket(3);
		PacketWriter.AddString(serialized);
		GetComponent<NetworkView>().SendPacket("ReceiveMudSlowDebuff", RPCMode.Others, 3, PacketWriter.PacketBytes);
	}


	/// <summary>
	/// A quick callback for all clients when
	/// the monster gets frozen.
	///
	/// I WOULD NOT CALL THIS A KOSHER SOLUTION.
	/// THIS IS PRETTY HARDCORE AND WEAK.
	/// </summary>
	void OnFreeze()
	{
		monsterColor = GetComponent<tk2dSprite>().color;
		// Sending across 4 floats.  No biggie.
		PacketWriter.BuildPacket(3);
		PacketWriter.AddFloat(monsterColor.r);
		PacketWriter.AddFloat(monsterColor.g);
		PacketWriter.AddFloat(monsterColor.b);
		PacketWriter.AddFloat(monsterColor.a);
		GetComponent<NetworkView>().SendPacket("ReceiveColorUpdate", RPCMode.Others, 3, PacketWriter.PacketBytes);
	}
	
	
	/// <summary>
	/// A quick callback for all clients when
	/// the monster gets unfrozen.
	///
	/// I WOULD NOT CALL THIS A KOSHER SOLUTION.
	/// THIS IS PRETTY HARDCORE AND WEAK.
	/// </summary>
	void OnUnfreeze()
	{
		monsterColor = GetComponent<tk2dSprite>().color;
		// Sending across 4 floats.  No biggie.
		PacketWriter.BuildPacket(3);
		PacketWriter.AddFloat(monsterColor.r);
		PacketWriter.AddFloat(monsterColor.g);
		PacketWriter.AddFloat(monsterColor.b);
		PacketWriter.AddFloat(monsterColor.a);
		GetComponent<NetworkView>().SendPacket("ReceiveColorUpdate", RPCMode.Others, 3, PacketWriter.PacketBytes);
	}


	void OnMonsterReachedEndOfWayPoint()
	{
		if(GetComponent<NetworkView>().isMine)
		{
			// Reaching the end also counts as a death, so listeners to either event see the
			// monster leave. Only the owner broadcasts these.
			Messenger<GameObject>.Broadcast("EventMonsterHasReachedEndWaypoint", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger<GameObject>.Broadcast("EventObjectHasDied", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		
        // Removing any origin-server RPCs.  I have seen some crazy instances where this function is already called...and yet the
        // the monsters continued to fetch RPCs from multiple sources.
		Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
		
		// Destroy regardless
		if(meleeStateController != null && meleeStateController.OnDestroyMonster != null)
				meleeStateController.DestroyMonster(gameObject, false);
		// Either controller may be missing, and the destroy call is made only when
		// OnDestroyMonster has a listener. Passing false here and true in DeathAnimationComplete
		// tells reaching the end apart from dying.
		if(rangeStateController != null && rangeStateController.OnDestroyMonster != null)
				rangeStateController.DestroyMonster(gameObject, false);
	}
	
	// This is called when the death animation is complete
	// since this is a server-only object, you can assume that I am running a server.
	// No other check necessary
	void DeathAnimationComplete()
	{
        // Buffered RPCs for this view are removed before destruction, so they are not replayed to
        // peers that join later.
        Network.RemoveRPCs(GetComponent<NetworkView>().viewID);

		// Destroy regardless
		if(meleeStateController != null && meleeStateController.OnDestroyMonster != null)
			meleeStateController.DestroyMonster(gameObject, true);
		if(rangeStateController != null && rangeStateController.OnDestroyMonster != null)
			rangeStateController.DestroyMonster(gameObject, true);
    }
	
	void OnAnimationChanged(string animationName, bool flippedX, bool flippedY)
	{
		// ReceivePlayMonsterAnimation reads string, bool, bool in this order. Reordering either
		// side corrupts the values.
		PacketWriter.BuildPacket(3);
		PacketWriter.AddString(animationName);
		PacketWriter.AddBoolean(flippedX);
		PacketWriter.AddBoolean(flippedY);
		GetComponent<NetworkView>().SendPacket("ReceivePlayMonsterAnimation", RPCMode.Others, 3, PacketWriter.PacketBytes);

	}
	
	void OnAnimationStopped()
	{
		GetComponent<NetworkView>().RPC("ReceiveMonsterAnimationStopped", RPCMode.Others);
	}
	
	void OnAnimationPaused()
	{
		GetComponent<NetworkView>().RPC("ReceiveMonsterAnimationPaused", RPCMode.Others);
	}
	
	void OnAnimationResumed()
	{
		GetComponent<NetworkView>().RPC("ReceiveMonsterAnimationResumed", RPCMode.Others);
	}
    
    void OnPebbleDropPenaltyUpdate(int pebbleDropPenalty)
    {
		PacketWriter.BuildPacket(3);
		PacketWriter.AddInt(pebbleDropPenalty);
		GetComponent<NetworkView>().SendPacket("ReceivePebbleDropPenaltyUpdate", RPCMode.Others, 3, PacketWriter.PacketBytes);
    }
	
	[RPC]
	void ReceivePlayMonsterAnimation(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		string animationName = PacketReader.ReadString();
		bool flippedX = PacketReader.ReadBool();
		bool flippedY = PacketReader.ReadBool();
		
		monsterAnimationController.PlayAnimation(animationName, flippedX, flippedY);
	}
	
	[RPC]
	void ReceiveMonsterAnimationStopped()
	{
		monsterAnimationController.Stop();
	}
	
	[RPC]
	void ReceiveMonsterAnimationPaused()
	{
		monsterAnimationController.Pause();
	}
	
	[RPC]
	void ReceiveMonsterAnimationResumed()
	{
		monsterAnimationController.Resume();
	}

	[RPC]
	void ReceiveDamageTaken(int packetType, byte[] packet, NetworkViewID networkViewId)
	{
		// Null when the attacker's view no longer exists on this peer. TakeDamage then receives a
		// null cause.
		GameObject causeOfDamage = GetGameObjectWithViewId(networkViewId);
		PacketReader.ReadPacket(packet);
		float damage = PacketReader.ReadFloat();
		
		// Damage is never negative and must be a real number
		if(float.IsNaN(damage) || float.IsInfinity(damage) || damage < 0f)
			return;
		
		GetComponent<MonsterDamageReceiver>().TakeDamage(damage, causeOfDamage);
	}

	[RPC]
	void ReceiveHealthChange(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		// Receivers overwrite their HP with the owner's value instead of computing it.
		health.CurrentHP = PacketReader.ReadFloat();
	}

	[RPC]
	void ReceiveHealthDead()
	{
		Messenger<GameObject>.Broadcast("EventObjectHasDied", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	[RPC]
	void ReceiveHealthBarShow(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		healthbar.ShowHealthBar(PacketReader.ReadFloat());
	}

	[RPC]
	void ReceiveHealthBarHide()
	{
		healthbar.HideHealthBar();
	}

	[RPC]
	void ReceiveColorUpdate(int pacektType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		float r = PacketReader.ReadFloat();
		float g = PacketReader.ReadFloat();
		float b = PacketReader.ReadFloat();
		float a = PacketReader.ReadFloat();
		Color c = new Color(r, g, b, a);
		
		monsterColor = c;
		GetComponent<tk2dSprite>().color = c;
	}

	[RPC]
	void ReceivePlayAttackSound()
	{
		soundController.PlayAttackSound();
	}

	[RPC]
	void ReceivePlayDeathSound()
	{
		soundController.PlayDeathSound();	
	}

	[RPC]
	void ReceiveMudSlowDebuff(int packetType, byte[] packet)
	{
		PacketReader.ReadPacket(packet);
		string serialized = PacketReader.ReadString();
		UnitEffect data = DataSerializer.DeserializeData<UnitEffect>(serialized);
		debuffHandler.AddMudSlowDebuff(data);
	}
    
    
    [RPC]
    void ReceivePebbleDropPenaltyUpdate(int packetType, byte[] packet)
    {
		PacketReader.ReadPacket(packet);
        monsterPebbleDropPenalty.PebbleDropPenalty = PacketReader.ReadInt();
    }
	
	
	#region Accessory class functions
	
	/// <summary>
	/// Returns null when no NetworkView with this ID exists here, for example after the attacker
	/// was destroyed.
	/// </summary>
	GameObject GetGameObjectWithViewId(NetworkViewID viewId)
	{
		NetworkView causeOfAttackNetworkView = NetworkView.Find(viewId);
		if(causeOfAttackNetworkView != null)
		     return causeOfAttackNetworkView.gameObject;
		else
			return null;
	}
	#endregion
}
