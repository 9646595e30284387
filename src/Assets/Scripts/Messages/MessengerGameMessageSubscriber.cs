/*
 * One subscription entry: a receiver and the priority that orders its deliveries.
 */
using UnityEngine;

public class MessangerGameMessageSubscriber {
	public int deliveryPriority;
	public MessangerGameMesageReceiver receiver;
}
