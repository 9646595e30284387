/*
 * Completion callback for actions, plus init, running and finished state names.
 */
using UnityEngine;

public interface CCActionsDelegate
{
    void actionFinished(CCAction action);
}

public enum ActionState
{
    ActionStateInit,
    ActionStateRunning,
    ActionStateFinished
}
