using UnityEngine;


public interface ModulesTapGestureRecognizerDelegate
{
	void didTap( ModulesTapGestureRecognizer recognizer );
}
