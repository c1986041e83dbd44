/*
 * Mirrors a melee unit's animation, health bar and sound events from the server to the other peers
 * through RPCs on this object's NetworkView. On the server, OnEnable subscribes the On handlers to
 * the three local controllers. Each handler sends an RPC by method name, and on receiving peers
 * the matching Receive method replays the event on that peer's own controllers. Animation, death
 * and health bar calls are buffered, so peers that connect later also receive them. Sound calls
 * reach only peers already connected.
 */
using UnityEngine;


public class NetworkUnitMeleeController : MonoBehaviour
{
    public UnitMeleeAnimationController animationController;
    public UnitMeleeController meleeController;
    public HealthBarController healthbarController;
    public UnitSoundController soundController;

    void OnEnable()
    {
        // Subscribing only on the server means that when a Receive method makes a client's
        // controller raise the same event, nothing is sent back.
        if (Network.isServer)
        {
            animationController.OnAnimationChanged += OnAnimationChanged;
            animationController.OnDeathAnimationCompleted += OnDead;
            healthbarController.OnHealthBarShown += OnHealthBarShown;
		    healthbarController.OnHealthBarHiddden += OnHealthBarHidden;

		    soundController.OnPlayAttackSound += OnPlayAttackSound;
		    soundController.OnPlayHitSound += OnPlayHitSound;
		    soundController.OnPlayHurtSound += OnPlayHurtSound;
		    soundController.OnPlayDeathSound += OnPlayDeathSound;
        }

    }

    void OnDisable()
    {
        // Runs on every peer. Removing a handler that was never added leaves a C# delegate
        // unchanged, so clients can use the same path.
        animationController.OnAnimationChanged -= OnAnimationChanged;
        animationController.OnDeathAnimationCompleted -= OnDead;
        healthbarController.OnHealthBarShown -= OnHealthBarShown;
        healthbarController.OnHealthBarHiddden -= OnHealthBarHidden;

        soundController.OnPlayAttackSound -= OnPlayAttackSound;
        soundController.OnPlayHitSound -= OnPlayHitSound;
        soundController.OnPlayHurtSound -= OnPlayHurtSound;
        soundController.OnPlayDeathSound -= OnPlayDeathSound;
    }

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    void OnAnimationChanged(string animationName)
    {
        if (Network.isServer)
        {
            // Legacy Unity RPCs are resolved by the method name string on the receiving side, so
            // this text must match the [RPC] method ReceiveAnimationChanged.
            GetComponent<NetworkView>().RPC("ReceiveAnimationChanged", RPCMode.OthersBuffered, animationName);
        }
    }

    void OnDead()
    {
        if (Network.isServer)
        {
            // Buffered, so a peer joining after the death still runs ReceiveRemoveWarrior for this
            // unit.
            GetComponent<NetworkView>().RPC("ReceiveRemoveWarrior", RPCMode.OthersBuffered);
        }
    }

    void OnHealthBarShown(float percentage)
    {
	    if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("ReceiveShowHealtbar", RPCMode.OthersBuffered, percentage);
        }
    }

    void OnHealthBarHidden()
    {
	    if (Network.isServer)
        {
            GetComponent<NetworkView>().RPC("ReceiveHideHealthbar", RPCMode.OthersBuffered);
        }
    }

    void OnPlayAttackSound()
    {
        // Sounds use RPCMode.Others without buffering, so a peer that joins later does not replay
        // past sounds.
        this.GetComponent<NetworkView>().RPC("ReceivePlayAttackSound", RPCMode.Others);
    }

    void OnPlayHitSound()
    {
        this.GetComponent<NetworkView>().RPC("ReceivePlayHitSound", RPCMode.Others);
    }

    void OnPlayHurtSound()
    {
        this.GetComponent<NetworkView>().RPC("ReceivePlayHurtSound", RPCMode.Others);
    }

    void OnPlayDeathSound()
    {
        this.GetComponent<NetworkView>().RPC("ReceivePlayDeathSound", RPCMode.Others);
    }

    [RPC]
    void ReceiveAnimationChanged(string animationName)
    {
        this.animationController.PlayAnimation(animationName);
    }

    [RPC]
    void ReceiveRemoveWarrior()
    {
        // Invokes the melee controller's OnDead delegate only when it has subscribers, passing
        // this GameObject as the dead unit.
        if (this.meleeController.OnDead != null)
        {
            this.meleeController.OnDead(this.gameObject);
        }
    }

    [RPC]
    void ReceiveShowHealtbar(float percentage)
    {
        this.healthbarController.ShowHealthBar(percentage);
    }

    [RPC]
    void ReceiveHideHealthbar()
    {
        this.healthbarController.HideHealthBar();
    }

    [RPC]
    void ReceivePlayAttackSound()
    {
        this.soundController.PlayAttackSound();
    }

    [RPC]
    void ReceivePlayHitSound()
    {
        this.soundController.PlayHitSound();
    }

    [RPC]
    void ReceivePlayHurtSound()
    {
        this.soundController.PlayHurtSound();
    }

    [RPC]
    void ReceivePlayDeathSound()
    {
        this.soundController.PlayDeathSound();
    }
}
