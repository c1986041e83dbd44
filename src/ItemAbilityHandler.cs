using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Casts the items chosen on the item HUD. Prepare arms an item; the next tap on the map (not on
/// the HUD, nor on a tag its effect may not land on) casts it there, if the player has one, it has
/// an effect in itemEffects and it isn't cooling down. A cast makes the item's effect (CastItem),
/// tells the other players, puts the item on its cooldown (ItemAbilityUpgrade.Cooldown;
/// itemCooldownDictionary holds the seconds left by key) and tells OnItemActivated, where the HUD
/// takes one from the saved count. Cancel disarms it. Arming and disarming are announced (the item's
/// prepared and cancelled events). With EnableCheat nothing cools down.
/// </summary>
public class ItemAbilityHandler : MonoBehaviour
{
	/// <summary>
	/// The effect made when an item is cast: a prefab with an IItemAbility.
	/// </summary>
	[Serializable]
	public class ItemEffect
	{
		public string itemKey;
		public GameObject prefab;
	}

	public List<ItemEffect> itemEffects = new List<ItemEffect>();

	public UserSaveData user;
	public CavemanConfigXML config;
	public ScreenInputDispatcher screenInputDispatcher;

	public Dictionary<string, float> itemCooldownDictionary = new Dictionary<string, float>();
	public Action<string> OnItemActivated;

	private string preparedItem;
	private bool enableCheat;

	public bool EnableCheat
	{
		get { return enableCheat; }
		set
		{
			enableCheat = value;
			if (enableCheat)
			{
				itemCooldownDictionary.Clear();
			}
		}
	}

	public void Prepare(string itemKey)
	{
		preparedItem = itemKey;
		ListenToTaps(true);
		Messenger.Broadcast("savethecave.event.item.ability.prepared", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void Cancel(string itemKey)
	{
		if (itemKey == preparedItem)
		{
			preparedItem = null;
			ListenToTaps(false);
			Messenger.Broadcast("savethecave.event.item.ability.cancelled", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public void CastItem(string itemKey, ItemAbilityStatus abilityStatus, Vector3 location)
	{
		GameObject effect = (GameObject)Instantiate(EffectPrefab(itemKey), location, Quaternion.identity);
		IItemAbility itemAbility = (IItemAbility)effect.GetComponent(typeof(IItemAbility));
		itemAbility.SetData(config.GetAbilityUpgrade(itemKey, abilityStatus.level));
		itemAbility.SetCompletedDelegate(OnItemAbilityCompleted);
		itemAbility.PlayEffect();
	}

	private void OnDisable()
	{
		ListenToTaps(false);
	}

	private void Update()
	{
		foreach (string itemKey in new List<string>(itemCooldownDictionary.Keys))
		{
			itemCooldownDictionary[itemKey] -= Time.deltaTime;
			if (itemCooldownDictionary[itemKey] <= 0f)
			{
				itemCooldownDictionary.Remove(itemKey);
			}
		}
	}

	private void ListenToTaps(bool listen)
	{
		screenInputDispatcher.OnTouchEnded -= OnTouchEnded;
		screenInputDispatcher.EventMouseUp -= OnTap;
		if (listen)
		{
			screenInputDispatcher.OnTouchEnded += OnTouchEnded;
			screenInputDispatcher.EventMouseUp += OnTap;
		}
	}

	private void OnTouchEnded(Touch touch)
	{
		OnTap(touch.position);
	}

	private void OnTap(Vector3 screenPosition)
	{
		string itemKey = preparedItem;
		if (itemKey == null || EffectPrefab(itemKey) == null || itemCooldownDictionary.ContainsKey(itemKey) || MonsterArea.IsOnHUD(screenPosition) || IsRestricted(itemKey, screenPosition))
		{
			return;
		}

		ItemAbilityStatus abilityStatus = user.GetItemAbilityStatus(itemKey);
		if (abilityStatus == null || abilityStatus.Count < 1)
		{
			return;
		}

		Vector3 location = Camera.main.ScreenToWorldPoint(screenPosition);
		location.z = 0f;
		CastItem(itemKey, abilityStatus, location);
		Messenger<string, ItemAbilityStatus, Vector3>.Broadcast("savethecave.event.item.ability.activated", itemKey, abilityStatus, location, MessengerMode.DONT_REQUIRE_LISTENER);

		float cooldown = config.GetAbilityUpgrade(itemKey, abilityStatus.level).Cooldown;
		if (!enableCheat && cooldown > 0f)
		{
			itemCooldownDictionary[itemKey] = cooldown;
		}

		if (OnItemActivated != null)
		{
			OnItemActivated(itemKey);
		}
	}

	private bool IsRestricted(string itemKey, Vector3 screenPosition)
	{
		IItemAbility itemAbility = (IItemAbility)EffectPrefab(itemKey).GetComponent(typeof(IItemAbility));
		List<string> restrictedTags = itemAbility.SpawnPointRestrictionTags();
		foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(screenPosition)))
		{
			if (restrictedTags.Contains(hit.collider.gameObject.tag))
			{
				return true;
			}
		}
		return false;
	}

	private GameObject EffectPrefab(string itemKey)
	{
		ItemEffect itemEffect = itemEffects.Find(effect => effect.itemKey == itemKey);
		return itemEffect == null ? null : itemEffect.prefab;
	}

	private void OnItemAbilityCompleted(GameObject effect)
	{
		Destroy(effect);
	}
}
