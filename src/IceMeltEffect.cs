using UnityEngine;
using System.Collections;

/// <summary>
/// Put on an ice tile that a fireball touched: the tile turns to water, so nothing slides on it,
/// and freezes again after duration seconds without fire. Each further fireball restarts that
/// wait. Whoever stands on the tile leaves the ice when it melts and steps on it again when it
/// freezes, through the tile's own interaction events. The component removes itself when the tile
/// has frozen.
/// </summary>
public class IceMeltEffect : MonoBehaviour
{
	public const string FIREBALL_TAG = "FireballEffect";

	public float duration;
	public Color meltedColor = new Color(0.6f, 0.8f, 1f, 0.7f);

	private InteractableMapObjectTypeHolder holder;
	private tk2dBaseSprite sprite;
	private Color frozenColor;
	private Coroutine freezing;

	public void StartMeltEffect(GameObject iceTile)
	{
		holder = iceTile.GetComponent<InteractableMapObjectTypeHolder>();

		foreach (GameObject standing in holder.objectsInCollider.ToArray())
		{
			if (standing != null && holder.OnMapObjectInteractionStop != null)
			{
				holder.OnMapObjectInteractionStop(iceTile, standing, InteractableMapObjectType.Ice);
			}
		}
		holder.mapObjectType = InteractableMapObjectType.Water;

		sprite = iceTile.GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			frozenColor = sprite.color;
			sprite.color = meltedColor;
		}
	}

	public void ResetMeltEffect(GameObject iceTile)
	{
		if (freezing != null)
		{
			StopCoroutine(freezing);
		}
		freezing = StartCoroutine(Freeze());
	}

	private IEnumerator Freeze()
	{
		yield return new WaitForSeconds(duration);

		Destroy(this);

		if (sprite != null)
		{
			sprite.color = frozenColor;
		}
		holder.mapObjectType = InteractableMapObjectType.Ice;

		// The fire that melted the tile is not asked to melt it again.
		foreach (GameObject standing in holder.objectsInCollider.ToArray())
		{
			if (standing != null && !standing.CompareTag(FIREBALL_TAG) && holder.OnMapObjectInteractionStart != null)
			{
				holder.OnMapObjectInteractionStart(holder.gameObject, standing, InteractableMapObjectType.Ice);
			}
		}
	}
}
