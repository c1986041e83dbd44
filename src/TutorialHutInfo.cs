/*
 * Fills one hut card from a Cave: the CaveType text as title, its lowercase form as sprite name,
 * and the description, skipping any part whose GameObject is unassigned.
 */
using UnityEngine;

public class TutorialHutInfo : MonoBehaviour
{
	public GameObject hutName;
	public GameObject hut;
	public GameObject description;

	void Start()
	{
	}

	void Update()
	{
	}

	public void LoadCave(Cave cave)
	{
		if (hutName != null)
		{
			tk2dTextMesh tm = hutName.GetComponent<tk2dTextMesh>();
			tm.text = cave.CaveType.ToString();
			tm.Commit();	
		}

		if (hut != null)
		{
			tk2dSprite sprite = hut.GetComponent<tk2dSprite>();
			DLogger.Log("type = " + cave.CaveType.ToString());
			// The sprite collection needs a sprite named exactly as the lowercased CaveType text.
			sprite.spriteId = sprite.GetSpriteIdByName(cave.CaveType.ToString().ToLower());
		}

		if (description != null)
		{
			tk2dTextMesh tm = description.GetComponent<tk2dTextMesh>();
			tm.text = cave.Description.ToString();
			tm.Commit();	
		}
	}
}
