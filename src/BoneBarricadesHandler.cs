/*
 * Prepares the scene's bone barricades and keeps track of barricade items spawned later.
 * CreateBarricades finds every object tagged Barricade and gives each a BoneBarricadeController
 * with a health bar and the boneWall effect data. When the game is networked it also adds
 * networking components, then stores the barricade in boneBarricades and raises
 * OnBarricadesCreated. While enabled, the handler also listens for EventBoneBarricadeSpawned,
 * numbers each spawned item and raises OnBoneBarricadeItemAdded.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoneBarricadesHandler : MonoBehaviour
{
	#region Variables
	public GameObject healthBarPrefab;
	[HideInInspector]
	public List<GameObject> boneBarricades = new List<GameObject>();
	[HideInInspector]
	public List<BoneBarricadeController> boneBarricadesItem = new List<BoneBarricadeController>();
	/// <summary>
	/// Must be assigned before CreateBarricades runs, since each barricade reads its boneWall
	/// effect data from it.
	/// </summary>
	public CavemanConfigXML cavemanConfig;

	public System.Action OnBarricadesCreated;
	public System.Action<BoneBarricadeController> OnBoneBarricadeItemAdded; 
	#endregion
	
	#region Class Methods	
	void Awake()
	{

	}
	
	void OnEnable()
	{
		// Subscribed only while enabled, so items spawned while the handler is disabled are
		// neither numbered nor recorded.
		Messenger<BoneBarricadeController>.AddListener("EventBoneBarricadeSpawned", AddBoneBarricadeItem); 
	}
	
	void OnDisable()
	{
		Messenger<BoneBarricadeController>.RemoveListener("EventBoneBarricadeSpawned", AddBoneBarricadeItem); 
		
	}
	
	void OnDestroy()
	{
		boneBarricades.Clear();
	}

	void Start () 
	{
		
	}
	void CreateBarricades()
	{		
		GameObject[] barricades = GameObject.FindGameObjectsWithTag("Barricade");
		
		// With no tagged barricades nothing is set up and OnBarricadesCreated is not raised.
		if (barricades.Length > 0)
		{
			// add the needed components
			if (healthBarPrefab == null)
			{
				// Loaded at most once here and shared by every barricade in the loop.
				healthBarPrefab = Resources.Load("HealthBar") as GameObject;
			}
			for (int i = 0; i < barricades.Length; i++)
			{
				GameObject currentBarricade = barricades[i];
				// add the health bar controller
				BoneBarricadeController controller = currentBarricade.AddComponent<BoneBarricadeController>();
				// Scene barricades are numbered by their index in the search result, starting at
				// 0; peers are matched on this ID.
				controller.barricadeID = i;
				controller.AddHealthBar(healthBarPrefab);
				MapObjectEffect effectData = cavemanConfig.GetMapObjectEffect("boneWall");
				controller.SetData(effectData);
				// if we are running a networked app
				if (Network.peerType != NetworkPeerType.Disconnected)
				{
					// add the network barricade controller
					NetworkBoneBarricadeController networkController = currentBarricade.AddComponent<NetworkBoneBarricadeController>();
					networkController.barricadeController = controller;
					NetworkView view = currentBarricade.AddComponent<NetworkView>();
					// With no observed component and state synchronization off, the view sends no
					// per-frame state and only carries RPCs.
					view.observed = null;
					view.stateSynchronization = NetworkStateSynchronization.Off;
				}
				boneBarricades.Add(currentBarricade);
			}
			if (OnBarricadesCreated != null)
				OnBarricadesCreated();

		}
	}
	#endregion
	public void AddBoneBarricadeItem(BoneBarricadeController boneBarricadeItem)
	{
		// Item IDs count from 1: with an empty list the first item gets 1 and the next gets 2,
		// separate from scene barricade numbering.
		boneBarricadeItem.barricadeID = boneBarricadesItem.Count + 1;
		boneBarricadesItem.Add (boneBarricadeItem);
		if (OnBoneBarricadeItemAdded != null)
			OnBoneBarricadeItemAdded(boneBarricadeItem);
	}

}
