/*
 * Keeps a projectile's animation and sprite in step across networked peers. On the owning peer,
 * clip and sprite changes raised by the animation controller are sent as RPCs to the other peers,
 * which apply them to their own copy. Remote copies follow the transform interpolator instead of
 * the curve.
 */
using UnityEngine;

public class NetworkProjectileController : MonoBehaviour
{
    public ProjectileAnimationController projectileAnimationController;
    public ProjectileMotionController projectileMotionController;
    public BezierCurve bezierCurve;

    /// <summary>
    /// Guards Network.Destroy so it runs at most once per projectile.
    /// </summary>
    private bool destroyCalled;
    private tk2dSprite sprite;
    private tk2dSpriteAnimator spriteAnimator;

    void OnNetworkInstantiate(NetworkMessageInfo info)
    {
        sprite = GetComponent<tk2dSprite>();
        spriteAnimator = GetComponent<tk2dSpriteAnimator>();

        // Only the owner subscribes, so remote copies never re-broadcast changes they receive.
        if (GetComponent<NetworkView>().isMine)
        {
            projectileAnimationController.OnPlayClip += OnPlayClip;
            projectileAnimationController.OnChangeSprite += OnChangeSprite;
        }
        else
        {
            GetComponent<NetworkInterpolatedTransfrom>().enabled = true;
            bezierCurve.enabled = false;
        }
    }

    void OnDestroyProjectile()
    {
        if (destroyCalled)
            return;

        destroyCalled = true;
        Network.Destroy(GetComponent<NetworkView>().viewID);
    }

    void OnPlayClip(string clipName)
    {
        GetComponent<NetworkView>().RPC("ReceivePlayClip", RPCMode.Others, clipName);
    }

    void OnChangeSprite(int spriteId)
    {
        GetComponent<NetworkView>().RPC("ReceiveChangeSprite", RPCMode.Others, spriteId);
    }

    [RPC]
    void ReceivePlayClip(string clipName)
    {
        // spriteAnimator is cached in OnNetworkInstantiate, which must run before any RPC arrives.
        spriteAnimator.Play(clipName);
    }

    [RPC]
    void ReceiveChangeSprite(int spriteId)
    {
        sprite.SetSprite(spriteId);
    }

    [RPC]
    void ReceiveAttachToTarget(NetworkViewID networkViewId)
    {
        var networkView = NetworkView.Find(networkViewId);

        // If the target view is not found, the projectile stays unparented.
        if (networkView != null)
        {
            var targetGameObject = networkView.gameObject;
            var dif = (targetGameObject.transform.position - transform.position);
            transform.parent = targetGameObject.transform;
            // Example: target at (5,0,0) and projectile at (2,0,0) give dif (3,0,0), so
            // localPosition becomes (-3,0,0), keeping the same offset under an unscaled, unrotated
            // parent.
            transform.localPosition = (Vector3.zero - dif);
        }
    }
}
