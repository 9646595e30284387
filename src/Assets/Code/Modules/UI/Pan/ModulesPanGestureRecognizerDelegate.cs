/*
 * Callback contract for pans; each didPan call receives the ModulesPanGestureRecognizer instance.
 */
using UnityEngine;


public interface ModulesPanGestureRecognizerDelegate
{
	void didPan( ModulesPanGestureRecognizer recognizer );
}
