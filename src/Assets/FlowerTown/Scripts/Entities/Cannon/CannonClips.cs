/*
 * Holds the bubble types a cannon draws from. CannonNormalClip keeps an explicit list used as a
 * stack: pushes append, and peek/pop read the last entry, so the most recently pushed type comes
 * next. CannonRandomClip wraps an unlimited random clip and adds only a finite count. It re-sends
 * the inner clip's push notifications to its own target with itself as the sender.
 */
using System.Collections.Generic;

public abstract class CannonClip
{
    public CannonClipDelegate target;

    public abstract void pushBubble(GameDefs.BubbleType bubble);
    public abstract GameDefs.BubbleType popBubble();
    public abstract GameDefs.BubbleType peekBubble();
    public abstract int numOfBubbles();
    public abstract bool empty();
    public abstract bool replaceInvalidBubbles();
}

public class CannonNormalClip : CannonClip
{
    /// <summary>
    /// Types are stored as ints; the last element is the top of the clip.
    /// </summary>
    private List<int> bubbles = new List<int>();

    public override void pushBubble(GameDefs.BubbleType bubble)
    {
        bubbles.Add((int)bubble);

        if (target != null)
        {
            target.clipDidPushBubble(this, bubble);
        }
    }

    public override GameDefs.BubbleType popBubble()
    {
        // Callers must check empty() first, because on an empty list the index Count - 1 is -1 and
        // the list access throws.
        var result = peekBubble();
        bubbles.RemoveAt(bubbles.Count - 1);
        return result;
    }

    public override GameDefs.BubbleType peekBubble()
    {
        return (GameDefs.BubbleType)bubbles[bubbles.Count - 1];
    }

    public override int numOfBubbles()
    {
        return bubbles.Count;
    }

    public override bool empty()
    {
        return bubbles.Count == 0;
    }

    public override bool replaceInvalidBubbles()
    {
        // A fixed list never replaces anything, so callers never retype the next bubble for this
        // clip.
        return false;
    }
}

public class CannonRandomClip : CannonClip, CannonClipDelegate
{
    private CannonUnlimitedRandomClip clip;
    /// <summary>
    /// The only limit on supply, since the inner clip is unlimited. For example, one created with 3
    /// reports empty after three pops, even though the inner clip could keep supplying.
    /// </summary>
    private int _numOfBubbles;

    public CannonRandomClip(int numOfBubbles)
    {
        clip = new CannonUnlimitedRandomClip();
        clip.target = this;
        _numOfBubbles = numOfBubbles;
    }

    public StageGrid StageGrid { get { return clip.stageGrid; } set { clip.stageGrid = value; } }

    public override void pushBubble(GameDefs.BubbleType bubble)
    {
        // Pushing a bubble back also extends the budget by one, so a pop followed by a push leaves
        // the count unchanged.
        _numOfBubbles++;
        clip.pushBubble(bubble);
    }

    public override GameDefs.BubbleType popBubble()
    {
        GameDefs.BubbleType bubble = clip.popBubble();
        _numOfBubbles--;
        return bubble;
    }

    public override GameDefs.BubbleType peekBubble()
    {
        return clip.peekBubble();
    }

    public override int numOfBubbles()
    {
        return _numOfBubbles;
    }

    public override bool empty()
    {
        // Uses <= so the count still reads empty if it is ever decremented below zero.
        return _numOfBubbles <= 0;
    }

    public override bool replaceInvalidBubbles()
    {
        // Once the budget is spent, no replacement is attempted and false is returned.
        if (!empty())
        {
            return clip.replaceInvalidBubbles();
        }
        return false;
    }

    public void clipDidPushBubble(CannonClip clip, GameDefs.BubbleType bubble)
    {
        // Forwards with `this` as the sender so the outer delegate sees the wrapper, not the inner
        // clip.
        target.clipDidPushBubble(this, bubble);
    }
}
