/*
 * Holds the armed-item panel's icon and count label, which the toggle button fills in.
 */
using UnityEngine;

public class ItemSelectedUIController : MonoBehaviour {

	public tk2dSprite itemSprite;
	public tk2dTextMesh itemCounterText;
}
