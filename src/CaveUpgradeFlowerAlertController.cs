/*
 * Places a callout box next to a world target and animates it in and out with iTween value tweens.
 * iTween calls back into this object by method name, so the callback strings must match the method
 * names exactly. AttachAlertBox picks the quadrant the box fits in and the arrow data for it. Hide
 * collapses and lowers the background at once. ShowAlert unclips and raises it, then reveals the
 * header and body, then sweeps the arrow in, then shows the button and raises
 * OnAlertMoveUpComplete. HideAlert runs the chain in reverse and ends with
 * OnAlertMoveDownComplete. AttachAlertBox must run before any arrow tween, because they read
 * arrowData. Hide must run before ShowAlert, because it sets height.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// Arrow placement for one quadrant: local position, the rotation sweep from startAngle to
/// endAngle, and sprite flips.
/// </summary>
[Serializable]
public class ArrowData
{
    public HorizontalDirection horizontalDirection;
    public VerticalDirection verticalDirection;

    public Vector3 position;
    public float startAngle;
    public float endAngle;
    public bool flipX;
    public bool flipY;
}

public class CaveUpgradeFlowerAlertController : MonoBehaviour
{
    public tk2dClippedSprite Background;
    public tk2dClippedSprite Arrow;
    public GameObject Header;
    public GameObject Body;
    public GameObject Button;

    /// <summary>
    /// Searched by FindArrowData on the horizontal and vertical pair that AttachAlertBox picks.
    /// </summary>
    public ArrowData[] ArrowDatas;
    public ArrowData LeftSideArrowData;
    public ArrowData RightSideArowData;


    public Action<GameObject> OnAlertMoveUpComplete;
    public Action<GameObject> OnAlertMoveDownComplete;
    public Action<GameObject> OnAlertButtonPressed;

    /// <summary>
    /// Set only in Hide from the background's untrimmed bounds. While it is still 0, ShowAlert and
    /// the hide chain do not move the box.
    /// </summary>
    private float height = 0f;
    private Direction arrowDirection;

    private HorizontalDirection horizontalPosition;
    private VerticalDirection verticalPosition;
    private ArrowData arrowData;

    /// <summary>
    /// Tween lengths in seconds for the background and for the arrow. ignoreTimeScale lets every
    /// tween advance even when the time scale is zero.
    /// </summary>
    private float duration = 0.15f;
    private float arrowDuration = 0.10f;
    private bool ignoreTimeScale = true;

    private Direction arrowPositionDirection = Direction.West;

    private void Awake() {
        
    }

    private void Start() {
    }

    /// <summary>
    /// The click goes to the Button child's tk2dUIItem and is forwarded as OnAlertButtonPressed.
    /// </summary>
    private void OnEnable() {
        Button.GetComponent<tk2dUIItem>().OnClick += OnClick;
    }

    private void OnDisable() {
        Button.GetComponent<tk2dUIItem>().OnClick -= OnClick;
    }

    /// <summary>
    /// Returns the first entry matching both directions, or null. AttachAlertBox uses the result
    /// directly, so ArrowDatas needs an entry for each combination it can pick.
    /// </summary>
    private ArrowData FindArrowData( HorizontalDirection horDir, VerticalDirection verDir ) 
    {
        IEnumerable<ArrowData> filteredData = ArrowDatas.Where(arrowData =>
        {
            return arrowData.horizontalDirection == horDir && arrowData.verticalDirection == verDir;
        });

        if (filteredData.Count() > 0) {
            return filteredData.First();
        }
        return null;
    }

    /// <summary>
    /// Tweens the background ClipRect from its current value to targetRegion.
    /// UpdateBackgroundClipRegion receives the interpolated Rect each frame, and onCompleteMethod
    /// is called by name at the end.
    /// </summary>
    private Hashtable CreateClipRegionOptions( Rect targetRegion, string onCompleteMethod, float duration ) {
        return new Hashtable() {
            { "from", Background.ClipRect },
            { "to", targetRegion },
            { "time", duration },
            { "onupdate", "UpdateBackgroundClipRegion" },
            { "looptype", iTween.LoopType.none },
            { "easetype", iTween.EaseType.easeOutSine },
            { "oncomplete", onCompleteMethod },
            { "ignoretimescale", ignoreTimeScale }
                
        };
    }

    /// <summary>
    /// Tweens this object's local position from where it is now, passing each frame's value to
    /// UpdateBackgroundPosition.
    /// </summary>
    private Hashtable CreateMoveOptions( Vector3 targetPosition, string onCompleteMethod, float duration ) {
        return new Hashtable() {
            { "from", this.gameObject.transform.localPosition },
            { "to", targetPosition },
            { "time", duration },
            { "onupdate", "UpdateBackgroundPosition" },
            { "looptype", iTween.LoopType.none },
            { "easetype", iTween.EaseType.easeOutSine },
            { "oncomplete", onCompleteMethod },
            { "ignoretimescale", ignoreTimeScale }
        };
    }

    /// <summary>
    /// Puts the box on whichever side leaves room. For example, with a target x of 500, background
    /// extents.x of 200 and worldRect.xMax of 900, 500+270+200=970 exceeds 900, so the box goes
    /// West. The fit test uses the target's world position, but the offsets are applied after
    /// conversion to UI coordinates.
    /// </summary>
    public void AttachAlertBox( GameObject target, Rect worldRect ) {

        Vector3 targetWorldPosition = target.transform.position;

        if (targetWorldPosition.x + 270 + Background.GetBounds().extents.x > worldRect.xMax) {
            horizontalPosition = HorizontalDirection.West;
        } else {
            horizontalPosition = HorizontalDirection.East;
        }

        if (targetWorldPosition.y + 270 + Background.GetBounds().extents.y > worldRect.yMax) {
            verticalPosition = VerticalDirection.South;
        } else {
            verticalPosition = VerticalDirection.North;
        }

        // z is fixed at -15 so the box has a set depth in UI space.
        Vector3 uiPosition = TutorialPointConverter.ConvertToUIPosition(target.transform.position);
        uiPosition.z = -15;

        switch (horizontalPosition) {
            case HorizontalDirection.East:
                uiPosition.x += 270;
                break;

            case HorizontalDirection.West:
                uiPosition.x -= 270;
                break;
        }

        switch(verticalPosition) {
            case VerticalDirection.North:
                uiPosition.y += 270;
                break;

            // South moves the box down only 80, while North moves it up 270.
            case VerticalDirection.South:
                uiPosition.y -= 80;
                break;
        }

        this.transform.position = uiPosition;

        // The arrow is set to its final endAngle here, so it already points correctly before any
        // sweep.
        arrowData = FindArrowData(horizontalPosition, verticalPosition);
        Arrow.transform.localPosition = arrowData.position;
        Arrow.transform.rotation = Quaternion.Euler(0f, 0f, arrowData.endAngle);
        Arrow.FlipX = arrowData.flipX;
        Arrow.FlipY = arrowData.flipY;
    }

    /// <summary>
    /// Puts the box into its collapsed start state without tweening. For example, bounds from y=100
    /// to y=300 give a height of 200; the clip is set fully closed, and the box drops by 200.
    /// </summary>
    public void Hide() {

        // Calculate the height of the background
        Bounds b = Background.GetUntrimmedBounds();
        height = b.max.y - b.min.y;

        // Hide background with clipping
        Rect region = Background.ClipRect;
        region.y = 1f;
        Background.ClipRect = region;

        // Move the background down
        Vector3 position = this.gameObject.transform.localPosition;
        // ClipRect.y was just set to 1, so this lowers the box by exactly height.
        position.y = position.y - ( height * Background.ClipRect.y );
        this.gameObject.transform.localPosition = position;

        if (Arrow != null) { Arrow.GetComponent<MeshRenderer>().enabled = false; }
        if (Header != null) { Header.SetActive(false); }
        if (Body != null) { Body.SetActive(false); }
        // The header, body, button and arrow stay hidden until the show chain re-enables them step
        // by step.
        if (Button != null) { Button.SetActive(false); }
    }

    public void ShowAlert() {

        // Stops any running tweens on this object, such as a hide still in progress, so they do
        // not fight the new ones.
        iTween.Stop(this.gameObject);

        // Move the clipping region up
        Rect targetRegion = Background.ClipRect;
        targetRegion.y = 0f;

        // The clip and move tweens run in parallel for the same duration. Only the move tween's
        // completion continues the chain; the clip completion callback is empty.
        Hashtable tweenOptions1 = CreateClipRegionOptions(targetRegion, "OnClipRegionUpAnimationComplete", duration);
        iTween.ValueTo(this.gameObject, tweenOptions1);

        // Move the background up
        Vector3 position = this.gameObject.transform.localPosition;
        // Adds back the height that Hide subtracted, returning the box to its attached position.
        position.y = position.y + height;
        Hashtable tweenOptions2 = CreateMoveOptions(position, "OnMoveUpAnimationComplete", duration);
        iTween.ValueTo(this.gameObject, tweenOptions2);
    }

    /// <summary>
    /// Starts the reverse chain with the arrow; the background collapses only after the arrow is
    /// hidden.
    /// </summary>
    public void HideAlert() {
        HideArrow();
    }

    /// <summary>
    /// Slides the arrow's clip from -1 to 0 while rotating it from startAngle to endAngle, both
    /// over arrowDuration. Only the clip tween has an oncomplete, OnArrowShowComplete.
    /// </summary>
    public void ShowArrow() {

        Arrow.ClipRect = new Rect(0f, -1f, 1f, 1f);
        Arrow.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, arrowData.startAngle));

        Hashtable rotationTweenOptions = new Hashtable();
        rotationTweenOptions.Add("from", arrowData.startAngle);
        rotationTweenOptions.Add("to", arrowData.endAngle);
        rotationTweenOptions.Add("time", arrowDuration);
        rotationTweenOptions.Add("onupdate", "UpdateArrowRotation");
        rotationTweenOptions.Add("looptype", iTween.LoopType.none);
        rotationTweenOptions.Add("easetype", iTween.EaseType.linear);
        rotationTweenOptions.Add("ignoretimescale", ignoreTimeScale);

        Hashtable clipRegionTweenOptions = new Hashtable();
        clipRegionTweenOptions.Add("from", -1);
        clipRegionTweenOptions.Add("to", 0);
        clipRegionTweenOptions.Add("time", arrowDuration);
        clipRegionTweenOptions.Add("onupdate", "UpdateArrowClipRect");
        clipRegionTweenOptions.Add("looptype", iTween.LoopType.none);
        clipRegionTweenOptions.Add("easetype", iTween.EaseType.linear);
        clipRegionTweenOptions.Add("ignoretimescale", ignoreTimeScale);
        clipRegionTweenOptions.Add("oncomplete", "OnArrowShowComplete");

        iTween.ValueTo(this.gameObject, rotationTweenOptions);
        iTween.ValueTo(this.gameObject, clipRegionTweenOptions);
    }

    /// <summary>
    /// Mirror of ShowArrow: the clip goes from 0 to -1 and the rotation from endAngle back to
    /// startAngle, then OnArrowHideComplete runs.
    /// </summary>
    public void HideArrow() {

        Arrow.ClipRect = new Rect(0f, 0f, 1f, 1f);
        Arrow.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, arrowData.endAngle));

        Hashtable rotationTweenOptions = new Hashtable();
        rotationTweenOptions.Add("from", arrowData.endAngle);
        rotationTweenOptions.Add("to", arrowData.startAngle);
        rotationTweenOptions.Add("time", arrowDuration);
        rotationTweenOptions.Add("onupdate", "UpdateArrowRotation");
        rotationTweenOptions.Add("looptype", iTween.LoopType.none);
        rotationTweenOptions.Add("easetype", iTween.EaseType.linear);
        rotationTweenOptions.Add("ignoretimescale", ignoreTimeScale);

        Hashtable clipRegionTweenOptions = new Hashtable();
        clipRegionTweenOptions.Add("from", 0);
        clipRegionTweenOptions.Add("to", -1);
        clipRegionTweenOptions.Add("time", arrowDuration);
        clipRegionTweenOptions.Add("onupdate", "UpdateArrowClipRect");
        clipRegionTweenOptions.Add("looptype", iTween.LoopType.none);
        clipRegionTweenOptions.Add("easetype", iTween.EaseType.linear);
        clipRegionTweenOptions.Add("ignoretimescale", ignoreTimeScale);
        clipRegionTweenOptions.Add("oncomplete", "OnArrowHideComplete");

        iTween.ValueTo(this.gameObject, rotationTweenOptions);
        iTween.ValueTo(this.gameObject, clipRegionTweenOptions);
    }

    private void OnClick() {
        if (OnAlertButtonPressed != null) {
            OnAlertButtonPressed(this.gameObject);
        }
    }

    private void UpdateBackgroundClipRegion(Rect region) {
        Background.ClipRect = region;
    }

    private void UpdateBackgroundPosition(Vector3 position) {
        this.gameObject.transform.localPosition = position;
    }

    private void OnClipRegionUpAnimationComplete() {
    }

    /// <summary>
    /// If Arrow is null, ShowArrow never runs. In that case the button is never shown and
    /// OnAlertMoveUpComplete is never raised, because both happen only in OnArrowShowComplete.
    /// </summary>
    private void OnMoveUpAnimationComplete() {

        if (Header != null) { Header.SetActive(true); }
        if (Body != null) { Body.SetActive(true); }
        if (Arrow != null) {
            Arrow.GetComponent<MeshRenderer>().enabled = true;
            ShowArrow();
        }
    }

    private void OnClipRegionDownAnimationComplete() {
    }

    private void OnMoveDownAnimationComplete() {
        if (OnAlertMoveDownComplete != null) {
            OnAlertMoveDownComplete(this.gameObject);
        }
    }

    private void UpdateArrowPosition(Vector3 position) {
        Arrow.gameObject.transform.position = position;
    }

    private void UpdateArrowRotation(float rotation) {
        Arrow.gameObject.transform.rotation = Quaternion.Euler( 0, 0, rotation );
    }

    /// <summary>
    /// Only the clip's y changes; -1 hides the arrow fully and 0 shows it fully.
    /// </summary>
    private void UpdateArrowClipRect(float value) {
        Arrow.ClipRect = new Rect(0f, value, 1f, 1f);
    }

    /// <summary>
    /// The button appears only after the arrow finishes, so the alert cannot be pressed
    /// mid-animation.
    /// </summary>
    private void OnArrowShowComplete() {

        if (Button != null) { Button.SetActive(true); }

        if (OnAlertMoveUpComplete != null) {
            OnAlertMoveUpComplete(this.gameObject);
        }
    }

    /// <summary>
    /// Hides the contents, then collapses the background. The clip goes back to 1, the box moves
    /// down by height, and that move's completion raises OnAlertMoveDownComplete.
    /// </summary>
    private void OnArrowHideComplete() {

        if (Header != null) { Header.SetActive(false); }
        if (Body != null) { Body.SetActive(false); }
        if (Button != null) { Button.SetActive(false); }

        Arrow.GetComponent<MeshRenderer>().enabled = false;

        // Move the clipping region down
        Rect targetRegion = Background.ClipRect;
        targetRegion.y = 1f;

        Hashtable tweenOptions1 = CreateClipRegionOptions(targetRegion, "OnClipRegionDownAnimationComplete", duration);
        iTween.ValueTo(this.gameObject, tweenOptions1);

        // Move the background down
        Vector3 position = this.gameObject.transform.localPosition;
        position.y = position.y - height;
        Hashtable tweenOptions2 = CreateMoveOptions(position, "OnMoveDownAnimationComplete", duration);
        iTween.ValueTo(this.gameObject, tweenOptions2);
    }
}
