using UnityEngine;

public class AboutUsButtonController : MonoBehaviour {

	public GameObject creditsPrefab;

	// Use this for initialization
	void Start () {
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnButtonClicked;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void OnButtonClicked () {
		// Each click creates a new credits instance; nothing here stops duplicates.
		Instantiate (creditsPrefab);
	}
}
