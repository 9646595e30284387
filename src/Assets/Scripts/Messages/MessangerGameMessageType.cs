/*
 * Message type keys for dictionaries. GameMessageTypeId compares by its number, and
 * MessangerGameMessageType pairs an id with a name.
 */
using UnityEngine;

public class GameMessageTypeId
{
	public uint id;

	public GameMessageTypeId (uint id)
	{
		this.id = id;
	}
	
	public override bool Equals(object obj)
	{
		// Ids compare by number, so two separate instances with id 5 are equal and both hash to 5.
		if (obj is GameMessageTypeId && id == ((GameMessageTypeId)obj).id) {
			return true;
		}
		
		return false;
	}
	
	public override int GetHashCode ()
	{
		// A uint above int.MaxValue wraps to a negative hash, and Equals stays consistent with it.
		return (int)id;
	}
}

public class MessangerGameMessageType {
	public GameMessageTypeId identifier { get; private set; }
	public string name { get; private set; }
	
	/// <summary>
	/// A copy shares the original's identifier object and name, so the two compare equal.
	/// </summary>
	public static object MessangerGameMessageTypeCopy(MessangerGameMessageType gmt)
	{
		return initWithIdentifier (gmt.identifier, gmt.name);
	}

	public static object messageWithIdentifier(GameMessageTypeId identifier, string name)
	{
		return initWithIdentifier(identifier, name);
	}

	private static object initWithIdentifier(GameMessageTypeId identifier, string name)
	{
		MessangerGameMessageType messageType = new MessangerGameMessageType();
		messageType.identifier = identifier;
		messageType.name = name;
		return messageType;
	}
	
	public override bool Equals(object obj)
	{
		if (obj is MessangerGameMessageType && identifier == ((MessangerGameMessageType)obj).identifier) {
			return true;
		}
		
		return false;
	}
	
	public override int GetHashCode ()
	{
		return (int)identifier.id;
	}
}
