using UnityEngine;

/// <summary>
/// Marks a bone barricade the player put down as an item (not one of the map's). It announces
/// itself to the BoneBarricadesHandler when it comes in, and goes away when broken.
/// </summary>
[RequireComponent(typeof(BoneBarricadeController))]
public class BoneBarricadeItemController : MonoBehaviour
{
	void Start()
	{
		Messenger<BoneBarricadeController>.Broadcast("EventBoneBarricadeSpawned", GetComponent<BoneBarricadeController>(), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void OnBarricadeDestroyed()
	{
		Destroy(gameObject);
	}
}
