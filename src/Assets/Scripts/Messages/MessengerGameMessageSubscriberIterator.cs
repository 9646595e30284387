/*
 * An index cursor over a subscriber list that stays correct while the list changes during
 * delivery. The messanger reports each insert and removal, and the cursor shifts so that no entry
 * is skipped or delivered twice.
 */
using UnityEngine;

public class MessangerGameMessageSubscriberIterator {
	public int arrayIndex;
	public System.Collections.IList array;

	public static MessangerGameMessageSubscriberIterator iteratorWithArray(System.Collections.IList array)
	{
		return initIteratorWithArray(array);
	}

	private static MessangerGameMessageSubscriberIterator initIteratorWithArray(System.Collections.IList array)
	{
		MessangerGameMessageSubscriberIterator iterator = new MessangerGameMessageSubscriberIterator();
		iterator.array = array;
		iterator.arrayIndex = 0;
		return iterator;
	}

	public bool hasNextObject()
	{
		return arrayIndex < array.Count;
	}

	public object nextObect()
	{
		object obj = array[arrayIndex];
		arrayIndex++;
		return obj;
	}

	public void onAddObjectAtIndex(int index)
	{
		// For example, with the cursor at 3 after delivering entries 0 to 2, an insert at 1 moves
		// it to 4, so the entry now at 3 is not delivered again. An insert at 3 or later will be
		// reached normally.
		if (index < arrayIndex) {
			arrayIndex++;
		}
	}
	
	public void onRmoveObjectAtIndex(int index)
	{
		// For example, with the cursor at 3, removing index 0 moves it to 2, so the entry that
		// shifted down into 2 is not skipped. Removing the entry at the cursor needs no change.
		if (index < arrayIndex) {
			arrayIndex--;
		}
	}
}
