/*
 * When told a unit has spawned, waits 0.1 seconds and then sends PlayBattleCrySound to that unit;
 * a null unit or a unit with no receiver produces nothing.
 */
using System.Collections;
using UnityEngine;

public class UnitSpawnSoundController : MonoBehaviour
{
	private static string PLAY_BATTLE_CRY = "PlayBattleCrySound";

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void UnitSpawned(GameObject unit)
	{
		if (unit == null)
		{
			return;
		}
		// Starting the coroutine by name lets StopCoroutine("PlayBattleCry") cancel it; this
		// string form passes at most one argument.
		base.StartCoroutine("PlayBattleCry", unit);
	}

	private IEnumerator PlayBattleCry(GameObject unit)
	{
		yield return new WaitForSeconds(0.1f);
		unit.SendMessage(UnitSpawnSoundController.PLAY_BATTLE_CRY, SendMessageOptions.DontRequireReceiver);
		yield break;
	}
}
