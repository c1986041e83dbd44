/*
 * Keeps the start-wave button following its spawn point each frame, clamped to the given bounds.
 * When clicked, it broadcasts EventStartWave and destroys the button.
 */
using UnityEngine;

public class StartWaveController : MonoBehaviour
{

    public delegate Vector3 StartWaveDelegate( GameObject obj );

    public float minPosX;
    public float maxPosX;

    public float minPosY;
    public float maxPosY;

    public GameObject spawnPoint;

    public StartWaveDelegate GetNewPosition;

    // Use this for initialization
    void Start()
    {
        tk2dUIItem item = GetComponent<tk2dUIItem>();
        item.OnClick += ButtonSelectedSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        if (spawnPoint != null) {

            // GetNewPosition must be assigned whenever spawnPoint is set; StartWaveHandler assigns
            // both together.
            Vector3 rawScreenPos = GetNewPosition(spawnPoint);

            Vector3 newScreenPos = new Vector3(Mathf.Clamp(rawScreenPos.x, minPosX, maxPosX), Mathf.Clamp(rawScreenPos.y, minPosY, maxPosY));

            // The Vector3 built from two values has z of 0, so the button's own z is restored to
            // keep its depth.
            newScreenPos.z = this.transform.position.z;

            this.transform.position = newScreenPos;
        }
    }

    void ButtonSelectedSpawn()
    {
        Messenger.Broadcast("EventStartWave", MessengerMode.DONT_REQUIRE_LISTENER);
        Destroy(gameObject);
    }


}
