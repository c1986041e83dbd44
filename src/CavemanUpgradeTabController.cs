using UnityEngine;

public class CavemanUpgradeTabController : MonoBehaviour {

	public GameObject tabLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setLabelText(string text) {
		// A tab with no label object is left unlabelled.
		if (tabLabel != null)
		{
			tk2dTextMesh textMesh = tabLabel.GetComponent<tk2dTextMesh>();
			textMesh.text = text;
			textMesh.Commit();
		}
	}

}
