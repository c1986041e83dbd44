using UnityEngine;
using System.Collections;

/// <summary>
/// Turns a scorched earth tile that a molten rock made into lava back to scorched earth after
/// revertTime seconds. It belongs to both forms of the tile, so it stays on through the change.
/// </summary>
public class ScorchedEarthRevert : MonoBehaviour
{
	public Transformable transformable;
	public float revertTime;

	private Coroutine reverting;

	void OnEnable()
	{
		gameObject.AddEventListener<string>(Transformable.EVENT_FORM_CHANGED, OnFormChanged);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<string>(Transformable.EVENT_FORM_CHANGED, OnFormChanged);
	}

	private void OnFormChanged(string formKey)
	{
		if (reverting != null)
		{
			StopCoroutine(reverting);
			reverting = null;
		}

		if (formKey == TransformableScorchedEarthCustomization.LAVA_FORM_KEY)
		{
			reverting = StartCoroutine(Revert());
		}
	}

	private IEnumerator Revert()
	{
		yield return new WaitForSeconds(revertTime);

		reverting = null;
		transformable.SetForm(TransformableScorchedEarthCustomization.SCORCHED_EARTH_FORM_KEY);
	}
}
