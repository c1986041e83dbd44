/*
 * Creates up to numberOfHuts hut cards as children, each loaded from the cave at caveIndexes[i],
 * laid out horizontally, then shifts itself left by half a spacing.
 */
using UnityEngine;

public class TutorialHutsCreator : MonoBehaviour
{
	public GameObject hutInfoPrefab;
	public int numberOfHuts = 4;
	public float spacing = 50;

	void Start()
	{
		if (hutInfoPrefab != null)
		{
			Cave[] caves = GameHandler.Instance.CavemanConfig.ConfigXml.Caves;
			numberOfHuts = Mathf.Min(numberOfHuts, caves.Length);

			int[] caveIndexes = new int[]{1, 5, 3, 4};


			for (int i = 0; i < numberOfHuts; i++)
			{
				var cave = caves[caveIndexes[i]];
				GameObject go = Instantiate(hutInfoPrefab) as GameObject;
				go.transform.parent = gameObject.transform;
				// With four huts and spacing 50, x is -50, 0, 50, 100; the later 25 shift left
				// puts their middle on the original position.
				go.transform.localPosition = new Vector3(i * spacing - spacing, 0, -1);
				TutorialHutInfo hut = go.GetComponent<TutorialHutInfo>();
				hut.LoadCave(cave);
			}
		}

		var pos = gameObject.transform.localPosition;
		pos.x -= spacing/2;
		gameObject.transform.localPosition = pos;
	}

	void Update()
	{
	}
}
