using UnityEngine;

public class MessangerGameMessageSubscriberIterator {
	public int arrayIndex;
	public object[] array;

	public static MessangerGameMessageSubscriberIterator iteratorWithArray(object[] array)
	{
		return initIteratorWithArray(array);
	}

	private static MessangerGameMessageSubscriberIterator initIteratorWithArray(object[] array)
	{
		MessangerGameMessageSubscriberIterator iterator = new MessangerGameMessageSubscriberIterator();
		iterator.array = array;
		iterator.arrayIndex = 0;
		return iterator;
	}

	public bool hasNextObject()
	{
		return arrayIndex < array.Length;
	}

	public object nextObect()
	{
		object obj = array[arrayIndex];
		arrayIndex++;
		return obj;
	}

	public void onAddObjectAtIndex(int index)
	{
		if (index < arrayIndex) {
			arrayIndex--;
		}
	}
	
	public void onRmoveObjectAtIndex(int index)
	{
		if (index <= arrayIndex) {
			arrayIndex++;
		}
	}
}
