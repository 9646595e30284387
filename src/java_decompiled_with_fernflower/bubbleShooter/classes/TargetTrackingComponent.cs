using UnityEngine;

// The shooting pad's touch: a press sends TargetFound, moving sends TargetMoved (paramF1, paramF2 = the world point),
// the release sends TargetLost then Shoot; leaving the pad sends TargetLost only.
public class TargetTrackingComponent : MonoBehaviour, TouchDispatcherDelegate {

	public MessangerGameMessanger messanger;

	private TouchDelegate touchDelegate;

	public void activate() {
		if (touchDelegate == null) {
			touchDelegate = new TouchDelegate(this, gameObject.GetComponent<Collider2D>(), 0, true);
		}
		TouchDispatcher.Instance.registerTarget(touchDelegate);
	}

	public void deactivate() {
		TouchDispatcher.Instance.unregisterTarget(touchDelegate);
	}

	private void sendMessage(MessangerGameMessageType type, Vector3 touch) {
		MessangerGameMessage message = messanger.acquireResuseableMessage();
		message.type = type;
		message.paramF1 = touch.x;
		message.paramF2 = touch.y;
		messanger.sendMessage(message);
	}

	public void touchBegan(Vector3 currentTouch) {
		sendMessage(GameMessages.MessageTypeTargetFound, currentTouch);
	}

	public void touchEnded(Vector3 currentTouch) {
		sendMessage(GameMessages.MessageTypeTargetLost, currentTouch);
		sendMessage(GameMessages.MessageTypeShoot, currentTouch);
	}

	public void touchMoved(Vector3 currentTouch) {
		sendMessage(GameMessages.MessageTypeTargetMoved, currentTouch);
	}

	public void touchCanceled(Vector3 currentTouch) {
		sendMessage(GameMessages.MessageTypeTargetLost, currentTouch);
	}
}
