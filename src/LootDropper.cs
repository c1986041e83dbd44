/*
 * Rolls for pebble and flower drops from a unit and passes each successful drop to a
 * MapLootDropper, which queues it and spawns it later. Each loot type gets its own independent
 * roll against its allocation. A forced flag bypasses the roll, and a disable flag blocks the drop
 * either way. The overloads differ only in whether the drop happens at this object's position or
 * at a given point.
 */
using UnityEngine;

public class LootDropper : MonoBehaviour {
	
	/// <summary>
	/// Static, so one setting applies to drops from every LootDropper.
	/// </summary>
	public static bool pauseLootExpiration = false;
	
	public Loot flowerLootData;
	public Loot pebbleLootData;
	
	public int PebbleDropValue = 1;
	public int FlowerDropValue = 1;
	
	public float PebbleAllocation = 50;
	public float FlowerAllocation = 10;
	
	public bool enableMagnet = true;
	
	public bool forcedPebbleDrop;
	
	public bool forcedFlowerDrop;
	
	public bool disablePebbleDrop;
	
	public bool disableFlowerDrop;
	
	//A reference to the mapLootDropper
	public MapLootDropper mapLootDropper;

	
    public void DropLoot()
	{
		//Check allocations
		float dropAllocation = Random.Range(1,100);
		
		// Without a MapLootDropper nothing drops, even when a drop is forced.
		if(mapLootDropper!=null)
		{
			if(dropAllocation <= PebbleAllocation || forcedPebbleDrop)
			{
                if(!disablePebbleDrop)
				    mapLootDropper.AddLoot( LootType.Pebble, gameObject.transform.position, PebbleDropValue, pebbleLootData, pauseLootExpiration, enableMagnet);
			}
			
			// A fresh roll for flowers means both, either or neither loot type may drop.
			dropAllocation = Random.Range(1,100);
			
			if(dropAllocation <= FlowerAllocation || forcedFlowerDrop)
			{
                if(!disableFlowerDrop)
				    mapLootDropper.AddLoot( LootType.Flower, gameObject.transform.position, FlowerDropValue, flowerLootData, pauseLootExpiration, enableMagnet);
			}
		}
	}
    
    /// <summary>
    /// Same rules as DropLoot(), but it drops at the given point instead of at this object's
    /// position.
    /// </summary>
    public void DropLoot(Vector3 dropLocation)
    {
        //Check allocations
        float dropAllocation = Random.Range(1,100);
        
        if(mapLootDropper!=null)
        {
            if(dropAllocation <= PebbleAllocation || forcedPebbleDrop)
            {
                if(!disablePebbleDrop)
                    mapLootDropper.AddLoot(LootType.Pebble, dropLocation, PebbleDropValue, pebbleLootData, pauseLootExpiration, enableMagnet);
            }
            
            dropAllocation = Random.Range(1,100);
            
            if(dropAllocation <= FlowerAllocation || forcedFlowerDrop)
            {
                if(!disableFlowerDrop)
                    mapLootDropper.AddLoot( LootType.Flower, dropLocation, FlowerDropValue, flowerLootData, pauseLootExpiration, enableMagnet);
            }
        }
    }
}
