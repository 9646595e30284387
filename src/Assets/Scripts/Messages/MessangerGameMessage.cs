/*
 * A message with a type and four parameter slots each for int, uint and float values. The
 * messanger pools these messages.
 */
using UnityEngine;

public class MessangerGameMessage {
	
	public MessangerGameMessageType type;
	
	public int paramI1, paramI2, paramI3, paramI4;
	public uint paramU1, paramU2, paramU3, paramU4;
	public float paramF1, paramF2, paramF3, paramF4;

	public static object message()
	{
		return new MessangerGameMessage();
	}
}
