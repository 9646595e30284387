/*
 * Callback reporting a selected powerup type with its powerupsNo count.
 */
using UnityEngine;

public interface PowerupStorageSelectorProtocol 
{
	void powerupSelected( int powerupType, int powerupsNo );
}
