/*
 * Creates the start-wave button and a hint bubble that points at it. On the first Update where
 * showing is allowed, it finds the spawn point, which is the first waypoint of Path1 under the
 * GoPaths object. It computes padded screen bounds in UI space and hands those bounds and a
 * position callback to StartWaveController. It then picks a bubble prefab based on the screen edge
 * the button is near. Every later frame it keeps the bubble offset from the button and pulses its
 * scale. On stage 1 the button starts hidden until EventCaveBuilt or EventUnitNewRallyPointReached
 * arrives. EventStartWave removes the bubble and this component.
 */
using UnityEngine;

public class StartWaveHandler : MonoBehaviour
{

    public GameObject startWavebuttonPrefab;

    public GameObject bubbleUp;
    public GameObject bubbleLeft;
    public GameObject bubbleRight;
    public GameObject bubbleDown;

    public Camera worldCamera;
    public Camera uiCamera;

    private GameObject startWaveButton;
    private GameObject waveButtonBubble;

    private float yPadding = 50;
    private float xPadding = 50;

    private bool available = true;

    private bool inLeft;
    private bool inRight;
    private bool inUp;
    private bool inDown;

    private Vector3 bubblePos;

    private GameObject paths;
    private GameObject path;
    private GameObject spawnPoint;

    private Vector3 botLeft;
    private Vector3 topRight;

    private float leftArea;
    private float upArea;
    private float downArea;
    private float rightArea;

    private Vector3 ButtonPos;

    private bool canShowBubble = true;

    /// <summary>
    /// On iPhone with a screen width of 2048 this becomes 2, which halves the edge-band width used
    /// to place the bubble.
    /// </summary>
    private int mult = 1;

    private void OnEnable() {
        Messenger.AddListener("EventStartWave", OnWaveButtonPress);
        Messenger<int, CaveController>.AddListener("EventCaveBuilt", OnHutFinishedBuilding);
        Messenger.AddListener("EventUnitNewRallyPointReached", OnUnitReachedRallyPoint);
    }

    private void OnDisable() {
        Messenger.RemoveListener("EventStartWave", OnWaveButtonPress);
        Messenger<int, CaveController>.RemoveListener("EventCaveBuilt", OnHutFinishedBuilding);
        Messenger.RemoveListener("EventUnitNewRallyPointReached", OnUnitReachedRallyPoint);
    }

