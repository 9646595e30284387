/*
 * Checks that MessangerGameMessanger delivers a message to its subscribers by rising priority. It
 * also checks that a receiver may unsubscribe while the message is being delivered. Messages come
 * from acquireResuseableMessage and are sent with their type set.
 */
using System.Collections.Generic;
using Xunit;

[Collection("Engine")]
public class MessangerTests {
	class Receiver : MessangerGameMesageReceiver {
		public string name;
		public List<string> log;
		public MessangerGameMessanger messanger;
		public bool leaves;

		public void receiveMessage(MessangerGameMessage message) {
			log.Add(name);
			if (leaves) {
				messanger.unsubscribeReceiverForMessageType(this, message.type);
			}
		}
	}

	MessangerGameMessanger messanger = new MessangerGameMessanger();
	MessangerGameMessageType type = (MessangerGameMessageType)MessangerGameMessageType.messageWithIdentifier(new GameMessageTypeId(1), "Test");
	List<string> log = new List<string>();

	void subscribe(string name, int priority, bool leaves = false) {
		// Every receiver writes its name to the shared log, so the log shows the order of
		// delivery.
		Receiver receiver = new Receiver { name = name, log = log, messanger = messanger, leaves = leaves };
		messanger.subscribeReceiverForMessageTypeWithPriority(receiver, type, priority);
	}

	void send() {
		MessangerGameMessage message = messanger.acquireResuseableMessage();
		message.type = type;
		messanger.sendMessage(message);
	}

	[Fact]
	public void LowerPriorityIsDeliveredFirst() {
		// Subscribed as c, a, b, but delivered as a, b, c by priorities 10, 20, 30.
		subscribe("c", 30);
		subscribe("a", 10);
		subscribe("b", 20);

		send();

		Assert.Equal(new[] { "a", "b", "c" }, log);
	}

	[Fact]
	public void ReceiverUnsubscribingWhileDeliveredLeavesTheOthers() {
		subscribe("a", 10, true);
		subscribe("b", 20);
		subscribe("c", 30);

		// a leaves during the first send, yet b and c still get it, and the second send reaches
		// only those two.
		send();
		send();

		Assert.Equal(new[] { "a", "b", "c", "b", "c" }, log);
	}
}
