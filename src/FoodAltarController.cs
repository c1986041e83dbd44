/*
 * Keeps a pile of food objects on an altar or cave and lets monsters eat from it. Food types and
 * their positions come from an XML text asset loaded in Awake, and objects are spawned through a
 * FoodSpawner. When a monster reaches the end waypoint, it eats food objects up to its appetite.
 * Up to 20 eaten items are queued, and AddFood respawns the same types first. Every count change
 * goes out through the OnFoodCountChanged hook and a Messenger broadcast, and the network and cave
 * components listen to both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FoodAltarController 
    : MonoBehaviour
{
    public FoodSpawner                      foodSpawner;
    public FoodAltarArrivalController       altarArrivalController;
    /// <summary>
    /// Messenger event that carries the new count each time CurrentFood actually changes.
    /// </summary>
    public const string                     EVENT_FOOD_COUNT_CHANGED    = "EVENT_FOOD_COUNT_CHANGED";
    public GameObject                       foodParent                  = null;
    /// <summary>
    /// RandMin and RandMax bound a random per-axis offset from foodParent, used only for Cave
    /// altars.
    /// </summary>
    public Vector2                          RandMin                     = Vector2.zero;
    public Vector2                          RandMax                     = Vector2.zero;
    public TextAsset                        foodAltarXml                = null;
    public tk2dSprite                       altarSprite;
    public tk2dSprite                       highlightSprite;
    public AltarType                        altarType;
    /// <summary>
    /// Live food objects on the altar. After each placement or bite, CurrentFood is kept equal to
    /// this list's Count.
    /// </summary>
    public List<GameObject>                 FoodObjects                 = new List<GameObject>();
    private List<Food>                      foods                       = new List<Food>();
    /// <summary>
    /// Maps each placed object to a FoodData whose id is later used as an index into foods, so an
    /// eaten item can be respawned as the same type.
    /// </summary>
    private Dictionary<GameObject, FoodData> foodData                    = new Dictionary<GameObject, FoodData>();
    /// <summary>
    /// eatenFood and eatenFoodObjects work as parallel first-in-first-out queues, and AddFood takes
    /// from the head of each.
    /// </summary>
    private List<FoodData>                  eatenFood                   = new List<FoodData>();
    private List<GameObject>                eatenFoodObjects            = new List<GameObject>();
    private int                             currentFood                 = 0;

    public int CurrentFood
    {
		get{ return this.currentFood; }  
		set 
		{
			// Assigning the current value is ignored, so neither the hook nor the broadcast fires
			// twice for the same count.
			if(this.currentFood != value)
			{
                this.currentFood = value;
                if (this.OnFoodCountChanged != null) this.OnFoodCountChanged(this.currentFood);
				Messenger<int>.Broadcast(EVENT_FOOD_COUNT_CHANGED, currentFood, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        } 
    }

    public Action<int> OnFoodCountSet;
    public Action<int> OnFoodCountReduced;
    public Action<int> OnFoodCountChanged;
    public Action OnFoodLost;

    void Awake()
    {
        this.GetFoodXml();
    }
    private void Start()
    {
        // Until Start runs, foodSpawner keeps its inspector value, and SetFood or AddFood depend
        // on it.
        foodSpawner = (GameObject.FindObjectOfType(typeof (FoodSpawner))) as FoodSpawner;    
    }


    void OnEnable()
    {
		// Listeners exist only while the component is enabled, so a disabled copy never reacts to
		// monsters or drop effects.
		Messenger<GameObject>.AddListener   ( "EventMonsterHasReachedEndWaypoint",  OnMonsterHasReachedEndWaypoint	);
        Messenger<float, float>.AddListener("EventDropFood", OnFoodEffectDropFood);

    }
    void OnDisable()
    {
		Messenger<GameObject>.RemoveListener( "EventMonsterHasReachedEndWaypoint",	OnMonsterHasReachedEndWaypoint	);
        Messenger<float, float>.RemoveListener("EventDropFood", OnFoodEffectDropFood);
        if (this.altarArrivalController != null) this.altarArrivalController.enabled = false;
    }
    /// <summary>
    /// Leaves the eaten queues and CurrentFood untouched; the count is refreshed by the next
    /// placement.
    /// </summary>
    void ClearFood()
    {
        foreach (GameObject food in this.FoodObjects )
        {
            GameObject.Destroy(food);
        }
        this.FoodObjects.Clear();
        this.foodData.Clear();
    }
    /// <summary>
    /// Fires OnFoodCountSet with the target count before spawning, and each AddFood then raises
    /// CurrentFood by one. For example, SetFood(3) on an empty altar broadcasts 1, 2 and then 3.
    /// </summary>
    public void SetFood(int foodNumber)
    {
        this.ClearFood();

        if (this.OnFoodCountSet != null) this.OnFoodCountSet(foodNumber);

        for(int i = 0; i < foodNumber; i++)
        {
            AddFood();
        }
    }
    void PlaceFoodOnAltar(Food food, GameObject foodObject)
    {
        if (foodObject == null)
        {
            return;
        }
        // For Food altars, the XML position is an offset from foodParent's world position. For
        // Cave altars, foodParent's position is jittered by a random amount within
        // RandMin..RandMax.
        Vector3 postion = Vector3.zero;
        if(this.altarType == AltarType.Food)
        {
            postion.x = food.Position.X;
            postion.y = food.Position.Y;
            postion += foodParent.transform.position;
        }
        else if(this.altarType == AltarType.Cave)
        {
            postion = this.foodParent.transform.position;
            postion.x = postion.x + UnityEngine.Random.Range (this.RandMin.x, this.RandMax.x);
            postion.y = postion.y + UnityEngine.Random.Range (this.RandMin.y, this.RandMax.y);

        }
        // Depth comes from the stack value: Stack 25 gives z = -0.0025, so items with higher stack
        // values sit slightly in front.
        postion.z = -(food.Stack/10000f);

        foodObject.GetComponent<FoodController>().
            UpdateTransform(foodParent, postion);
        // The first 20 objects get ids 0..19 (the count before adding). After that, the id is
        // random in 0..18, because the integer Range excludes its upper bound.
        int random = FoodObjects.Count >= 20 ? UnityEngine.Random.Range(0, 19) : (FoodObjects.Count);
        // Dictionary.Add throws if the same object is placed twice.
        this.foodData.Add(foodObject, new FoodData(random, food.Name));
        FoodObjects.Add(foodObject);
        this.CurrentFood = FoodObjects.Count;
    }
    /// <summary>
    /// Spawns one object per XML entry, in file order, and places each at its XML position.
    /// </summary>
    public void PopulateFoodAltar()
    {
        ClearFood();
        foreach (Food food in foods)
        {
            GameObject foodObject = foodSpawner.SpawnFood(food.Name, Vector3.zero);
            this.PlaceFoodOnAltar(food, foodObject);
        }
    }
    public void OnMonsterHasReachedEndWaypoint(GameObject monster)
	{
        // Monsters that are neither Flying nor Ground eat one item.
        int appetite = 1;
        //Stomach of monsters differ. Depending on the type, they can eat varying amounts of food               
        MonsterTypeData monsterTypeData = monster.GetComponent<MonsterTypeData>();
        if (monsterTypeData.Type == MonsterTypeData.MonsterType.Flying)
        {
            MonsterRangeStateController monsterComponent = monster.GetComponent<MonsterRangeStateController>();
            appetite = monsterComponent.monsterData.Appetite;
        }
        else if (monsterTypeData.Type == MonsterTypeData.MonsterType.Ground)
        {
            MonsterMeleeStateController monsterComponent = monster.GetComponent<MonsterMeleeStateController>();
            appetite = monsterComponent.monsterData.Appetite;
        }
		for (int i = 0; i < appetite; i++)
		{
			if(FoodObjects.Count > 0)
			{
                GameObject foodObject;
                // Above 20 items, the last one added is eaten. Otherwise the index comes from
                // Range(0, Count-1), which yields 0..Count-2, and a single item yields index 0.
                if (this.FoodObjects.Count > 20)
                {
                    foodObject = FoodObjects [this.FoodObjects.Count-1];
                }
                else
                {
                    int randomValue = UnityEngine.Random.Range(0, FoodObjects.Count-1);
                    foodObject = FoodObjects[randomValue];
                }
				FoodObjects.Remove(foodObject);
				// Decrementing after the removal keeps CurrentFood equal to the list's Count and
				// fires the count-changed notifications.
				this.CurrentFood--;
                // The consumed object is not destroyed here. It floats away until its expiry, or
                // until AddFood destroys it when refilling.
                foodObject.GetComponent<FoodController>().Consume();
                

                if (this.OnFoodLost != null) this.OnFoodLost();
                Messenger<FoodAltarController>.Broadcast("EventFoodChanged", this, MessengerMode.DONT_REQUIRE_LISTENER);
                Messenger<FoodAltarController, GameObject>.Broadcast("EventFoodReduced", this, monster, MessengerMode.DONT_REQUIRE_LISTENER);

                // An eaten item is queued for respawn only when 20 or fewer remain, so a large
                // pile does not grow the queue.
                if (this.FoodObjects.Count <= 20)
                {
                    this.eatenFood.Add(this.foodData[foodObject]);
                    this.eatenFoodObjects.Add(foodObject);
                }
			}
		}
        // Reports the number of items waiting in the eaten queue, not the number left on the
        // altar.
        if (this.OnFoodCountReduced != null) this.OnFoodCountReduced(this.EatenFoodCount);
    }

    void OnFoodEffectDropFood(float startHeight, float speed)
    {
        // Adds one item and then lifts it by startHeight so it animates back down.
        GameObject foodObject = this.AddFood();
        if(foodObject != null) foodObject.GetComponent<FoodController>().DropFromHeight(startHeight, speed);
    }

    void GetFoodXml()
    {
        // foodAltarXml must be assigned, and the deserialized array is appended to foods.
        Food[] foodArray = (Food[])XmlManager.DeserializeObject(typeof(Food[]), this.foodAltarXml.text);
        
        foreach (Food food in foodArray)
        {
            this.foods.Add(food);
        }
        
    }

    public GameObject AddFood()
    {
        // The type is taken from the head of the eaten queue when one exists. Otherwise a random
        // index 0..18 into foods is used.
        Food food;
        if (this.eatenFood.Count > 0)
        {
            FoodData foodData = this.eatenFood [0];
            food = this.foods [foodData.foodId];
        }
        else
        {
            int random = UnityEngine.Random.Range(0, 19);
            food = this.foods [random];
        }
        if (this.eatenFoodObjects.Count > 0)
        {
            GameObject eatenFood = this.eatenFoodObjects [0];
            if (eatenFood != null)
            {
                // Destroys the oldest leftover eaten object before a replacement appears.
                GameObject.Destroy(eatenFood);
            }
        }
        GameObject foodObject = null;
        foodObject = this.foodSpawner.SpawnFood(food.Name, Vector3.zero);
        // SpawnFood returns null on a connected non-server peer. In that case, nothing is placed,
        // the queues are kept, and null is returned.
        if (foodObject != null)
        {
            this.PlaceFoodOnAltar(food, foodObject);
            if (this.eatenFood.Count > 0) this.eatenFood.RemoveAt(0);
            if (this.eatenFoodObjects.Count > 0) this.eatenFoodObjects.RemoveAt(0);
        }
        return foodObject;
    }

    public int EatenFoodCount
    {
        get{ return this.eatenFood.Count; }
    }
}
