using UnityEngine;

public class EncyclopediaStatsController : MonoBehaviour {

	public GameObject statLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetLabelText(string text)
	{
		// Without a label object the call does nothing.
		if (statLabel != null) {
			tk2dTextMesh textMesh = statLabel.GetComponent<tk2dTextMesh>();
			textMesh.text = text;
			textMesh.Commit();
		}	
	}
}