    // Use this for initialization
    void Start()
    {
        this.startWaveButton = GameObject.Instantiate(startWavebuttonPrefab) as GameObject;

        int currentLevel = GameHandler.Instance.LevelManager.CurrentStageId;

        // Stage 1 starts with the button hidden and the bubble logic off until
        // EnableStartWaveButton runs.
        if (currentLevel == 1) {
            startWaveButton.SetActive(false);
            canShowBubble = false;
        }

        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            mult = Screen.width == 2048 ? 2 : 1;
        }
    }

    /// <summary>
    /// The button destroys itself in StartWaveController; here only the bubble and this component
    /// are removed, and the game object stays.
    /// </summary>
    private void OnWaveButtonPress() {

        Destroy(this.waveButtonBubble);
        Destroy(this);

    }

    // Update is called once per frame
    void Update()
    {

        // Until showing is allowed, no setup runs, so waveButtonBubble is still unset.
        if (!canShowBubble) return;

        // The setup below runs once; available is cleared before anything else.
        if (available) {

            available = false;

            paths = GameObject.FindGameObjectWithTag("GoPaths");
            path = paths.transform.Find("Path1").gameObject;

            StartWaveController startWaveController = this.startWaveButton.GetComponent<StartWaveController>();

            spawnPoint = path.GetComponent<WaypointTrafficSystem>().Waypoints[0];
            startWaveController.spawnPoint = spawnPoint;

            botLeft = uiCamera.ScreenToWorldPoint(Vector3.zero);
            topRight = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

            // The UI camera's screen corners, taken in UI world units and inset by 50 on each
            // side, become the clamp bounds.
            botLeft.x += xPadding;
            botLeft.y += yPadding;

            topRight.x -= xPadding;
            topRight.y -= yPadding;

            Vector3 rawScreenPos = ConvertToUIPosition(this.spawnPoint.transform.position);

            rawScreenPos.z = -5f;

            Vector3 newScreenPos = new Vector3(Mathf.Clamp(rawScreenPos.x, botLeft.x, topRight.x), Mathf.Clamp(rawScreenPos.y, botLeft.y, topRight.y));
            startWaveButton.transform.position = newScreenPos;

            startWaveController.minPosX = botLeft.x;
            startWaveController.maxPosX = topRight.x;

            startWaveController.minPosY = botLeft.y;
            startWaveController.maxPosY = topRight.y;

            startWaveController.GetNewPosition = GetNewPosition;

            this.inLeft = this.inRight = this.inUp = this.inDown = false;
            // The edge band is Screen.width/(6*mult) in integer pixels and is used on both axes.
            // For example, a width of 1024 with mult 1 gives 170, and this is added to UI-space
            // coordinates.
            this.leftArea = botLeft.x + (Screen.width / (6 * mult));
            this.rightArea = topRight.x - (Screen.width / (6 * mult));
            this.downArea = botLeft.y + (Screen.width / (6 * mult));
            this.upArea = topRight.y - (Screen.width / (6 * mult));
            this.ButtonPos = startWaveButton.transform.position;

            // The left and right bands exclude the top and bottom strips, and the bottom band
            // excludes the corners. Everything else, including the corners, the top and the
            // middle, gets the up bubble.
            if (ButtonPos.x <= leftArea && ButtonPos.y > downArea && ButtonPos.y < upArea) {

                this.waveButtonBubble = GameObject.Instantiate(this.bubbleLeft) as GameObject;
                this.inLeft = true;
            
            } else if (ButtonPos.x >= rightArea && ButtonPos.y > downArea && ButtonPos.y < upArea) {

                this.waveButtonBubble = GameObject.Instantiate(this.bubbleRight) as GameObject;
                this.inRight = true;

            } else if (ButtonPos.y <= downArea && ButtonPos.x > leftArea && ButtonPos.x < rightArea) {

                this.waveButtonBubble = GameObject.Instantiate(this.bubbleDown) as GameObject;
                this.inDown = true;

            } else {

                this.waveButtonBubble = GameObject.Instantiate(this.bubbleUp) as GameObject;
                this.inUp = true;
            }

            Messenger.Broadcast("EventStartWaveButtonSpawned", MessengerMode.DONT_REQUIRE_LISTENER);

        }
        // Recomputed every frame. The left and right bubbles sit 120 to the side. The up bubble
        // sits 80 below the button and the down bubble 80 above it.
        this.bubblePos = startWaveButton.transform.position;
        if (this.inLeft) {

            this.bubblePos.x = startWaveButton.transform.position.x + 120;

        } else if (this.inRight) {

            this.bubblePos.x = startWaveButton.transform.position.x - 120;

        } else if (this.inUp) {

            this.bubblePos.y = startWaveButton.transform.position.y - 80;

        } else if (this.inDown) {

            this.bubblePos.y = startWaveButton.transform.position.y + 80;

        }

        this.waveButtonBubble.transform.position = this.bubblePos;
        // The scale goes from 0.9 up to 1.0 in 0.5 s and back in 0.5 s, giving a 1 s pulse.
        var x = 0.9f + Mathf.PingPong(Time.time * 0.2f, 0.1f);
        this.waveButtonBubble.transform.localScale = new Vector3(x, x, 1);

    }

    /// <summary>
    /// Maps a world point through the world camera to screen pixels, then into UI camera space. It
    /// returns zero if either camera is missing.
    /// </summary>
    private Vector3 ConvertToUIPosition( Vector3 targetPos )
    {
        if (worldCamera == null || uiCamera == null) {
            return Vector3.zero;
        }

        Vector3 screenPos = worldCamera.WorldToScreenPoint( targetPos );
        Vector3 uiPos = uiCamera.ScreenToWorldPoint( screenPos );

        return uiPos;

    }

    /// <summary>
    /// Both events call this; calling it again while the button is already visible changes nothing.
    /// </summary>
    private void EnableStartWaveButton() {

        startWaveButton.SetActive(true);
        canShowBubble = true;
    }

    private Vector3 GetNewPosition( GameObject target )
    {
        return ConvertToUIPosition(target.transform.position);
    }

    private void OnHutFinishedBuilding(int instanceId, CaveController caveController) {
        EnableStartWaveButton();
    }

    private void OnUnitReachedRallyPoint() {
        EnableStartWaveButton();
    }

}
