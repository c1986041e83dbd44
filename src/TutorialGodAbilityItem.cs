/*
 * Shows one god-ability row: Awake caches the sprite and text meshes, UpdateGodAbility sets the
 * icon and commits both texts, and ChangeAlpha fades only the name and description, leaving the
 * icon's alpha untouched.
 */
using UnityEngine;

public class TutorialGodAbilityItem : MonoBehaviour
{
	public GameObject iconGO;
	public GameObject nameGO;
	public GameObject descriptionGO;
	
	private tk2dSprite iconSprite;
	private tk2dTextMesh nameTextMesh;
	private tk2dTextMesh descriptionTextMesh;
	
	void Awake()
	{
		iconSprite = iconGO.GetComponent<tk2dSprite>();
		nameTextMesh = nameGO.GetComponent<tk2dTextMesh>();
		descriptionTextMesh = descriptionGO.GetComponent<tk2dTextMesh>();
	}

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Color is a struct, so the alpha is set on a copy and the copy is assigned back to the mesh.
	/// </summary>
	Color GetColorWithAlpha(Color color, float alphaValue)
	{
		color.a = alphaValue;
		return color;
	}

	public void ChangeAlpha(float alpha)
	{
		nameTextMesh.color = GetColorWithAlpha(nameTextMesh.color, alpha);
		descriptionTextMesh.color = GetColorWithAlpha(descriptionTextMesh.color, alpha);
	}

	public void UpdateGodAbility(string spriteName, string name, string description)
	{
		iconSprite.SetSprite(spriteName);
		nameTextMesh.text = name;
		nameTextMesh.Commit();
		descriptionTextMesh.text = description;
		descriptionTextMesh.Commit();
	}
}
