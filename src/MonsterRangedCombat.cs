/*
 * Drives a ranged monster's attacks against one tracked enemy. EngageEnemy and DisengageEnemy set
 * the target, and Attack plays a directional attack animation and starts a cooldown. The animation
 * controller's OnAttackHit callback then applies damage and switches back to the move animation.
 * Refresh must run before any hits are handled, since it subscribes the hit handler, and OnDisable
 * removes that subscription.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MonsterRangeAnimationController))]
[RequireComponent(typeof(Stats))]
public class MonsterRangedCombat : MonoBehaviour
{
	/// <summary>
	/// Raised only when the tracked target changes to a different object, so engaging the same
	/// enemy again raises nothing.
	/// </summary>
	public System.Action            OnEnemyEngaged;
	public System.Action            OnEnemyDisengaged;

    public Direction                currentDirection;
    private MonsterRangeAnimationController      animationController;
    private Stats                   stats;

    private GameObject              currentEnemy = null;
    private bool                    attackCoolDowned = true;

    #region Monobehaviour Functions
    private void Awake()
    {
        animationController     = GetComponent<MonsterRangeAnimationController>();
        stats                   = GetComponent<Stats>();
    }

    private void Start()
    {

    }

    private void OnEnable()
    {

    }

    /// <summary>
    /// Removes the handler that Refresh added, so a disabled monster no longer deals damage from
    /// animation events.
    /// </summary>
    private void OnDisable()
    {
        animationController.OnAttackHit -= OnAttackHit;
    }
    #endregion

    #region OtherFunctions
    /// <summary>
    /// Clears the target and the cooldown and subscribes the hit handler, putting the monster back
    /// into a fresh state.
    /// </summary>
    public void Refresh()
    {
        currentEnemy = null;
        ResetAttackState();
        animationController.OnAttackHit += OnAttackHit;
    }

    public void EngageEnemy(GameObject enemy)
    {
        if (currentEnemy != enemy)
        {
            currentEnemy            = enemy;
            if (OnEnemyEngaged != null)
            {
                OnEnemyEngaged();
            }
        }
    }

    public void DisengageEnemy(GameObject enemy)
    {
        if (currentEnemy == enemy)
        {
            currentEnemy            = null;
            if (OnEnemyDisengaged != null)
            {
                OnEnemyDisengaged();
            }
        }
    }

    public void Attack()
    {
        // With no target, every call raises the disengaged event so listeners can leave attack
        // mode.
        if (currentEnemy == null)
        {
            if (OnEnemyDisengaged != null)
            {
                tk2dSpriteAnimationClip clip = animationController.animator.CurrentClip;
                OnEnemyDisengaged();
            }
            return;
        }

        if (AttackAvailable())
        {
            switch (currentDirection)
            {
                case Direction.North:
                    animationController.PlayAttackNorth();
                    break;
                case Direction.East:
                    animationController.PlayAttackEast();
                    break;
                case Direction.South:
                    animationController.PlayAttackSouth();
                    break;
                case Direction.West:
                    animationController.PlayAttackWest();
                    break;
                default:
                    break;
            }

            // The cooldown starts even when the direction matches no case and no animation plays.
            attackCoolDowned = false;
            // The coroutine is started by name, so the method must stay named CoolDown.
            StartCoroutine("CoolDown");
        }
    }

    private void DamageEnemy()
    {
        if (currentEnemy != null)
        {
            IDamageReceiver damageReceiver  = currentEnemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
            damageReceiver.TakeDamage(stats.AttackDamage, gameObject);
        }
    }

    private float ComputeAttackCoolDown()
    {
        // The attack speed bonus is a percentage that divides the base time. A base of 2 s with a
        // bonus of 50 gives 2 / 1.5 ≈ 1.33 s, and a bonus of 100 halves it to 1 s.
        float coolDown = stats.BaseAttackTime / (1f + (stats.IncreasedAttackSpeed / 100f));
        return coolDown;
    }

    IEnumerator CoolDown()
    {
        float coolDown  = ComputeAttackCoolDown();
        yield return new WaitForSeconds(coolDown);
        attackCoolDowned = true;
    }

    private bool AttackAvailable()
    {
        return attackCoolDowned;
    }

    private void ResetAttackState()
    {
        attackCoolDowned    = true;
    }

    private void OnAttackHit()
    {
        // Damage lands on the hit frame of the animation, not when Attack is called, and goes to
        // whichever enemy is tracked at that moment.
        DamageEnemy();
        switch (currentDirection)
        {
            case Direction.North:
                animationController.PlayMoveNorth();
                break;
            case Direction.East:
                animationController.PlayMoveEast();
                break;
            case Direction.South:
                animationController.PlayMoveSouth();
                break;
            case Direction.West:
                animationController.PlayMoveWest();
                break;
            default:
                break;
        }
    }
    #endregion
}
