using UnityEngine;

/// <summary>
/// Rock: a pile of rocks on the map, as the map loader makes one from a layout's rock asset
/// (tag Rock, trigger collider, ObjectCollider, RockController, its shadow the first child). A
/// ranged hero standing by it throws rocks.
/// </summary>
public static class HeroRockPrefab
{
	public static GameObject Build()
	{
		GameObject rock = global::Build.Sprite("Rock", null, "rock").gameObject;
		rock.tag = "Rock";
		global::Build.Sprite("RockShadow", rock, "rock_shadow");
		BoxCollider collider = rock.AddComponent<BoxCollider>();
		collider.size = new Vector3(40, 30, 1);
		collider.isTrigger = true;
		rock.AddComponent<ObjectCollider>();
		rock.AddComponent<RockController>();
		return rock;
	}
}
