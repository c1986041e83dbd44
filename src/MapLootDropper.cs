/*
 * Batches loot requests and turns them into spawned pebble and flower objects. AddLoot only queues
 * a request per type. While the component is enabled, SetLoots runs every 0.3 seconds and empties
 * both queues. It splits pebble value into a capped or randomly sized set of pebbles, and spawns
 * one flower per unit of value. CreateLoot spawns each object through the LootSpawner found in
 * Awake and places it under the droppables object. It sets the object's value, expiration, magnet,
 * bounds and collectability, then broadcasts a drop event.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapLootDropper : MonoBehaviour {

    private bool flyToHuDOnCollect = false;

    /// <summary>
    /// The setter pushes the value on to lootSpawner, so the spawner must already be assigned
    /// (Awake finds it) before this is set.
    /// </summary>
    public bool FlyToHuDOnCollect
    {
        get
        {
            return this.flyToHuDOnCollect;
        }

        set
        {
            flyToHuDOnCollect = value;
            lootSpawner.flyToHuDOnCollect = flyToHuDOnCollect;
        }
    }

	/// <summary>
	/// Pending drop requests; they are filled by AddLoot and replaced with empty lists each time
	/// SetLoots runs.
	/// </summary>
	[SerializeField]
	private List<MapLootDropperInfo> pebbleLootList = new List<MapLootDropperInfo>(); 
	
	[SerializeField]
	private List<MapLootDropperInfo> flowerLootList = new List<MapLootDropperInfo>(); 
	
	public LootSpawner lootSpawner;
	
	private GameObject droppableParent;
	
	private MapLootDropperInfo mapLootDropperInfo;
	
	private GameController gameController;
	/// <summary>
	/// Default bounds stay in use when the level manager has no current map.
	/// </summary>
	private Rect worldBounds = new Rect(0,0,1024,768);
	
	// Pebble Controls
	public int pebbleDropCountLimit = 20; // maximum quantity of pebbles to be dropped

    private bool enableFlowerCollectable = true;
    private bool enablePebbleCollectable = true;

    /// <summary>
    /// Only Pebble and Flower are handled. The flag is read in CreateLoot, so it affects loot
    /// spawned after the call.
    /// </summary>
    public void EnableCollectable(LootType lootType, bool enableCollectable)
    {
        if (lootType == LootType.Pebble)
        {
            enablePebbleCollectable = enableCollectable;
        } else if (lootType == LootType.Flower)
        {
            enableFlowerCollectable = enableCollectable;
        }
    }

    /// <summary>
    /// Only records the request; nothing spawns until the next SetLoots tick. Types other than
    /// Pebble and Flower are not queued.
    /// </summary>
    public void AddLoot(LootType lootType, Vector3 position, int value, Loot lootData, bool pauseLootExpiration, bool enableMagnet)
	{
		mapLootDropperInfo = new MapLootDropperInfo();
		mapLootDropperInfo.Position = position;
		mapLootDropperInfo.Value = value;
		mapLootDropperInfo.LootData = lootData;
		mapLootDropperInfo.PauseLootExpiration = pauseLootExpiration;
		mapLootDropperInfo.EnableMagnet = enableMagnet;
		
		switch(lootType)
		{
			case LootType.Pebble:
				pebbleLootList.Add(mapLootDropperInfo);
				break;
			case LootType.Flower:
				flowerLootList.Add(mapLootDropperInfo);
				break;
		}
	}
	
	// Use this for initialization
	void Awake () {
		
		// A GameController must be in the scene, because its LevelManager is read immediately
		// below.
		lootSpawner = FindObjectOfType(typeof(LootSpawner)) as LootSpawner;
		gameController = (GameController) FindObjectOfType(typeof(GameController));
		if(gameController.LevelManager.CurrentMap != null)
		{			
			MapLayout mapLayout = gameController.LevelManager.CurrentMap.Layout;
			worldBounds = mapLayout.WorldBounds;
		}
		
		//Get reference to droppables
		droppableParent = GameObject.FindGameObjectWithTag("GoDroppables");
		
	}
	
	void OnEnable() {
		// Pending drops are flushed at once and then every 0.3 seconds. Disabling cancels this,
		// and anything still queued waits for the next enable.
		InvokeRepeating("SetLoots", 0f, 0.3f);
	}
	
	void OnDisable() {
		CancelInvoke("SetLoots");
	}
	
	void SetLoots ()
	{		
		// With nothing queued the tick returns early, leaving the lists as they are.
		if (pebbleLootList.Count == 0 && flowerLootList.Count == 0) return;
		
		int combinedValue= 0;
		
		//Combine pebbles with same location
		pebbleLootList.ForEach(delegate(MapLootDropperInfo info) 
		{
			combinedValue += info.Value;
		});
		
		int pebbleVal = combinedValue;
		int smallestPebble = 1;
		int reminder = 0;
		
		// Example with limit 20 and a total of 45: 20 pebbles worth 45/20 = 2 each are spawned,
		// and the last one also gets 45 % 20 = 5. That gives 19 × 2 + 7 = 45, and each pebble
		// appears at the position of a randomly picked queued entry.
		if(pebbleVal > pebbleDropCountLimit) {
			smallestPebble = pebbleVal / pebbleDropCountLimit;
			reminder = pebbleVal % pebbleDropCountLimit;
			pebbleVal = pebbleDropCountLimit;
			
			for(int i=0; i < pebbleVal; i++) {
				if(reminder > 0 && i + 1 == pebbleVal) {
					smallestPebble = smallestPebble + reminder;
				}
				
				int index = Random.Range(0, pebbleLootList.Count);
				
				CreateLoot (LootType.Pebble, pebbleLootList[index].Position, pebbleLootList[index].LootData, pebbleLootList[index].PauseLootExpiration, pebbleLootList[index].EnableMagnet, smallestPebble);
			}
			
		} else {
			//Create individual loot movers based on specified location
			int pebbleListCount = pebbleLootList.Count;
			
			for(int i=0; i < pebbleListCount; i++) {
				
				
				int value = pebbleLootList[i].Value;
				reminder = 0;
				smallestPebble = 1;
				
				// Under the cap, each entry spawns at its own position. Random.Range(0,3) gives 0,
				// 1 or 2, so two times in three the value is split into larger pebbles; otherwise
				// it becomes Value pebbles worth 1 each.
				bool isVariative = (Random.Range(0,3) != 0) ? true : false;
				
				if (isVariative) {
					// Values that reach the biggest size choose biggest or medium pebbles with
					// even odds. Values that reach only the medium size use medium pebbles.
					// Smaller values stay as 1-value pebbles.
					if(value >= PebbleController.MIN_VAL_BIGGEST_PEBBLE) {
						isVariative = (Random.Range(0,2) > 0) ? true : false;
						if(isVariative) {
							// The value becomes the pebble count, and each pebble is worth the
							// size threshold. The remainder of the original value is added to the
							// last pebble below, so the total is kept.
							value = value / PebbleController.MIN_VAL_BIGGEST_PEBBLE;
							reminder = pebbleLootList[i].Value % PebbleController.MIN_VAL_BIGGEST_PEBBLE;
							smallestPebble = PebbleController.MIN_VAL_BIGGEST_PEBBLE;
						} else {
							value = value / PebbleController.MIN_VAL_MEDIUM_PEBBLE;
							reminder = pebbleLootList[i].Value % PebbleController.MIN_VAL_MEDIUM_PEBBLE;
							smallestPebble = PebbleController.MIN_VAL_MEDIUM_PEBBLE;
						}
					} else if(value >= PebbleController.MIN_VAL_MEDIUM_PEBBLE) {
						value = value / PebbleController.MIN_VAL_MEDIUM_PEBBLE;
						reminder = pebbleLootList[i].Value % PebbleController.MIN_VAL_MEDIUM_PEBBLE;
						smallestPebble = PebbleController.MIN_VAL_MEDIUM_PEBBLE;
					}
				}
				
				for(int j = 0; j < value; j++)
				{
					// If there's a reminder, add it to the last pebble
					if ((reminder > 0) && (j + 1 == value)) {
						smallestPebble = smallestPebble + reminder;
					}
					
					CreateLoot(LootType.Pebble, pebbleLootList[i].Position, pebbleLootList[i].LootData, pebbleLootList[i].PauseLootExpiration, pebbleLootList[i].EnableMagnet, smallestPebble);
				}
			}
			
		}
		
		// Fresh lists replace the processed ones, so later AddLoot calls start a new batch.
		pebbleLootList = null;
		pebbleLootList = new List<MapLootDropperInfo>();
		
		// Flowers are never merged: each entry spawns Value flowers at its own position, each one
		// left at CreateLoot's default value of 1.
		flowerLootList.ForEach(delegate(MapLootDropperInfo info) 
		{
			for(int i=0; i<info.Value; i++)
			{
				CreateLoot(LootType.Flower, info.Position, info.LootData, info.PauseLootExpiration, info.EnableMagnet);
			}
		});
		
		flowerLootList = null;
		flowerLootList = new List<MapLootDropperInfo>();
	}
	
	private void CreateLoot(LootType type, Vector3 pos, Loot lootData, bool pauseLootExpiration, bool enableMagnet, int value = 1) {
		// Depth is taken from the droppables parent, so all loot shares one z layer.
		pos.z = droppableParent.transform.position.z;
		//drop a random distance from current position of monster
		float endHeight = Mathf.Clamp(pos.y - Random.Range(lootData.MonsterEndHeightMin,lootData.MonsterEndHeightMax), worldBounds.yMin + 20f, worldBounds.yMax-20f);
		
		GameObject newLoot = lootSpawner.SpawnLootObject(type,pos,lootData);
		
		// When SpawnLootObject returns null, nothing is configured and no event is broadcast.
		if(newLoot!=null)
		{
			LootsController lootScript = newLoot.GetComponent<LootsController>();
            lootScript.UpdateTransform(droppableParent, pos); // set its location data
            lootScript.SetCurrencyValue(value); // Pebbles require this
			lootScript.PauseExpiration(pauseLootExpiration);
			lootScript.GameController = gameController;
            
            BezierCurve lootCurve = newLoot.GetComponent<BezierCurve>();
            // The loot's curve is limited to the same world bounds read in Awake.
            lootCurve.WorldRect = worldBounds;
			
			if(enableMagnet) lootScript.TurnMagnetOn();
			
			switch(type)
			{
				case LootType.Pebble:
                    // Collectability is read at spawn time from EnableCollectable's flags. The
                    // broadcast does not require any listener.
                    lootScript.ToggleIsCollectable(enablePebbleCollectable);
					Messenger<GameObject>.Broadcast("EventMonsterDroppedPebble", newLoot, MessengerMode.DONT_REQUIRE_LISTENER);
					break;
				case LootType.Flower:
                    lootScript.ToggleIsCollectable(enableFlowerCollectable);
					Messenger<GameObject>.Broadcast("EventMonsterDroppedFlower", newLoot, MessengerMode.DONT_REQUIRE_LISTENER);
					break;
			}   
		}
	}
}
