/*
 * A click on this object's tk2dUIItem loads the LevelBuilderMapSelect scene; the handler is
 * attached in Awake.
 */
using UnityEngine;

public class LevelSelectCheat : MonoBehaviour {

    private tk2dUIItem button;

	void Awake () {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += OnClicked;
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}

    void OnClicked () {
        Application.LoadLevel("LevelBuilderMapSelect");
    }
}
