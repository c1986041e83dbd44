using UnityEngine;

public class FoodAltarArrivalController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Any monster entering the altar trigger fires its end-of-waypoint callback. Monsters must
    /// carry a MonsterMovementController.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (MonsterTags.IsAMonster(other.gameObject))
        {
            // Skipped when nothing is subscribed to the callback.
            if(other.gameObject.GetComponent<MonsterMovementController>().OnMonsterReachedEndOfWayPoint != null)
            {
                other.gameObject.GetComponent<MonsterMovementController>().OnMonsterReachedEndOfWayPoint();
            }
        }
    }
}
