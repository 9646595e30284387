/*
 * Turns touches from TouchDispatcher into a pan gesture with a state machine and reports every
 * touch event to target. A touch starts in Possible; moving beyond GameDefs.CarouselMinPanDistance
 * gives Began, then Changed; release gives Ended, or Failed if the touch stayed within that
 * distance; a cancel gives Canceled. Before each report, translation from the first touch, the
 * movement since the last event (currentTranslation) and velocity are updated.
 */
using UnityEngine;

public class ModulesPanGestureRecognizer : MonoBehaviour, TouchDispatcherDelegate
{
    /// <summary>
    /// The numeric order matters to no code shown here; states are compared only by name.
    /// </summary>
    public enum GestureRecognizerState
    {
        GestureRecognizerStatePossible = 0,
        GestureRecognizerStateBegan,
        GestureRecognizerStateChanged,
        GestureRecognizerStateEnded,
        GestureRecognizerStateFailed,
        GestureRecognizerStateCanceled
    }
    
    // public variables
    public BoxCollider2D pCollider;
    
    public Vector3 translation;
    public Vector3 currentTranslation;
    public Vector3 velocity;
    public GestureRecognizerState state;
    public int touchPriority;
    public bool swallowsTouches;
    public ModulesPanGestureRecognizerDelegate target;

    private Vector3 initialTouchLocation;
    private Vector3 lastTouchLocation;
    private float lastChangeTime;

    private Vector3 currentTouch;
    private Camera mainCamera;
    private TouchDelegate touchDelegate;

    void Awake()
    {
        // The delegate is built from pCollider, touchPriority and swallowsTouches as they are when
        // Awake runs.
        touchDelegate = new TouchDelegate(this, pCollider, touchPriority, swallowsTouches);
        TouchDispatcher.Instance.registerTarget(touchDelegate);
        // Canceled is the idle state until the first touch.
        state = GestureRecognizerState.GestureRecognizerStateCanceled;
        mainCamera = Camera.main;
    }

    void OnDestroy()
    {
        TouchDispatcher.Instance.unregisterTarget(touchDelegate);
    }

    private void setupPanInfoWithInitialLocation(Vector3 touchLocation, float timestamp)
    {
        initialTouchLocation = touchLocation;
        // lastTouchLocation starts at the first touch, so the first report has zero
        // currentTranslation.
        lastTouchLocation = initialTouchLocation;
        currentTranslation = Vector3.zero;
        lastChangeTime = timestamp;
    }

    private void didPanToLocation(Vector3 touchLocation, float timestamp)
    {
        translation = Km.vec3Sub(touchLocation, initialTouchLocation);
        currentTranslation = Km.vec3Sub(touchLocation, lastTouchLocation);
        float diff = timestamp - lastChangeTime;
        // Events with the same Time.time, such as touchBegan's own report, leave velocity
        // unchanged and avoid division by zero.
        if (diff != 0.0f)
        {
            if (Km.vec3LengthSQ(currentTranslation) <= 0.0f)
            {
                velocity = Vector3.zero;
            }
            else
            {
                // Velocity is the last movement divided by the time between events, in screen
                // units per second.
                velocity = new Vector3(currentTranslation.x / diff, currentTranslation.y / diff, 0);
            }
        }
        if (target != null)
        {
            target.didPan(this);
        }
        // The target sees currentTranslation before the last location is advanced.
        lastTouchLocation = touchLocation;
        lastChangeTime = timestamp;
    }

    public void touchBegan( Vector3 currentTouch)
    {
        setupPanInfoWithInitialLocation(currentTouch, Time.time);
        state = GestureRecognizerState.GestureRecognizerStatePossible;
        didPanToLocation(currentTouch, Time.time);
    }

    public void touchEnded( Vector3 currentTouch)
    {
        // Only Possible, Began and Changed change state here; from Ended, Failed or Canceled, the
        // touch is reported with its state unchanged.
        switch (state)
        {
            case GestureRecognizerState.GestureRecognizerStatePossible:
                float d = Km.vec3Length(Km.vec3Sub(currentTouch, initialTouchLocation));
                if (d > GameDefs.CarouselMinPanDistance)
                {
                    state = GestureRecognizerState.GestureRecognizerStateEnded;
                }
                else
                {
                    state = GestureRecognizerState.GestureRecognizerStateFailed;
                }
                break;
            case GestureRecognizerState.GestureRecognizerStateBegan:
            case GestureRecognizerState.GestureRecognizerStateChanged:
                state = GestureRecognizerState.GestureRecognizerStateEnded;
                break;
        }

        didPanToLocation(currentTouch, Time.time);
        this.currentTouch = Vector3.zero;
    }

    public void touchMoved( Vector3 currentTouch)
    {
        // Movement after Ended, Failed or Canceled is not reported at all.
        if (state == GestureRecognizerState.GestureRecognizerStatePossible ||
            state == GestureRecognizerState.GestureRecognizerStateBegan ||
            state == GestureRecognizerState.GestureRecognizerStateChanged)
        {
            switch (state)
            {
                case GestureRecognizerState.GestureRecognizerStatePossible:
                    float distance = Km.vec3Length(Km.vec3Sub(currentTouch, initialTouchLocation));
                    if (distance > GameDefs.CarouselMinPanDistance)
                    {
                        state = GestureRecognizerState.GestureRecognizerStateBegan;
                    }
                    else
                    {
                        state = GestureRecognizerState.GestureRecognizerStatePossible;
                    }
                    break;
                case GestureRecognizerState.GestureRecognizerStateBegan:
                case GestureRecognizerState.GestureRecognizerStateChanged:
                    state = GestureRecognizerState.GestureRecognizerStateChanged;   
                    break;
            }
            didPanToLocation(currentTouch, Time.time);
        }
    }

    public void touchCanceled( Vector3 currentTouch)
    {
        // A cancel is always reported, whatever the earlier state.
        state = GestureRecognizerState.GestureRecognizerStateCanceled;
        didPanToLocation(currentTouch, Time.time);
        this.currentTouch = Vector3.zero;
    }
}
