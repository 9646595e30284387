/*
 * A horizontally scrolling menu of GameObjects from a data source, driven by pan gestures and
 * animated once per frame from Update. Its shared state is scrollOffset, measured in items. A pan
 * changes it directly. After release, a deceleration or an eased scroll animation moves it to a
 * whole-item value. Every write through ScrollOffset lays out all items again through the
 * layouter. setUp must run first: it builds the lists, finds the recognizers and installs the
 * default layouter, replacing any set before. reloadData rebuilds the items and points their tap
 * recognizers at this menu. carouselDelegate supplies the item width and hears about taps and
 * finished scrolls.
 */
using UnityEngine;
using System.Collections.Generic;


public class ModulesCarouselMenu : MonoBehaviour,
    ModulesPanGestureRecognizerDelegate,
    ModulesTapGestureRecognizerDelegate 
{
    private const float MIN_TOGGLE_DURATION = 0.2f;
    private const float MAX_TOGGLE_DURATION = 0.4f;
    /// <summary>
    /// Durations are in seconds; SCROLL_DURATION is used by the animated form of
    /// scrollToItemAtIndex.
    /// </summary>
    private const float SCROLL_DURATION = 0.4f;
    private const float INSERT_DURATION = 0.4f;
    /// <summary>
    /// The thresholds are in items (DECELERATE_THRESHOLD for the projected glide,
    /// SCROLL_DISTANCE_THRESHOLD for distance off the nearest item) and in items per second
    /// (SCROLL_SPEED_THRESHOLD), the unit of startVelocity.
    /// </summary>
    private const float DECELERATE_THRESHOLD = 0.1f;
    private const float SCROLL_SPEED_THRESHOLD = 0.2f;
    private const float SCROLL_DISTANCE_THRESHOLD = 0.1f;
    /// <summary>
    /// With decelerationRate 0.95 this gives an acceleration magnitude of 30 * 0.05 = 1.5 times the
    /// release velocity.
    /// </summary>
    private const float DECELERATION_MULTIPLIER = 30.0f;

   
    private bool dragging = false;
    /// <summary>
    /// scrollOffset is animated by either scrolling or decelerating; step checks scrolling first,
    /// and scrollByOffset and didPan clear one when setting the other.
    /// </summary>
    private bool scrolling = false;
    private bool decelerating = false;

    private BoxCollider2D boxCollider2D;
    public ModulesCarouselMenuLayouter layouter;
    public ModulesCarouselMenuDelegate carouselDelegate;
    
    private float decelerationRate = 0.95f;
    private int currentItemIndex;
    private int numberOfItems;
    
    private List<GameObject> items;
    private float itemWidth;
    // animation info
    private float startOffset;
    private float endOffset;
    private float startTime;
    /// <summary>
    /// Set on every pan change; positive when the finger moves left, since it is the negated
    /// horizontal velocity divided by itemWidth.
    /// </summary>
    private float startVelocity;
    private float scrollOffset;
    private float scrollDuration;

    private ModulesCarouselMenuDataSource dataSource;
    private ModulesPanGestureRecognizer panGestureRecognizer;
    private List<ModulesTapGestureRecognizer> itemsTapGestureRecognizers;
    
    public ModulesCarouselMenuDataSource DataSource
    {
        get
        {
            return dataSource;
        }
        set
        {
            if (dataSource != value)
            {
                dataSource = value;
                reloadData();
            }
        }
    }

    public float ScrollOffset
    {
        get
        {
            return scrollOffset;
        }
        set
        {
            if (scrollOffset != value)
            {
                // The stored value always passes through UtilsGameMath.cns_CF with the item count,
                // and the items are laid out again at once.
                scrollOffset = UtilsGameMath.cns_CF(value, numberOfItems);
                updateItems();
            }
        }
    }

    public int CurrentItemIndex
    {
        get
        {
            // Rounds the offset to the nearest whole item before applying cns_CF, so an offset of
            // 2.6 gives index 3 and 2.4 gives 2.
            return (int)UtilsGameMath.cns_CF(Mathf.Round(scrollOffset), numberOfItems);
        }
    }


    void Update()
    {
        step(Time.deltaTime);
    }

    public void setUp()
    {
        boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
        
        decelerationRate = 0.95f;
        // scrollOffset already starts at 0, so the setter returns before updateItems; this matters
        // because items is still null at this point.
        ScrollOffset = 0.0f;
        items = new List<GameObject>();

        layouter = new ModulesCarouselMenuDefaultLayouter();

        panGestureRecognizer = gameObject.GetComponent<ModulesPanGestureRecognizer>();
        panGestureRecognizer.target = this;
        panGestureRecognizer.touchPriority = -200;

        itemsTapGestureRecognizers = new List<ModulesTapGestureRecognizer>();

        if (dataSource != null)
        {
            reloadData();
        }
    }

    // relad data methods
    private void reloadData()
    {
        // Needs setUp to have run and both carouselDelegate and dataSource to be set; the
        // DataSource setter calls this on every change.
        itemWidth = carouselDelegate.carouselMenenuItemWidth(this);
        // The offset is reset while numberOfItems still holds the old count, and the item list is
        // still the old one.
        ScrollOffset = 0.0f;
        items.Clear();
        itemsTapGestureRecognizers.Clear();

        numberOfItems = dataSource.numberOfItemsInCarouselMenu(this);
        for (int i = 0; i < numberOfItems; ++i)
        {
            GameObject item = dataSource.carouselMenuNodeForItemAtIndex(this, i);
            items.Add(item);

            // Each item returned by the data source must carry a ModulesTapGestureRecognizer; taps
            // on it arrive at didTap.
            ModulesTapGestureRecognizer tapGestureRecognizerForItem = item.GetComponent<ModulesTapGestureRecognizer>();
            tapGestureRecognizerForItem.target = this;
            itemsTapGestureRecognizers.Add(tapGestureRecognizerForItem);
        }

        updateItems();
    }


    // update items methods
    private void updateItems()
    {
        if (items.Count == 0)
        {
            return;
        }

        // Each item at list position i gets its offset from the current scroll through
        // cns_ShortestSignedDistanceCF. The layouter places it and reports whether it may be
        // tapped.
        float offset = UtilsGameMath.cns_CF(scrollOffset, numberOfItems);
        int currentItemIdx = 0;
        float i = 0;
        foreach (GameObject item in items)
        {
            float itemOffset = UtilsGameMath.cns_ShortestSignedDistanceCF(offset, i, numberOfItems);
            bool tappable = layouter.carouselMenuLayoutItem(this, item, itemOffset, itemWidth);

            // enable or diseble tap recognizer for item
            itemsTapGestureRecognizers[currentItemIdx].enabled = tappable;
            ++currentItemIdx;

            ++i;
        }
    }

    // helpers
    private float decelerationDistance()
    {
        // Constant deceleration gives distance v²/(2a). For v = 3 items/s, a = -3 * 30 * 0.05 =
        // -4.5, so the glide is 9 / 9 = 1 item, always v/3 in the velocity's direction.
        float acceleration = -startVelocity * DECELERATION_MULTIPLIER * (1.0f - decelerationRate);
        return -Mathf.Pow(startVelocity, 2) / (2.0f * acceleration);
    }

    private bool shouldDecelerate()
    {
        // Deceleration needs both a fast release and a projected glide longer than 0.1 item.
        return Mathf.Abs(startVelocity) > SCROLL_SPEED_THRESHOLD &&
            Mathf.Abs(decelerationDistance()) > DECELERATE_THRESHOLD;
    }

    private bool shouldScroll()
    {
        // True when the release was fast but the offset still sits more than 0.1 item from the
        // nearest whole item.
        return  Mathf.Abs(startVelocity) > SCROLL_SPEED_THRESHOLD && 
                Mathf.Abs(scrollOffset - CurrentItemIndex) > SCROLL_DISTANCE_THRESHOLD;
    }

    private void startDecelerating()
    {
        float decDistance = decelerationDistance();
        startOffset = scrollOffset;
        endOffset = startOffset + decDistance;

        // The end is pushed outward to a whole item. From 2.3 at v = 3, the raw end 3.3 becomes 4,
        // giving a distance of 1.7.
        if (decDistance > 0.0f)
        {
            endOffset = Mathf.Ceil(endOffset);
        }
        else
        {
            endOffset = Mathf.Floor(endOffset);
        }

        decDistance = endOffset - startOffset;
        startTime = Time.time;
        // Duration = distance / (v/2), so a constant deceleration from v reaches rest exactly at
        // endOffset. In the example, 1.7 / 1.5 ≈ 1.13 s.
        scrollDuration = Mathf.Abs(decDistance) / Mathf.Abs(0.5f * startVelocity);
        // With zero distance, decelerating stays false, so didPan falls through to its snapping
        // branch.
        if (decDistance != 0.0f)
        {
            decelerating = true;
        }
    }

    private void scrollToNearestItem()
    {
        // When already within 0.01 of the item, a 0.01 s scroll finishes the snap almost at once.
        if (Mathf.Abs(scrollOffset - CurrentItemIndex) < 0.01f)
        {
            scrollToItemAtIndex(CurrentItemIndex, 0.01f);
        }
        else
        {
            scrollToItemAtIndex(CurrentItemIndex, true);
        }
    }

    private float easeInOut(float time)
    {
        // Cubic ease-in-out from 0 to 1: time 0.25 gives 0.0625, 0.5 gives 0.5, 0.75 gives 0.9375.
        return (time < 0.5f)
            ? 0.5f * Mathf.Pow(time * 2.0f, 3.0f)
            : 0.5f * Mathf.Pow(time * 2.0f - 2.0f, 3.0f) + 1.0f;
    }

    private void step(float dt)
    {
        float t = Time.time;
        if (scrolling)
        {
            // Progress is clamped to 1, so the exact comparison below is reached on the first
            // frame at or after the end.
            float timeDiff = Mathf.Min(1.0f, (t - startTime) / scrollDuration);
            float easeVal = easeInOut(timeDiff);

            ScrollOffset = startOffset + (endOffset - startOffset) * easeVal;

            if (timeDiff == 1.0)
            {
                if (carouselDelegate != null)
                {
                    carouselDelegate.carouselMenuDidScrollToItemAtIndex(this, CurrentItemIndex);
                }
                scrolling = false;
            }
        }
        else if (decelerating)
        {
            // Elapsed time is clamped to scrollDuration, which makes the equality test below end
            // the glide.
            float timeDiff = Mathf.Min(scrollDuration, t-startTime);
            float acceleration = -startVelocity / scrollDuration;
            // Acceleration -v/T brings speed to zero at T; the distance covered then is v*T/2. For
            // v = 3 and T ≈ 1.13, that is 1.7 items, matching startDecelerating.
            float distance = startVelocity * timeDiff + 0.5f * acceleration * Mathf.Pow(timeDiff, 2);
            ScrollOffset = startOffset + distance;
            if (timeDiff == scrollDuration)
            {
                if (carouselDelegate != null)
                {
                    carouselDelegate.carouselMenuDidScrollToItemAtIndex(this, CurrentItemIndex);
                }
                decelerating = false;
            }
        }
    }

    public void scrollToItemAtIndex(int index, float duration)
    {
        scrollToOffset(index, duration);
    }

    public void scrollToItemAtIndex(int index, bool animated)
    {
        scrollToItemAtIndex(index, animated ? SCROLL_DURATION : 0.0f);
    }

    public void scrollToOffset(float offset, float duration)
    {
        // The target is converted into a relative distance with cns_ShortestSignedDistanceCF over
        // the item count, then animated by scrollByOffset.
        float shortestDifference = UtilsGameMath.cns_ShortestSignedDistanceCF(scrollOffset, offset, numberOfItems);
        scrollByOffset(shortestDifference, duration);
    }

    public void scrollByOffset(float offset, float duration)
    {
        // Starting a scroll cancels any deceleration; endOffset is relative to the offset at this
        // moment.
        decelerating = false;
        scrolling = true;

        startTime = Time.time;
        startOffset = scrollOffset;
        scrollDuration = duration;
        endOffset = startOffset + offset;
    }

    public Vector3 getContentSize()
    {
        return boxCollider2D.bounds.size;
    }

    // TapGestureRecognizerDelegate section
    public void didTap(ModulesTapGestureRecognizer recognizer)
    {
        if (carouselDelegate != null)
        {
            // The index is the tapped object's position in items; List.IndexOf gives -1 if it is
            // not there.
            carouselDelegate.carouselMenuDidSelectItemAtIndex(this, items.IndexOf(recognizer.gameObject));
        }
    }

    // PanGestureRecognizerDelegate section
    public void didPan(ModulesPanGestureRecognizer recognizer)
    {
        // Gesture states map to menu behaviour. Began stops any animation. Changed drags the
        // offset. Ended glides or snaps. Possible halts a glide when a new touch lands. Failed or
        // Canceled snaps only if a drag was under way.
        switch (recognizer.state)
        {
            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStateBegan:
                dragging = true;
                scrolling = false;
                decelerating = false;
                break;

            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStateEnded:
                dragging = false;

                if (shouldDecelerate())
                {
                    startDecelerating();
                }
            
                // When no glide started: nearly aligned means snap, a fast off-grid release means
                // move one item in the velocity's direction, and otherwise return to the nearest
                // item.
                if (!decelerating)
                {
                    if (Mathf.Abs(scrollOffset - CurrentItemIndex) < 0.01f)
                    {
                        scrollToItemAtIndex(CurrentItemIndex, 0.01f);
                    }
                    else if (shouldScroll())
                    {
                        // startVelocity is above 0.2 in magnitude here, so sign is 1 or -1; for
                        // example -0.5 moves to the previous item.
                        int sign = (int) (startVelocity / Mathf.Abs(startVelocity));
                        scrollToItemAtIndex(CurrentItemIndex + sign, true);
                    }
                    else
                    {
                        scrollToItemAtIndex(CurrentItemIndex, true);
                    }
                }
                break;

            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStateChanged:
                // Converts screen units to items. With itemWidth 100, a finger velocity of -300
                // gives startVelocity 3, and a 50-unit move right lowers the offset by 0.5.
                startVelocity = -recognizer.velocity.x / itemWidth;
                ScrollOffset -= recognizer.currentTranslation.x/itemWidth;
                break;

            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStatePossible:
                    // The recognizer reports Possible at each touchBegan, so touching the menu
                    // stops a glide and counts as dragging.
                    if (decelerating)
                    {
                        decelerating = false;
                        dragging = true;
                    }
                    break;

            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStateFailed:
            case ModulesPanGestureRecognizer.GestureRecognizerState.GestureRecognizerStateCanceled:
                if (dragging)
                {
                    scrollToNearestItem();
                    dragging = false;
                }
                break;
        }
    }
}
