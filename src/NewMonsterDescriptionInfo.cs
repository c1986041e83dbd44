/*
 * Pairs the prefab that NewMonsterDescriptionSpawner instantiates with the data handed to that
 * pop-up.
 */
using UnityEngine;

public class NewMonsterDescriptionInfo
{
    public GameObject prefab;

    public NewMonsterData data;
}
