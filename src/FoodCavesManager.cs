/*
 * Gathers every food cave in the scene, names each one and splits the stage's starting food evenly
 * across their altars. A monster that reaches its end waypoint is handed to the altar of the
 * nearest cave. Start enables the waypoint traffic manager only when caves exist. Each time that
 * manager's active key changes, the cave nearest the last waypoint gets OnFoodCaveInactive as its
 * callback. Each cave counts as inactive once, and when all have gone inactive a food-reduced
 * event is broadcast.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FoodCavesManager : MonoBehaviour {
	public bool useNewWaypointSystem = false;
	private List<FoodCaveController> foodCavesList;
	private FoodCaveController lastInactiveFoodCave;
	private string foodCaveIdentification = "FOODCAVE {0}";
	private GameController gameController;
	private HashSet<FoodCaveController> inactiveFoodCaves = new HashSet<FoodCaveController>();

	void OnEnable(){
		Messenger<GameObject>.AddListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint);
	}

	void OnDisable(){
		if(Messenger<GameObject>.HasListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint)){
			Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint);
		}
	}
	
	void Start(){
		RegisterAllFoodCaves();
		GameController.WaypointsTrafficManager.enabled = MapHasFoodCaves;
		GameController.WaypointsTrafficManager.OnActiveKeyChanged = OnActiveKeyChanged;
	}

	private void RegisterAllFoodCaves(){
		foodCavesList = FindObjectsOfType<FoodCaveController>().ToList();
		if(MapHasFoodCaves){
			int count = 0;
			foodCavesList.ForEach(controller => {
				// The index follows list order, so the first cave found becomes "FOODCAVE 0", the
				// next "FOODCAVE 1", and so on.
				controller.identification = string.Format(foodCaveIdentification, count);
				// Each altar gets the stage's InitialFood divided by the cave count; for example,
				// 90 food over 3 caves gives 30 each.
				controller.foodAltarController.SetFood(GameController.CurrentStage.InitialFood / foodCavesList.Count);
				count++;
			});
		}else{
			// With no caves, the listener added in OnEnable is removed here, and OnDisable's
			// HasListener check keeps it from being removed a second time.
			Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint);
		}
	}

	public bool MapHasFoodCaves{
		get{
			return foodCavesList.Count != 0;
		}
	}

	private void OnActiveKeyChanged(Vector3 lastWaypointPosition) {
		FoodCaveController controller = NearestFoodCaveController(lastWaypointPosition);
		controller.OnFoodCaveInactive = OnFoodCaveInactive;
	}

	private void OnFoodCaveInactive(FoodCaveController foodCaveController){
		// Repeat reports from the same cave return early, so neither the waypoint advance nor the
		// broadcast can run twice for one cave.
		if(inactiveFoodCaves.Contains(foodCaveController)) {
			return;
		}

		if(useNewWaypointSystem) {
			GameController.WaypointsTrafficManager.SetActiveWaypoint(GameController.WaypointsTrafficManager.ActivePathNumber + 1);
		}

		inactiveFoodCaves.Add(foodCaveController);
		// Fires once the number of distinct inactive caves reaches the cave total, passing the
		// last cave's altar.
		if(inactiveFoodCaves.Count >= foodCavesList.Count) {
			Messenger<FoodAltarController, GameObject>.Broadcast("EventFoodReduced", 
			                                                     foodCaveController.foodAltarController, 
			                                                     null, 
			                                                     MessengerMode.DONT_REQUIRE_LISTENER);
		}

		lastInactiveFoodCave = foodCaveController;
	}

	private void OnMonsterHasReachedEndWaypoint(GameObject monster){
		FoodCaveController controller = NearestFoodCaveController(monster.transform.position);
		controller.foodAltarController.OnMonsterHasReachedEndWaypoint(monster);
	}

	/// <summary>
	/// Linear scan that keeps the closest cave seen so far. On a tie the earlier cave in the list
	/// stays, and with an empty list it returns null.
	/// </summary>
	private FoodCaveController NearestFoodCaveController(Vector3 position){
		FoodCaveController controller = null;
		foodCavesList.ForEach(fcc => {
			if(controller != null){
				float distanceA = Vector3.Distance(controller.transform.position, position);
				float distanceB = Vector3.Distance(fcc.transform.position, position);
				if(distanceA > distanceB){
					controller = fcc;
				}
			}else{
				controller = fcc;
			}
		});
		return controller;
	}

	private GameController GameController{
		get{
			if(gameController == null){
				gameController = FindObjectOfType<GameController>();
			}
			return gameController;
		}
	}
}
