using UnityEngine;

/// <summary>
/// A unit slowed by a mudthrower's mud: the move speed modifier it is given holds for its duration,
/// with the mud (slowEffectPrefab) shown on the unit meanwhile.
/// </summary>
public class MudthrowerEffect : Effect
{
	public GameObject slowEffectPrefab;

	private GameObject mud;

	protected override void PrepareFX()
	{
		base.PrepareFX();

		if (slowEffectPrefab != null)
		{
			mud = (GameObject)Instantiate(slowEffectPrefab, transform.position, Quaternion.identity);
			mud.transform.parent = transform;
		}
	}

	public override void EndFX()
	{
		if (mud != null)
		{
			Destroy(mud);
		}

		base.EndFX();
	}
}
