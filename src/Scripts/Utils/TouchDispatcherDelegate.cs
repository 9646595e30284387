/*
 * Touch callbacks for the began, ended, moved and canceled phases, each given the current touch as
 * a Vector3.
 */
using UnityEngine;

public interface TouchDispatcherDelegate
{
    void touchBegan( Vector3 currentTouch );
    void touchEnded( Vector3 currentTouch );
    void touchMoved( Vector3 currentTouch );
    void touchCanceled( Vector3 currentTouch );
}
