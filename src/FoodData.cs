/*
 * Pairs an index into the altar's food list with that food's name.
 */
using UnityEngine;

[SerializeField]
public class FoodData
{
    public int    foodId;
    public string foodName            = string.Empty;

    public FoodData( int id, string name )
    {
        this.foodId   = id;
        this.foodName = name;
    }
}
