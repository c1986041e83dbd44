/*
 * Base for tutorial steps, handling input, ending the step and reporting progress. Load creates a
 * ScreenInputDispatcher if none is set, disables it and hooks mouse-up and touch-end. Once a
 * subclass enables the dispatcher, the next release that passes the pause check and does not hit a
 * restricted-tag collider disables the dispatcher and calls Stop. AdvanceProgress reports stepTag
 * to the callback, marks the step stopped and destroys the component, and OnDestroy also destroys
 * the dispatcher.
 */
using UnityEngine;



public class TutorialStepBase : MonoBehaviour, ITutorialStep
{
    public ITutorialStepCallback callback;
    public ScreenInputDispatcher inputDispatcher;
    public TutorialObjectsHandler tutorialObjectsHandler;
    public TutorialSpotlightController spotlightController;        
    
    public string stepTag = string.Empty;
    public string layerToCheck = "UIElements";
    public string[] restrictedUITag;
    public Camera activeCamera;
    public bool acceptTouchOnPause = false;
    
    protected bool isStopped;
    protected bool canPlay = true;
    protected bool canStop = true;
    
#region Unity Overrides
    /// <summary>
    /// The dispatcher goes with the step, whether it was assigned or added in Load.
    /// </summary>
    private void OnDestroy() {
        if(inputDispatcher != null)
        {
            Destroy(inputDispatcher);
        }
    }
#endregion

#region Public Methods
    public virtual void Load()
    {      
        if(inputDispatcher == null)
        {
            inputDispatcher = gameObject.AddComponent<ScreenInputDispatcher>();                                                                        
        }
                                                
        inputDispatcher.enabled = false;
        // Handlers are added on each Load call, so calling Load twice makes each release reach
        // Stop twice.
        inputDispatcher.EventMouseUp += HandleMouseUpEvent;	
        inputDispatcher.OnTouchEnded += HandleTouchUpEvent;	
    }
    
    public virtual void Play()
    {
        canPlay = false;                                                        
    }
    
    public virtual void Stop()
    {
        canStop = false;                                                
    }
#endregion
     
#region Helper Methods
    protected void AdvanceProgress()
    {
        if(callback != null)
        {
            callback.AdvanceProgress(this, stepTag);
        }
        
        isStopped = true;
        // Removes only this component, not its GameObject; Unity destroys it at the end of the
        // frame.
        Destroy(this);
    }
#endregion

#region Handlers
    protected virtual void HandleMouseUpEvent(Vector3 mouseLocation)
    {
        // While Time.timeScale is 0, input is ignored unless acceptTouchOnPause is set.
        if(Time.timeScale == 0 && !acceptTouchOnPause)
            return;
        
        if(WillHitRestrictedUI(mouseLocation))
            return;
            
        // The dispatcher is disabled before Stop, so one release stops the step only once.
        inputDispatcher.enabled = false;
        Stop();
    }
    
    protected virtual void HandleTouchUpEvent(Touch touch)
    {
        if(Time.timeScale == 0 && !acceptTouchOnPause)
            return;
            
        if(WillHitRestrictedUI(touch.position))
            return;
            
        inputDispatcher.enabled = false;
        Stop();
    }

    bool WillHitRestrictedUI(Vector3 location)
    {
        // Casts from the release point in world space along the camera's forward direction, up to
        // 10000 units, against the UIElements layer only.
        Vector3 loc = activeCamera.ScreenToWorldPoint(location);
        Ray ray = new Ray(loc, activeCamera.transform.TransformDirection (Vector3.forward));
        RaycastHit hit;                    
        int layerMask = 1 << LayerMask.NameToLayer("UIElements");
        
        Physics.Raycast(ray, out hit, 10000, layerMask);
        
        // With no hit, the collider is null and input is allowed; a hit blocks input only when the
        // object's own tag is in restrictedUITag.
        if(hit.collider != null)
        {
            foreach(string restrictedTag in restrictedUITag)
            {
                if(hit.collider.gameObject.CompareTag(restrictedTag))
                {
                    return true;
                }       
            }     
            return false;                        
        }
        else
        {
            return false;
        }
    }
#endregion
}
