/*
 * Builds caves at slot positions, either through a pooled construction site whose progress
 * completion spawns the real cave, or instantly from the cave prefab. ShowCaveConstruction and
 * HideCaveConstruction keep a display-only site per slot in a dictionary; no completion handler is
 * attached to these, so they never spawn a cave. Each spawned cave gets its slot id and raises
 * OnCaveBuilt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CaveConstructionManager : MonoBehaviour
{
	public GameObject constructionPrefab;
	public CaveUISoundController soundController;
	public Action<GameObject> OnCaveBuilt;

	private GameObjectPool constructionPool;
	private Dictionary<int,CaveConstructionController> activeConstructions;

	private void Awake()
	{
		constructionPool = new GameObjectPool();
		constructionPool.Prefab = constructionPrefab;
		activeConstructions = new Dictionary<int,CaveConstructionController>();
	}

	private void Start()
	{
	}

	public void ConstructCave(int caveSlotID,Vector3 position,GameObject cavePrefab)
	{
		// Sites come from the pool and are positioned before their controller is configured and
		// started.
		GameObject instanceConstructionGO = constructionPool.GetInstance();
		instanceConstructionGO.transform.position = position;
		
		CaveConstructionController instanceConstruction = instanceConstructionGO.GetComponent<CaveConstructionController>();
		instanceConstruction.caveSlotId = caveSlotID;
		instanceConstruction.cavePrefab = cavePrefab;
		// Subscribed on every call; OnConstructionCompleted removes it again, so a pooled site
		// that is reused carries only one handler.
		instanceConstruction.OnCompleted += OnConstructionCompleted;
		instanceConstruction.StartBuilding();

		soundController.PlayBuildSound();
	}

	public GameObject ConstructCaveInstant(int caveSlotID,Vector3 position,GameObject cavePrefab, bool playAnimation=true)
	{
		GameObject cave = (GameObject)GameObject.Instantiate(cavePrefab,position,Quaternion.identity);
		CaveController caveController = cave.GetComponent<CaveController>();
		caveController.CaveSlotId = caveSlotID;

		CaveConstructionAnimation caveAnimation = cave.GetComponent<CaveConstructionAnimation>();
		if (playAnimation == true)
		{
			caveAnimation.Play();
		}
		else
		{
			// Without the animation, both parts would stay hidden from the animation component's
			// Awake, so they are shown here directly.
			caveAnimation.caveRoof.SetActive(true);
			caveAnimation.caveBody.SetActive(true);
		}

		if (OnCaveBuilt != null)
		{
			OnCaveBuilt(cave);
		}

		return cave;
	}

	public void ShowCaveConstruction(int caveSlotID,Vector3 position)
	{
		// One site per slot: a second call for the same slot is ignored until HideCaveConstruction
		// removes the entry.
		if (activeConstructions.ContainsKey(caveSlotID))
			return;

		GameObject instanceConstructionGO = constructionPool.GetInstance();
		instanceConstructionGO.transform.position = position;
		
		CaveConstructionController instanceConstruction = instanceConstructionGO.GetComponent<CaveConstructionController>();
		instanceConstruction.caveSlotId = caveSlotID;
		instanceConstruction.StartBuilding();
		
		activeConstructions.Add(caveSlotID,instanceConstruction);

		soundController.PlayBuildSound();
	}

	public void HideCaveConstruction(int caveSlotID)
	{
		if (!activeConstructions.ContainsKey(caveSlotID))
			return;

		CaveConstructionController instanceConstruction = activeConstructions[caveSlotID];
		activeConstructions.Remove(caveSlotID);
		// Only sites tracked by ShowCaveConstruction are returned to the pool; unknown slots were
		// already ignored above.
		constructionPool.ReturnInstance(instanceConstruction.gameObject);
	}
	
	private void OnConstructionCompleted(CaveConstructionController constructor)
	{
		// The cave takes the site's position and slot id before the site goes back to the pool.
		GameObject cave = (GameObject)GameObject.Instantiate(constructor.cavePrefab,constructor.transform.position,Quaternion.identity);
		CaveController caveController = cave.GetComponent<CaveController>();
		caveController.CaveSlotId = constructor.caveSlotId;

		constructor.OnCompleted -= OnConstructionCompleted;
		constructionPool.ReturnInstance(constructor.gameObject);
		
		CaveConstructionAnimation caveAnimation = cave.GetComponent<CaveConstructionAnimation>();
		caveAnimation.Play();

		constructor.gameObject.SetActive(false);

		if (OnCaveBuilt != null)
		{
			OnCaveBuilt(cave);
		}
	}
}
