/*
 * Keeps a short-lived object subscribed to a ScreenInputDispatcher's touch and mouse events, then
 * removes itself. Assigning ScreenInputDispatcher moves the subscriptions from any previous
 * dispatcher to the new one. Start schedules Remove after touchDelay seconds, and Remove
 * unsubscribes everything and destroys the GameObject. Every input handler forwards its screen
 * position to ProcessScreenInput.
 */
using UnityEngine;

public class WaveIndicatorTouchDelay : MonoBehaviour
{
    /// <summary>
    /// Seconds between Start and the scheduled Remove call.
    /// </summary>
    public float touchDelay = 0.5f;

    ScreenInputDispatcher screenInputDispatcher;

    public ScreenInputDispatcher ScreenInputDispatcher
    {
        get { return this.screenInputDispatcher; }
    
        set
        {
            // Assigning the same dispatcher again is ignored, so its handlers are never added
            // twice.
            if (this.screenInputDispatcher == value)
                return;
    
            // Detaches from the previous dispatcher first, so that one stops calling into this
            // object.
            if (this.screenInputDispatcher != null)
            {
                this.screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
                this.screenInputDispatcher.OnTouchMoved -= OnTouchBegan;
                this.screenInputDispatcher.OnTouchEnded -= OnTouchEnded;

                this.screenInputDispatcher.EventMouseDown -= this.EventMouseDown;
                this.screenInputDispatcher.EventMouseUp -= this.EventMouseUp;
                this.screenInputDispatcher.EventMouseMoved -= this.EventMouseMoved;
            }

            this.screenInputDispatcher = value;

            this.screenInputDispatcher.OnTouchBegan += OnTouchBegan;
            this.screenInputDispatcher.OnTouchMoved += OnTouchBegan;
            this.screenInputDispatcher.OnTouchEnded += OnTouchEnded;

            this.screenInputDispatcher.EventMouseDown += this.EventMouseDown;
            this.screenInputDispatcher.EventMouseUp += this.EventMouseUp;
            this.screenInputDispatcher.EventMouseMoved += this.EventMouseMoved;
        }
    }

    void Awake()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        // Invoke looks up the method by name, so this string must stay equal to the name of
        // Remove.
        this.Invoke("Remove", this.touchDelay);
    }

    void Remove()
    {
        // If no dispatcher has been set by then, this returns before Destroy and the object stays
        // alive.
        if (this.screenInputDispatcher == null)
            return;

        this.screenInputDispatcher.OnTouchBegan -= OnTouchBegan;
        this.screenInputDispatcher.OnTouchMoved -= OnTouchBegan;
        this.screenInputDispatcher.OnTouchEnded -= OnTouchEnded;
        this.screenInputDispatcher.EventMouseDown -= this.EventMouseDown;
        this.screenInputDispatcher.EventMouseUp -= this.EventMouseUp;
        this.screenInputDispatcher.EventMouseMoved -= this.EventMouseMoved;
        // Clearing the field before Destroy prevents a repeat call from unsubscribing again.
        this.screenInputDispatcher = null;

        Destroy(this.gameObject);
    }

    void OnTouchBegan(Touch touch)
    {
        // Touch.position is a Vector2 and converts implicitly to a Vector3 with z set to 0.
        this.ProcessScreenInput(touch.position);
    }

    void OnTouchMoved(Touch touch)
    {
        this.ProcessScreenInput(touch.position);
    }

    void OnTouchEnded(Touch touch)
    {
        this.ProcessScreenInput(touch.position);
    }

    void EventMouseDown(Vector3 location)
    {
        this.ProcessScreenInput(location);
    }

    void EventMouseMoved(Vector3 location)
    {
        this.ProcessScreenInput(location);
    }

    void EventMouseUp(Vector3 location)
    {
        this.ProcessScreenInput(location);
    }

    void ProcessScreenInput(Vector3 location)
    {
    }
}
