using UnityEngine;

/// <summary>
/// The range rings around a cave or the hero: the attack range, the attack range after the
/// upgrade, and the rally range. Each ring is a child object shown at the asked radius.
/// </summary>
public class RadiusPreviewsHandler : MonoBehaviour
{
	/// <summary>
	/// Off while nothing may show rings (the new monster introduction).
	/// </summary>
	public static bool EnableRadiusDisplay = true;

	public GameObject attackRadiusPreview;
	public GameObject nextAttackRadiusPreview;
	public GameObject rallyRadiusPreview;
	/// <summary>
	/// The radius of the ring sprites at scale 1.
	/// </summary>
	public float spriteRadius = 100f;

	void Awake()
	{
		HideAllRadiusPreviews();
	}

	public void ShowAttackRadiusPreview(float radius)
	{
		Show(attackRadiusPreview, radius);
	}

	public void HideAttackRadiusPreview()
	{
		Hide(attackRadiusPreview);
	}

	public void ShowNextAttackRadiusPreview(float radius)
	{
		Show(nextAttackRadiusPreview, radius);
	}

	public void HideNextAttackRadiusPreview()
	{
		Hide(nextAttackRadiusPreview);
	}

	public void ShowRallyRadiusPreview(float radius)
	{
		Show(rallyRadiusPreview, radius);
	}

	public void HideRallyRadiusPreview()
	{
		Hide(rallyRadiusPreview);
	}

	public void HideAllRadiusPreviews()
	{
		Hide(attackRadiusPreview);
		Hide(nextAttackRadiusPreview);
		Hide(rallyRadiusPreview);
	}

	private void Show(GameObject preview, float radius)
	{
		if (!EnableRadiusDisplay || preview == null)
		{
			return;
		}
		float scale = radius / spriteRadius;
		preview.transform.localScale = new Vector3(scale, scale, 1f);
		preview.SetActive(true);
	}

	private void Hide(GameObject preview)
	{
		if (preview != null)
		{
			preview.SetActive(false);
		}
	}
}
