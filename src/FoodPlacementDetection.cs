/*
 * Places each food object at a random local position inside the capsule collider's extents, shrunk
 * by the food sprite's own extents so the sprite stays inside. Objects already placed are
 * remembered, and a new spot closer than 10 units to any of them is rerolled once.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoodPlacementDetection : MonoBehaviour
{
    CapsuleCollider capsuleCollider;
    public List<GameObject> foodObjects = new List<GameObject>();

    void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
    }

    public void GiveRandomPositionWithinArea(GameObject foodObject)
    {
        // Each object is positioned only once, and later calls for it do nothing.
        if (foodObjects.Contains(foodObject) == false)
        {
            Vector3 randomPos = GetRandomPosition(foodObject);	
            Debug.Log(randomPos);
            if(IsPositionOccupied(randomPos))
            {
            	// A single retry, and the second position is used without checking it.
            	randomPos = GetRandomPosition(foodObject);
            }
            foodObject.transform.localPosition = randomPos;
            foodObjects.Add(foodObject);
        }   
    }

    public bool IsPositionOccupied(Vector3 position)
    {
        foreach (GameObject food in foodObjects)
        {
            if (Vector3.Distance(food.transform.localPosition, position) < 10f)
            {
                return true;
            }
        }
        return false;
    }

    public Vector3 GetRandomPosition(GameObject food)
    {
        // The half-extent of the area minus the sprite's half-extent. For example, 50 minus 8
        // allows offsets in -42..42 on that axis.
        float randomXAxis = capsuleCollider.bounds.extents.x - food.GetComponent<FoodController>().renderedSprite.GetComponent<Renderer>().bounds.extents.x;
        float randomYAxis = capsuleCollider.bounds.extents.y - food.GetComponent<FoodController>().renderedSprite.GetComponent<Renderer>().bounds.extents.y;

        float randomX = UnityEngine.Random.Range(-randomXAxis, randomXAxis);
        float randomY = UnityEngine.Random.Range(-randomYAxis, randomYAxis);
        // Every placed object gets a fixed local z of -1.
        Vector3 random = new Vector3(randomX, randomY, -1);

        return random;
    }

    
}
