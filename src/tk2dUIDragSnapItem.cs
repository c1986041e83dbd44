/*
 * Drags its object with the pointer while the tk2dUIItem is held, optionally snapping to a grid.
 * ButtonDown subscribes UpdateBtnPosition to the UI manager's per-input update and records how far
 * the object sits from the pointer's world point, so the object keeps its grab point instead of
 * jumping to the cursor. ButtonRelease and OnDisable remove that subscription, and isBtnActive
 * stops it being added twice.
 */
using UnityEngine;

/// <summary>
/// Snapping freedrag control.
/// </summary>

[AddComponentMenu("2D Toolkit/UI/tk2dUIDragSnapItem")]
public class tk2dUIDragSnapItem : tk2dUIBaseItemControl
{
	public tk2dUIManager uiManager;
	
    private bool isBtnActive = false;
    public float gridWidth = 1;
    public float gridHeight = 1;
    public Vector2 anchor = new Vector2(0.5f, 0.5f);
    public bool shouldSnap = true;
	
	private void OnEnable()	
	{
		if (uiItem)
		{
            uiItem.OnDown += ButtonDown;
            uiItem.OnRelease += ButtonRelease;
        }
    }	
	private void OnDisable()	
	{
        if (uiItem)
        {
            uiItem.OnDown -= ButtonDown;
            uiItem.OnRelease -= ButtonRelease;
        }
        if (isBtnActive)
        {
            // Removes the handler only when a manager instance exists, and clears the drag flag in
            // either case.
            if (tk2dUIManager.Instance__NoCreate != null) tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
            isBtnActive = false;
        }
    }
	
	/// <summary>
	/// Removing before adding means calling Setup after OnEnable does not leave a second copy of
	/// each handler.
	/// </summary>
	public void Setup()	
	{
		if (uiItem)
		{
			uiItem.OnDown -= ButtonDown;
            uiItem.OnRelease -= ButtonRelease;
            uiItem.OnDown += ButtonDown;
            uiItem.OnRelease += ButtonRelease;
		}
	}

    private Vector3 offset = Vector3.zero;

    private void UpdateBtnPosition() {
        transform.position = CalculateNewPos();        
    }

    private Vector3 CalculateNewPos() {
        Vector2 tpos = uiItem.Touch.position;
		Camera inputCamera = tk2dUIManager.Instance.GetUICameraForControl(this.gameObject);
        // The depth given is the object's z distance from the camera, so the touch maps onto the
        // object's own plane.
        Vector3 newPos = inputCamera.ScreenToWorldPoint(new Vector3(tpos.x, tpos.y, transform.position.z - inputCamera.transform.position.z));
        newPos.z = transform.position.z;
        newPos += offset;
        if(shouldSnap) {
            // Rounds to the nearest grid multiple, then shifts by anchor times the cell size; with
            // gridWidth 2 and anchor.x 0.5, x 3.2 becomes 4 + 1 = 5.
            newPos.x = Mathf.Round(newPos.x / gridWidth) * gridWidth + (gridWidth * anchor.x);
            newPos.y = Mathf.Round(newPos.y / gridHeight) * gridHeight + (gridHeight * anchor.y);
        }
        return newPos;
    }
	
    public void ButtonDown() {
        if(!isBtnActive)
            tk2dUIManager.Instance.OnInputUpdate += UpdateBtnPosition;
        isBtnActive = true;
        // Zeroing the offset first makes CalculateNewPos return the pointer point alone, so the
        // difference taken next is the object's distance from that point.
        offset = Vector3.zero;
        Vector3 newPos = CalculateNewPos();
        offset = transform.position - newPos;
    }

    public void ButtonRelease() {
        if(isBtnActive)
            tk2dUIManager.Instance.OnInputUpdate -= UpdateBtnPosition;
        isBtnActive = false;
    }
}
