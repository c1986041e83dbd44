/*
 * Mirrors a ranged unit's animation changes and sounds from the server to the other peers through
 * this object's NetworkView. It works like the melee variant but has no health bar or death
 * handling. OnEnable subscribes the handlers only on the server. Each handler sends an RPC by
 * name, and receivers replay the event on their own controllers.
 */
using UnityEngine;


public class NetworkUnitRangedController : MonoBehaviour
{
    public UnitRangedStateController rangedController;
    public UnitRangeAnimationController animationController;
    public UnitSoundController soundController;

    void OnEnable()
    {
        if (Network.isServer)
        {
            animationController.OnAnimationChanged += OnAnimationChanged;

            soundController.OnPlayAttackSound += OnPlayAttackSound;
            soundController.OnPlayHitSound += OnPlayHitSound;
            soundController.OnPlayHurtSound += OnPlayHurtSound;
            soundController.OnPlayDeathSound += OnPlayDeathSound;
        }

    }

    void OnDisable()
    {
        // Runs on every peer. Removing a handler that was never added has no effect, so clients
        // can take this path safely without having subscribed.
        animationController.OnAnimationChanged -= OnAnimationChanged;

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
        // Sent without a role check here; only the server-side subscription in OnEnable limits who
        // calls this. Buffered, so peers that join later receive the buffered animation calls when
        // they connect.
        this.GetComponent<NetworkView>().RPC("ReceiveAnimationChanged", RPCMode.OthersBuffered, animationName);
    }

    void OnPlayAttackSound()
    {
        // Sounds are unbuffered and reach only peers connected at that moment.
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
