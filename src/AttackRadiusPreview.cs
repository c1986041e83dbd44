/*
 * Shows radius indicators for this object by creating a prefab child and driving it through
 * SendMessage calls. A current preview and a next preview can be up at once. Radius changes and
 * rally toggles go only to the current one. The up/down flags are static, so every instance of
 * this component shares them.
 */
using UnityEngine;

public class AttackRadiusPreview : MonoBehaviour
{
	public GameObject AttackRadiusPrefab;
	public float currentAttackRadius;
	public Vector2 center;
	private GameObject currentAttackRadiusDisplay;
	private GameObject nextAttackRadiusDisplay;
	/// <summary>
	/// Because these flags are static, opening a next preview on one instance sets the flag for all
	/// instances, so OnPreviewNextAttackRadius elsewhere does nothing until
	/// OnCloseNextAttackRadiusPreview clears it.
	/// </summary>
	private static bool isCurrentRadiusUp = false;
	private static bool isNextRadiusUp = false;
	private static bool isRallyRadiusUp = false;

	void Start()
	{ }

	private void OnPreviewNextAttackRadius(float nextAttackRadius)
	{
		if (nextAttackRadiusDisplay == null && isNextRadiusUp == false)
		{
			nextAttackRadiusDisplay = CreateAttackRadiusPreview(nextAttackRadius);
			isNextRadiusUp = true;
		}
	}

	private void OnPreviewCurrentAttackRadius()
	{
		// Rebuilds when there is no display or a close cleared the flag, destroying any display
		// still referenced first so only one current indicator exists.
		if (currentAttackRadiusDisplay == null || isCurrentRadiusUp == false)
		{
			if (currentAttackRadiusDisplay != null)
				Destroy(currentAttackRadiusDisplay);
			currentAttackRadiusDisplay = CreateAttackRadiusPreview(currentAttackRadius);
			isCurrentRadiusUp = true;
		}
	}

	private void OnPreviewNextAndCurrentAttackRadius(float nextAttackRadius)
	{
		OnPreviewNextAttackRadius(nextAttackRadius);
		OnPreviewCurrentAttackRadius();
	}

	private void OnCloseAttackRadiusPreview()
	{
		isCurrentRadiusUp = false;
		Destroy(currentAttackRadiusDisplay);
	}

	private void OnCloseNextAttackRadiusPreview()
	{
		isNextRadiusUp = false;
		Destroy(nextAttackRadiusDisplay);
	}

	private void OnAttackRadiusChanged(float radius)
	{
		// Exact float comparison; an unchanged radius sends no message.
		if (currentAttackRadius == radius)
			return;

		currentAttackRadius = radius;

		if (currentAttackRadiusDisplay != null)
		{
			// The rally flag picks which message redraws the indicator, so rally mode survives
			// radius changes.
			if (isRallyRadiusUp == true)
				currentAttackRadiusDisplay.SendMessage("DisplayRallyRadius", currentAttackRadius);
			else
				currentAttackRadiusDisplay.SendMessage("DisplayAttackRadius", currentAttackRadius);
		}
	}

	private void OnShowRallyPointRange()
	{
		if (currentAttackRadiusDisplay != null)
		{
			isRallyRadiusUp = true;
			currentAttackRadiusDisplay.SendMessage("DisplayRallyRadius", currentAttackRadius);
		}
	}

	private void OnHideRallyPointRange()
	{
		if (currentAttackRadiusDisplay != null)
		{
			isRallyRadiusUp = false;
			currentAttackRadiusDisplay.SendMessage("RemoveRallyRadius");
		}
	}

	private GameObject CreateAttackRadiusPreview(float radius)
	{
		// center is given in this object's local space and the depth comes from the prefab's own
		// local z; together they are turned into a world point.
		Vector3 pos = transform.TransformPoint(center.x,center.y,AttackRadiusPrefab.transform.localPosition.z);
		GameObject attackRadius = (GameObject)Instantiate(AttackRadiusPrefab,pos,Quaternion.identity);
		attackRadius.transform.parent = this.gameObject.transform;
		attackRadius.SendMessage("DisplayAttackRadius",radius);
		
		return attackRadius;
	}
}
