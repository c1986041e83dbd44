/*
 * Spawns a pebble reward effect for calling a wave early, sized by the time left. RewardData
 * supplies the remaining seconds, the seconds per pebble unit and the value of each unit; the
 * count goes into an ItemAbilityUpgrade handed to the spawned effect's IItemAbility, and the
 * effect object is destroyed once it reports completion.
 */
using UnityEngine;

public class RewardData
{
    public float remainingTime;
    public int numberOfSecondsForPebbleReward;
    public int pebbleRewardValue;
}

public class PebbleRewardController : MonoBehaviour {

    public GameObject pebbleEffectPrefab;
    public const string PebbleEffectKey = "PebbleReward";

    public void SpawnPebbleRewardForCallingEarly(Vector3 location, RewardData data)
    {
        // Any non-positive field gives no effect, which also keeps the division below from
        // dividing by zero.
        if (data.remainingTime <= 0 || data.numberOfSecondsForPebbleReward <= 0 || data.pebbleRewardValue <= 0)
            return;

        int pebbleCount = CalculatePebbleRewardForCallingEarly(data);
        CastPebbleEffect(location, pebbleCount);
    }

    void CastPebbleEffect(Vector3 location, int pebbleCount)
    {
        GameObject effect = GameObject.Instantiate(pebbleEffectPrefab, location, Quaternion.identity) as GameObject;

        IItemAbility itemAbility = effect.GetComponent(typeof(IItemAbility)) as IItemAbility;
        ItemAbilityUpgrade data = new ItemAbilityUpgrade();
        data.Count = pebbleCount;
        data.ItemKey = PebbleEffectKey;
        itemAbility.SetData(data);
        itemAbility.SetCompletedDelegate(OnItemAbilityCompleted);

        itemAbility.PlayEffect();
    }

    void OnItemAbilityCompleted(GameObject effect)
    {
        Destroy(effect);
    }


    private int CalculatePebbleRewardForCallingEarly(RewardData data)
    {
        int pebbleCount = 0;
        // Time is rounded to whole seconds and then integer-divided, e.g. 17.6 s with 5 s per unit
        // gives 18 / 5 = 3, and a value of 2 makes 6 pebbles.
        pebbleCount = Mathf.RoundToInt(data.remainingTime) / data.numberOfSecondsForPebbleReward;

        // Any early call earns at least one unit, e.g. 3 s with 5 s per unit gives 0, which is
        // raised to 1.
        if(pebbleCount == 0)
        {
            pebbleCount = 1;
        }

        pebbleCount = pebbleCount * data.pebbleRewardValue;

        return pebbleCount;
    }
}
