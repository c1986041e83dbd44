/*
 * Keeps two currencies: pebbles as a local int, and flowers in the Soomla StoreInventory. A pebble
 * add, deduct or loot gain goes to its hook when one is set, leaving the local count untouched;
 * otherwise it is applied here. Flower gains are added to a running total, and a coroutine waits
 * 20 frames before giving that total to the store. Any gains that arrive during the wait are given
 * in the same call.
 */
using UnityEngine; 
using System.Collections;
using Soomla.Store; 

public class PlayerCurrency : MonoBehaviour {
    private int pebbles = 0;

    public System.Action<int> OnPebbleChange; 
    public System.Action<int> OnPebbleAdded;
    public System.Action<int> OnPebbleDeducted;
    public System.Action<int> OnLootPebbleCollected; 
    
    /// <summary>
    /// Batching state for flower gains: amount holds what has not yet been given to the store.
    /// </summary>
    bool updating = false; 
    bool hasPendingUpdate = false; 
    int amount = 0; 
    int numberOfFramesToWait = 20; 

    public int Pebbles {
        get { return pebbles; }
        set { 
            pebbles = Mathf.Min(value, int.MaxValue);
            // A negative result is clamped to zero and the unclamped value is logged. For example,
            // deducting 8 from 5 logs "count: -3" and leaves 0.
            if (pebbles < 0) {
                pebbles = 0; 
                ErrorLog.Log("Pebble count became negative number.", string.Format("count: {0}", value)); 
            }
            
            // Fires on every set, including after a clamp.
            if (OnPebbleChange != null) {
                OnPebbleChange(pebbles);
            }
        }
    }

    void OnEnable() {
        Messenger<Collector>.AddListener("EventCollectedCurrency", OnCollectedLoot);
    }

    void OnDisable() {
        Messenger<Collector>.RemoveListener("EventCollectedCurrency", OnCollectedLoot);
    }

    public int GetCurrencyAmountForType(CurrencyType type) {
        // This local shadows the amount field. Currency types not listed return 0.
        int amount = 0; ; 
        switch(type) {
            case CurrencyType.Pebbles:
                amount = Pebbles; 
                break;
            case CurrencyType.Flowers:
                amount = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID); 
                break; 
        }

        return amount;
    }

    public void AddCurrency(CurrencyType type, int amount) {
        switch(type) {
            case CurrencyType.Pebbles: 
                if (OnPebbleAdded != null) {
                    OnPebbleAdded(amount);
                } else {
                    Pebbles += amount; 
                }
                break;
            case CurrencyType.Flowers:
                UpdateStoreInventory(amount);
                break; 
        }
    }

    public void DeductCurrency(CurrencyType type, int amount) {
        switch(type) {
            case CurrencyType.Pebbles:
                if (OnPebbleDeducted!= null) {
                    OnPebbleDeducted(amount);
                } else {
                    Pebbles -= amount;
                }
                break;
            case CurrencyType.Flowers:
                // Flower deductions go to the store at once and are not batched.
                StoreInventory.TakeItem(IAPManager.FLOWER_CURRENCY_ID, amount);
                break; 
        }
    }

    void OnCollectedLoot(Collector collector) {
        switch(collector.Type) {
            case LootType.Flower:
                UpdateStoreInventory(collector.Value);
                break; 
            case LootType.Pebble:
                if (OnLootPebbleCollected != null) {
                    OnLootPebbleCollected(collector.Value); 
                } else {
                    Pebbles += collector.Value; 
                }

                break; 
        }
    }

    /// <summary>
    /// The default of 0 is used by the rerun from UpdatedStoreInventory, which adds nothing new.
    /// </summary>
    void UpdateStoreInventory(int collectorValue = 0) {
        if (collectorValue != 0) {
            amount += collectorValue; 
        }

        if (updating) {
            hasPendingUpdate = true; 
            return;
        }

        StartCoroutine(UpdatingStoreInventory());
    }

    /// <summary>
    /// Each WaitForEndOfFrame yields a single frame, so the loop waits numberOfFramesToWait frames.
    /// </summary>
    IEnumerator UpdatingStoreInventory() {
        for (int i = 0; i < numberOfFramesToWait; i++) {
            yield return new WaitForEndOfFrame(); 
        }

        // Zero means an earlier run has already given everything, so no call is made.
        if (amount != 0) {
            StoreInventory.GiveItem(IAPManager.FLOWER_CURRENCY_ID, amount);
            amount = 0; 
        }

        UpdatedStoreInventory();
    }

    void UpdatedStoreInventory() {
        updating = false; 

        // A pending request starts another delayed pass to pick up any gains added since.
        if (hasPendingUpdate) {
            hasPendingUpdate = false; 
            UpdateStoreInventory();
        }
    }
}
