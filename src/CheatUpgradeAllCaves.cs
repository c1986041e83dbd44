/*
 * On click, raises every CaveController found at Start to its MaxLevel; controllers created after
 * Start are not in the cached array and stay unchanged.
 */
using UnityEngine;

public class CheatUpgradeAllCaves : MonoBehaviour {

    CaveController[] caveControllers;

	// Use this for initialization
	void Start () {
        tk2dUIItem myUIItem = (tk2dUIItem)base.GetComponent("tk2dUIItem");
        myUIItem.OnClickUIItem += ButtonSelected;
        caveControllers = (CaveController[])FindObjectsOfType(typeof(CaveController));
	}

    void ButtonSelected(tk2dUIItem item) {
        if (caveControllers != null) {
            foreach (CaveController cc in caveControllers) {
                cc.Level = cc.MaxLevel;
            }
        }
    }
}
