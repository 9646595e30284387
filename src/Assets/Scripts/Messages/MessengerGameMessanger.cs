/*
 * A publish-subscribe hub. Receivers subscribe to a message type with a priority, and sendMessage
 * delivers to them in ascending priority order. Subscriber lists are kept sorted on insert. Each
 * delivery registers a cursor in a per-type list, so that subscribes and unsubscribes made by
 * receivers during delivery shift the cursor rather than disturbing iteration. Messages are
 * pooled: callers acquire one, fill it and send it, and sendMessage returns it to the pool
 * afterwards, so the sender must not keep or reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessangerGameMessanger {
	
	/// <summary>
	/// The number of messages created in the pool at construction.
	/// </summary>
	private const int GameMessengerReusableMessagesInitialCount = 64;
	
	List<MessangerGameMessage> reusableMessages;
	
	/// <summary>
	/// Subscriber lists for each type, sorted by ascending deliveryPriority, with equal priorities
	/// kept in the order they subscribed.
	/// </summary>
	Dictionary<MessangerGameMessageType, List<MessangerGameMessageSubscriber>> messageSubscribers;
	/// <summary>
	/// The cursors of deliveries in progress for each type. There can be more than one when a
	/// receiver sends the same type while it is being delivered to.
	/// </summary>
	Dictionary<MessangerGameMessageType, List<MessangerGameMessageSubscriberIterator>> messageSubscribersIterators;
	
	public MessangerGameMessanger()
	{
		messageSubscribers = new Dictionary<MessangerGameMessageType, List<MessangerGameMessageSubscriber>>();
		messageSubscribersIterators = new Dictionary<MessangerGameMessageType, List<MessangerGameMessageSubscriberIterator>>();
		reusableMessages = new List<MessangerGameMessage>();
		
		initReuseableMessages();
	}
	
	public bool receiverIsSubscribedForMessageType(MessangerGameMesageReceiver receiver, MessangerGameMessageType messageType)
	{
		// An unknown type yields an empty list and false, and no key is added.
		List<MessangerGameMessageSubscriber> subscribers = messageSubscribers.ContainsKey(messageType) ? messageSubscribers[messageType] : new List<MessangerGameMessageSubscriber>();
		
		foreach (MessangerGameMessageSubscriber subscriber in subscribers) {
			if (subscriber.receiver == receiver) {
				return true;
			}
		}
		
		return false;
	}
	
	public void subscribeReceiverForMessageTypeWithPriority(MessangerGameMesageReceiver receiver, MessangerGameMessageType messageType, int deliverPriority)
	{
		MessangerGameMessageSubscriber subscriber = new MessangerGameMessageSubscriber();
		subscriber.deliveryPriority = deliverPriority;
		subscriber.receiver = receiver;
		
		List<MessangerGameMessageSubscriber> subscribers = messageSubscribers.ContainsKey(messageType) ? messageSubscribers[messageType] : null;
		if (subscribers == null) {
			subscribers = new List<MessangerGameMessageSubscriber>();
			messageSubscribers[messageType] = subscribers;
		}
		
		// The index starts at the end and steps back past each subscriber with a strictly higher
		// priority, so a new subscriber goes after its equals. For example, with priorities
		// [1,3,5] and a new 3, the index starts at 3, moves past 5 to 2 and stops at the existing
		// 3, giving [1,3,new 3,5].
		int insertionIndex = subscribers.Count;
		//go backward because list insertion requires bigger number and also we save some iteration
		for (int i = subscribers.Count - 1; i >= 0; i--) {
			MessangerGameMessageSubscriber subscriber2 = subscribers[i];
			if (subscriber2.deliveryPriority > deliverPriority) {
				insertionIndex--;
			} else {
				break;
			}
		}
		
		subscribers.Insert(insertionIndex, subscriber);
		
		//update iterator index if necessary
		List<MessangerGameMessageSubscriberIterator> iterators = messageSubscribersIterators.ContainsKey(messageType) ? messageSubscribersIterators[messageType] : null;
		if (iterators == null) {
			iterators = new List<MessangerGameMessageSubscriberIterator>();
			messageSubscribersIterators[messageType] = iterators;
		}

		foreach (MessangerGameMessageSubscriberIterator iterator in iterators) {
			// Each cursor of a delivery in progress for this type moves up if the insert landed
			// before it.
			iterator.onAddObjectAtIndex(insertionIndex);
		}
	}
	
	public void unsubscribeReceiverForMessageType(MessangerGameMesageReceiver receiver, MessangerGameMessageType messageType)
	{
		// The type must have been subscribed before, or this dictionary lookup throws.
		List<MessangerGameMessageSubscriber> subscribers = messageSubscribers[messageType];
		
		int removeIndex = -1;
		for (int i = 0; i < subscribers.Count; i++) {
			MessangerGameMessageSubscriber subscriber = subscribers[i];
			
			// Only the first entry for the receiver is removed, so a receiver subscribed twice
			// keeps one entry.
			if (subscriber.receiver == receiver) {
				removeIndex = i;
				break;
			}
		}
		
		// The receiver must be subscribed. With no match, removeIndex stays -1 and RemoveAt
		// throws.
		subscribers.RemoveAt(removeIndex);

		//update iterators if necessary
		List<MessangerGameMessageSubscriberIterator> iterators = messageSubscribersIterators[messageType];
		foreach (MessangerGameMessageSubscriberIterator iterator in iterators) {
			iterator.onRmoveObjectAtIndex(removeIndex);
		}
	}

	public void sendMessage(MessangerGameMessage message)
	{
		if (!messageSubscribers.ContainsKey(message.type)) {
			return;
		}
		
		List<MessangerGameMessageSubscriber> subscribers = messageSubscribers[message.type];
		
		// A new cursor for each send lets nested sends of the same type each keep their own
		// position.
		MessangerGameMessageSubscriberIterator iterator = MessangerGameMessageSubscriberIterator.iteratorWithArray(subscribers);
		List<MessangerGameMessageSubscriberIterator> iterators = messageSubscribersIterators[message.type];
		
		//add iterator
		iterators.Add(iterator);
		
		// The cursor is read again on every pass, so changes receivers make to this type's list
		// during receiveMessage are already reflected in it.
		while(iterator.hasNextObject()) {
			MessangerGameMessageSubscriber subscriber = (MessangerGameMessageSubscriber)iterator.nextObect();
			subscriber.receiver.receiveMessage(message);
		}
		
		// The message goes back to the pool only after every receiver has seen it. A message that
		// did not come from the pool is added as well.
		relinquishReusableMessage(message);
		
		//remove iterator
		iterators.Remove(iterator);
	}
	
	public MessangerGameMessage acquireResuseableMessage()
	{
		MessangerGameMessage resuseableMessage = null;
		// Takes from the end of the pool so removal is cheap, and creates a new message when the
		// pool is empty. Fields are not reset, so callers must set every field they rely on.
		if (reusableMessages.Count > 0) {
			resuseableMessage = reusableMessages[reusableMessages.Count - 1];
			reusableMessages.RemoveAt(reusableMessages.Count - 1);
		} else {
			resuseableMessage = (MessangerGameMessage)MessangerGameMessage.message();
		}
		
		return resuseableMessage;
	}
	
	private void initReuseableMessages()
	{
		for (int i = 0; i < GameMessengerReusableMessagesInitialCount; ++i) {
			reusableMessages.Add((MessangerGameMessage)MessangerGameMessage.message());
		}
	}

	private void relinquishReusableMessage(MessangerGameMessage message)
	{
		reusableMessages.Add(message);
	}
}
