/*
 * Lets the player place a rally marker for one cave slot by tapping or clicking, and gives units
 * slot positions in a formation around that marker. Awake creates and hides the marker and caches
 * its RallyPoint and the ScreenInputDispatcher; Start subscribes to the dispatcher's release
 * events and turns input off until EnableRallyHandlerInput is set true. On release, the screen
 * point becomes a world point. If it lies inside the rally radius (and the secondary area, when
 * one exists) and over a path collider, it is used as is. Otherwise it is moved onto the rally
 * circle and then walked toward the nearest path. ShowRally then moves the marker, draws a random
 * formation, disables input and raises OnRallySet, and units claim slots through AddToFormation.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// GetComponent in Awake and the EnableRallyHandlerInput setter both depend on this dispatcher
/// being on the same GameObject.
/// </summary>
[RequireComponent(typeof(ScreenInputDispatcher))]
public class UnitRallyHandler : MonoBehaviour
{
    /// <summary>
    /// EventRallySelected carries only caveSlotId; EventRallyDropped carries caveSlotId, this
    /// GameObject and the stored marker position.
    /// </summary>
    public const string EventRallySelected = "EventRallySelected";
    public const string EventRallyDropped = "EventRallyDropped";
    
    /// <summary>
    /// A collider counts as walkable path in the raycast and overlap checks only when it has this
    /// tag.
    /// </summary>
    public string pathTag = "PathObjects";

    public int caveSlotId;
    /// <summary>
    /// Write-only switch. Every assignment broadcasts one of the two events, even when the value is
    /// the same as before.
    /// </summary>
    public bool EnableRallyHandlerInput {
        set 
        {
            screenInputDispatcher.enabled = value;
            if(screenInputDispatcher.enabled){
                Messenger<int>.Broadcast(UnitRallyHandler.EventRallySelected, caveSlotId, MessengerMode.DONT_REQUIRE_LISTENER);
            } else {
                // rallyMarkerPosition holds whatever SetRallyPosition last stored, and
                // Vector2.zero before the first placement.
                Messenger<int,GameObject, Vector2>.Broadcast(UnitRallyHandler.EventRallyDropped, caveSlotId, gameObject, this.rallyMarkerPosition, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// OnRallySet receives the location passed to SetRallyPosition. OnRallyCancelled is raised only
    /// from CancelRally.
    /// </summary>
    public System.Action<Vector3> OnRallySet;
    public System.Action OnRallyCancelled;

    private int maxUnitInRallyFormation = 2;
    public int MaxUnitInRallyFormation {
        get{
            return maxUnitInRallyFormation;
        }

        // Clamps the value into RallyPoint's MIN..MAX range and then rebuilds the default
        // formation. occupiedFormationSlot is not cleared, so a unit that is already registered
        // keeps getting the position of the slot object it was given earlier.
        set {
            maxUnitInRallyFormation = value;
            if(maxUnitInRallyFormation < RallyPoint.MIN_UNIT_IN_FORMATION){
                maxUnitInRallyFormation = RallyPoint.MIN_UNIT_IN_FORMATION;
            } else if (maxUnitInRallyFormation > RallyPoint.MAX_UNIT_IN_FORMATION) {
                maxUnitInRallyFormation = RallyPoint.MAX_UNIT_IN_FORMATION;
            }

            // Needs rallyFormationController, which is set in Awake, so this setter must not run
            // before Awake.
            formation = rallyFormationController.DefaultFormation(maxUnitInRallyFormation);
        }
    }

    /// <summary>
    /// Built on the first Formation read, then replaced by each SetRallyPosition call and by each
    /// MaxUnitInRallyFormation assignment.
    /// </summary>
    private GameObject[] formation;
    public GameObject[] Formation {
        get {
            if(formation == null){
                formation = rallyFormationController.DefaultFormation(maxUnitInRallyFormation);
            }

            return formation;
        }
    }

    public GameObject rallyPrefab; //Prefab is instantiated at start
    public GameObject restrictedMarkerPrefab;

    /// <summary>
    /// rallyRadius is measured from a centre lifted rallyRadiusYOffset above this object, not from
    /// its pivot.
    /// </summary>
    [Tooltip("Only in circle radius, can the rally point be selected")]
    public float rallyRadius;
    public float rallyRadiusYOffset = 25f;

    [Tooltip("Puts the rally point in this position at scene start")]
    public Vector2 rallyDefaultPosition;

    /// <summary>
    /// When this object exists, a location must also lie within secondaryAreaRadius of it to count
    /// as valid.
    /// </summary>
    public GameObject secondaryCheckArea;
    private float secondaryAreaRadius;

    /// <summary>
    /// Measured by IsLocationTooFar from the unshifted transform position.
    /// </summary>
    public float outOfRangeRadius;

    private GameObject rallyMarkerInstance;
    private GameObject restrictedMarkerInstance;

    
    private RallyPoint rallyFormationController;
    private RestrictedController restrictedMarkerController;
    private ScreenInputDispatcher screenInputDispatcher;

    private Vector2 rallyMarkerPosition;

    /// <summary>
    /// Maps each unit to the formation slot object it has claimed. A slot is free when no value
    /// equals it.
    /// </summary>
    private Dictionary<GameObject, GameObject> occupiedFormationSlot;

    /// <summary>
    /// canSetRally is checked by both release handlers before any placement happens.
    /// </summary>
    public bool canSetRally = true;
    public bool canCancelRally = true;
    public bool CancelWhenTooFar = true;

    /// <summary>
    /// rallyMoved lets RepositionDefaultRallyPosition do its work only once per instance.
    /// </summary>
    private bool rallyMoved = false;
    private bool paused = false;

    void Awake()
    {
        // rallyDefaultPosition is read as a local offset through TransformPoint. The marker stays
        // hidden until ShowRally activates it.
        rallyMarkerInstance = GameObject.Instantiate(rallyPrefab,transform.TransformPoint(rallyDefaultPosition), Quaternion.identity) as GameObject;
        rallyMarkerInstance.transform.parent = this.gameObject.transform;
        rallyFormationController = rallyMarkerInstance.GetComponent<RallyPoint>();
        rallyMarkerInstance.SetActive(false);

        screenInputDispatcher = this.GetComponent<ScreenInputDispatcher>();

        occupiedFormationSlot = new Dictionary<GameObject, GameObject>();
    }

    /// <summary>
    /// These subscriptions are paired with the removals in OnDisable, so a disabled handler gets no
    /// pause messages.
    /// </summary>
    void OnEnable(){
        Messenger.AddListener("EventTutorialGamePause", OnTutorialGamePause);
        Messenger.AddListener("EventTutorialGameResume", OnTutorialGameResume);
        Messenger.AddListener("EventGamePaused", OnGamePaused);
        Messenger.AddListener("EventGameResumed", OnGameResume);
    }

    void OnDisable(){
        Messenger.RemoveListener("EventTutorialGamePause", OnTutorialGamePause);
        Messenger.RemoveListener("EventTutorialGameResume", OnTutorialGameResume);
        Messenger.RemoveListener("EventGamePaused", OnGamePaused);
        Messenger.RemoveListener("EventGameResumed", OnGameResume);
    }

    void Start()
    {
        // Setting enabled directly here bypasses the EnableRallyHandlerInput setter, so no rally
        // event is broadcast at startup.
        screenInputDispatcher.OnTouchEnded += OnTouchEnded;
        screenInputDispatcher.EventMouseUp += EventMouseUp;
        screenInputDispatcher.enabled = false;
    }

    /// <summary>
    /// Both methods pass default placement to RallyPoint. They don't update rallyMarkerPosition or
    /// raise OnRallySet.
    /// </summary>
    public void SetDefaultRallyNearEnemy(GameObject enemy){
        rallyFormationController.FindPathWithEnemy(enemy);
    }

    public void SetDefaultRallyOnEarliestPath(){
        rallyFormationController.FindEarliestPath(this.gameObject);
    }

    #region Control Methods

    /// <summary>
    /// Hides the marker, then turns input off, which broadcasts EventRallyDropped, and only after
    /// that notifies listeners.
    /// </summary>
    public void CancelRally(){
        HideRally();

        EnableRallyHandlerInput = false;
        
        if(OnRallyCancelled != null) 
            OnRallyCancelled();
    }

    /// <summary>
    /// The first call also adjusts the default slot. Hiding before activating reuses the single
    /// marker. Input is turned off before the new position is stored.
    /// </summary>
    public void ShowRally(Vector2 location){
        RepositionDefaultRallyPosition();
        HideRally();

        rallyMarkerInstance.SetActive(true);
        
        //Disable rally input because we need to set this rallypoint before setting others
        EnableRallyHandlerInput = false;
        
        SetRallyPosition(location);
    }

    /// <summary>
    /// A Vector2 argument converts with z 0. The stored rallyMarkerPosition drops z, and a fresh
    /// random formation is drawn on every call.
    /// </summary>
    public void SetRallyPosition(Vector3 location){
        rallyMarkerInstance.transform.position = location;
        rallyMarkerPosition = location;

        formation = rallyFormationController.RandomFormation(maxUnitInRallyFormation);

        if(OnRallySet != null) 
            OnRallySet(location);
    }

    public void HideRally(){
        if(rallyMarkerInstance == null) 
            return;
        
        rallyMarkerInstance.SetActive(false);
    }

    /// <summary>
    /// A registered unit gets its existing slot back. Otherwise it gets the first free slot in
    /// Formation order, or Vector2.zero when all slots are taken. Example: with 2 slots, A and B
    /// take slots 0 and 1, and C gets zero and is not recorded, so a later call tries again.
    /// </summary>
    public Vector2 AddToFormation(GameObject unit){
        if(occupiedFormationSlot.ContainsKey(unit))
            return occupiedFormationSlot[unit].transform.position;

        // The query is lazy, so Count and First each enumerate it, and ContainsValue scans every
        // occupied entry.
        var freeSpaces = Formation.Where(slot => !occupiedFormationSlot.ContainsValue(slot));
        
        if(freeSpaces.Count() > 0){
            var space = freeSpaces.First();
            occupiedFormationSlot.Add(unit, space);
            return space.transform.position;
        }

        return Vector2.zero;
    }
    
    /// <summary>
    /// Frees the unit's slot. Nothing happens when the unit is not registered.
    /// </summary>
    public void RemoveFromFormation(GameObject unit){
        occupiedFormationSlot.Remove(unit);
    }
    
    #endregion

    /// <summary>
    /// Creates the empty child on the first call; later calls move it and replace the radius.
    /// </summary>
    public void AddSecondaryCheckArea(Vector2 position, float radius){
        if(secondaryCheckArea == null){
            secondaryCheckArea = new GameObject();
            secondaryCheckArea.transform.parent = this.gameObject.transform;
            secondaryCheckArea.name = "SecondaryRallyArea";
        }
        secondaryCheckArea.transform.position = position;
        secondaryAreaRadius = radius;
    }

    /// <summary>
    /// After Destroy takes effect at the end of the frame, Unity's null comparison reports
    /// secondaryCheckArea as null, so IsLocationValid checks rallyRadius alone.
    /// </summary>
    public void RemoveSecondayCheckArea(){
        Destroy(secondaryCheckArea);
    }

    #region Helpers

    /// <summary>
    /// Casts up to 10000 units along the camera's forward direction, starting at the location, and
    /// returns true on the first hit tagged pathTag.
    /// </summary>
    private bool IsTouchOnPath(Vector3 location){
        // Construct a ray from the current touch coordinates
        RaycastHit[] ray = Physics.RaycastAll(location, Camera.main.transform.TransformDirection(Vector3.forward), 10000);

        foreach (RaycastHit item in ray)
        {
            if(item.collider.gameObject.CompareTag(pathTag)){
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Example: with the cave at (0,0), an offset of 25 and rallyRadius 100, the point (0,120) is
    /// 95 from (0,25), so it is inside.
    /// </summary>
    private bool IsLocationValid(Vector2 location){
        float distanceFromCave = Vector2.Distance(location, transform.position + new Vector3(0f,rallyRadiusYOffset));
      
        if(secondaryCheckArea != null){
            if(distanceFromCave <= rallyRadius){
                float distanceFromSecondCheck = Vector2.Distance(location, secondaryCheckArea.transform.position);
                return distanceFromSecondCheck <= secondaryAreaRadius;
            }

            return false;
        }

        return distanceFromCave <= rallyRadius;
    }

    private bool IsLocationTooFar(Vector2 location){
        float distanceFromCave = Vector2.Distance(location, transform.position);
        return distanceFromCave >= outOfRangeRadius;
    }

    /// <summary>
    /// Keeps only path-tagged colliders that overlap both the sphere around position and the rally
    /// circle. Both centres are forced to z -50.
    /// </summary>
    private List<GameObject> SearchForPathsInAreaOfRallyRadius(Vector3 position, float searchRadius){
        List<GameObject> overlappedPaths = new List<GameObject>();

        var circleCenterPosition = position;
        circleCenterPosition.z = -50f;
        var overlappedSphere = Physics.OverlapSphere(circleCenterPosition, searchRadius);
        var overlappedPathCollider = overlappedSphere.ToList();
        overlappedPathCollider.RemoveAll(item => !item.gameObject.CompareTag(pathTag));
        
        circleCenterPosition = transform.position + new Vector3(0f,rallyRadiusYOffset);
        circleCenterPosition.z = -50f;
        var overlappedSphereOnRadius = Physics.OverlapSphere(circleCenterPosition, rallyRadius);
        var overlappedPathColliderOnRadius = overlappedSphereOnRadius.ToList();
        overlappedPathColliderOnRadius.RemoveAll(item => !item.gameObject.CompareTag(pathTag));

        foreach (Collider pathCollider in overlappedPathCollider)
        {
            if(overlappedPathColliderOnRadius.Contains(pathCollider)){
                overlappedPaths.Add(pathCollider.gameObject);
            }
        }

        return overlappedPaths;
    }

    /// <summary>
    /// Distance is taken to each path object's transform position, not to its collider. First
    /// throws if paths is empty, which the caller's loop prevents.
    /// </summary>
    private GameObject GetPathClosestToLocation(List<GameObject> paths, Vector3 position){
        Dictionary<GameObject, float> distanceToPath = new Dictionary<GameObject, float>();

        foreach (GameObject item in paths)
        {
            var distance = Vector2DHelper.DistanceBetwenPoints(position, item.transform.position);
            distanceToPath.Add(item, distance);
        }

        return distanceToPath.OrderBy(item => item.Value).First().Key;
    }

    /// <summary>
    /// Uses rallyRadius as the distance from the offset centre toward the touch, so even a touch
    /// inside the circle ends up on its edge.
    /// </summary>
    private Vector2 GetValidLocationForTouchPosition(Vector3 pos){
        Vector2 caveCenterPos = transform.position + new Vector3(0,rallyRadiusYOffset);

        Vector3 pointOnRadiusCircle = Vector2DHelper.PointFromStartOfLine(caveCenterPos, pos, rallyRadius);
        pointOnRadiusCircle.z = pos.z;

        if(!IsTouchOnPath(pointOnRadiusCircle)){
            // The search grows by 10 from 60 (60, 70, 80…) until a path overlaps both spheres.
            var nearestPathSearchRadius = 60f;
        
            var nearestPaths = SearchForPathsInAreaOfRallyRadius(pointOnRadiusCircle, nearestPathSearchRadius);
            while (nearestPaths.Count == 0)
            {
                nearestPathSearchRadius += 10f;
                nearestPaths = SearchForPathsInAreaOfRallyRadius(pointOnRadiusCircle, nearestPathSearchRadius);
            }

            var nearestPath = GetPathClosestToLocation(nearestPaths, pointOnRadiusCircle);
            
            // Steps toward the chosen path's pivot 5 units at a time (5, 10, 15…) until a raycast
            // hits a path, and that point becomes the result.
            var incrementation = 5f;
            Vector3 routeToClosestPath = Vector2DHelper.PointFromStartOfLine(pointOnRadiusCircle, nearestPath.transform.position, incrementation);
            routeToClosestPath.z = pos.z;

            while (!IsTouchOnPath(routeToClosestPath))
            {
                incrementation += 5f;
                routeToClosestPath = Vector2DHelper.PointFromStartOfLine(pointOnRadiusCircle, nearestPath.transform.position, incrementation);
                routeToClosestPath.z = pos.z;
            }

            pointOnRadiusCircle = routeToClosestPath;
        }

        return pointOnRadiusCircle;
    }

    /// <summary>
    /// Creates the restricted marker once, then reactivates and moves the same instance. The
    /// animation plays on every call.
    /// </summary>
    private void ShowRestrictionMarker(Vector2 location){
        if(restrictedMarkerInstance == null){
            restrictedMarkerInstance = GameObject.Instantiate(restrictedMarkerPrefab, location, Quaternion.identity) as GameObject;
            restrictedMarkerController = restrictedMarkerInstance.GetComponent<RestrictedController>();
            restrictedMarkerInstance.transform.parent = this.gameObject.transform;
        }else {
            restrictedMarkerInstance.SetActive(true);
            restrictedMarkerInstance.transform.position = location;
        }
        
        restrictedMarkerController.PlayAnimation();
    }

    /// <summary>
    /// On the first call only, moves the third slot of a 3-slot default formation to local
    /// (0,25,0), so DefaultFormation(3) must return at least three slots.
    /// </summary>
    private void RepositionDefaultRallyPosition(){
        if(rallyMoved)
            return;

        rallyMoved = true;

        var formation = rallyFormationController.DefaultFormation(3);
        formation[2].transform.localPosition = new Vector3(0,25,0);
    }

    #endregion
    #region Event Handler

    /// <summary>
    /// The Vector2 touch position becomes a Vector3 with z 0 before ScreenToWorldPoint. A touch
    /// that is both valid and over a path is used directly; any other touch is corrected, so a
    /// release always shows a rally.
    /// </summary>
    private void OnTouchEnded(Touch touch){
        if(!canSetRally || paused)
            return;

        var touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
        if(IsLocationValid(touchPosition) && IsTouchOnPath(touchPosition)){
            ShowRally(touchPosition);
            
        } else {
            if(CancelWhenTooFar){
                ShowRally(GetValidLocationForTouchPosition(touchPosition));
            } else {
                ShowRally(GetValidLocationForTouchPosition(touchPosition));
            }
        }
    }

    /// <summary>
    /// Mouse-release version of OnTouchEnded, with the same checks on the screen position it is
    /// given.
    /// </summary>
    private void EventMouseUp(Vector3 location){
        if(!canSetRally || paused)
            return;
        
        var touchPosition = Camera.main.ScreenToWorldPoint(location);
        if(IsLocationValid(touchPosition) && IsTouchOnPath(touchPosition)){
            ShowRally(touchPosition);
            
        } else {
            if(CancelWhenTooFar){
                ShowRally(GetValidLocationForTouchPosition(touchPosition));
            } else {
                ShowRally(GetValidLocationForTouchPosition(touchPosition));
            }
        }
        
    }

    #endregion

     #region Event Handler

    /// <summary>
    /// A tutorial pause only turns input off, which broadcasts EventRallyDropped. It leaves paused
    /// unchanged.
    /// </summary>
    private void OnTutorialGamePause(){
        EnableRallyHandlerInput = false;
    }

    private void OnTutorialGameResume(){
    }

    /// <summary>
    /// paused makes both release handlers return early while the dispatcher stays enabled.
    /// </summary>
    private void OnGamePaused() {
        paused = true;
    }

    private void OnGameResume() {
        paused = false;
    }
    #endregion
}
