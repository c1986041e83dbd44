/*
 * Connects the wave menu's six buttons to one click handler each when the menu starts. Every
 * button reference must be assigned before Start, because each one is used there with no null
 * check.
 */
using UnityEngine;

public class MonsterWaveMenuController : MonoBehaviour {
   
    public tk2dTextMesh totalNumberOfWavesLabel;
    public tk2dUIItem currentWaveButton;
    public tk2dUIItem waypointCollectionButton;
    public tk2dUIItem monsterTypeButton;
    public tk2dUIItem numberOfMonstersButton;
    public tk2dUIItem delayToNextWaveButton;
    public tk2dUIItem deleteWaveButton;

    // Use this for initialization
    void Start () {
        currentWaveButton.OnClick += OnCurrentWaveButtonClicked;
        waypointCollectionButton.OnClick += OnWaypointCollectionButtonClicked;
        monsterTypeButton.OnClick += OnMonsterTypeButtonClicked;
        numberOfMonstersButton.OnClick += OnNumberOfMonstersButtonClicked;
        delayToNextWaveButton.OnClick += OnDelayToNextWaveButtonClicked;
        deleteWaveButton.OnClick += OnDeleteWaveButtonPressed;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCurrentWaveButtonClicked()
    {

    }

    void OnWaypointCollectionButtonClicked()
    {

    }

    void OnMonsterTypeButtonClicked()
    {

    }

    void OnNumberOfMonstersButtonClicked()
    {

    }

    void OnDelayToNextWaveButtonClicked()
    {

    }

    void OnDeleteWaveButtonPressed()
    {

    }
}
