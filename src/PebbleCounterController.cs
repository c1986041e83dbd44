using UnityEngine;

/// <summary>
/// The pebble counter of the level's HUD: shows the player's pebbles and animates its icon, where
/// collected pebbles fly to. ShowUI shows or hides the counter.
/// </summary>
public class PebbleCounterController : MonoBehaviour
{
	/// <summary>
	/// The counter, a child of this object.
	/// </summary>
	public GameObject counter;
	public tk2dTextMesh pebbleText;
	/// <summary>
	/// The pebble icon.
	/// </summary>
	public tk2dSpriteAnimator animator;
	public string iconAnimationName = "PebbleIcon";

	private PlayerCurrency playerCurrency;

	void Start()
	{
		playerCurrency = FindObjectOfType<PlayerCurrency>();
		if (playerCurrency != null)
		{
			playerCurrency.OnPebbleChange += OnPebbleChange;
			OnPebbleChange(playerCurrency.Pebbles);
		}
	}

	void OnDestroy()
	{
		if (playerCurrency != null)
		{
			playerCurrency.OnPebbleChange -= OnPebbleChange;
		}
	}

	public void ShowUI(bool show)
	{
		counter.SetActive(show);
	}

	public void AnimatePebbleIcon()
	{
		animator.Play(iconAnimationName);
	}

	private void OnPebbleChange(int pebbles)
	{
		pebbleText.text = pebbles.ToString();
		pebbleText.Commit();
	}
}
