/*
 * Holds the pause menu's buttons, loading node and both reward dialogs, and passes the
 * slot-machine reset on to that dialog.
 */
using UnityEngine;

public class SceneNodeGamePauseMenuNode : SceneEnabler
{
	public GameObject ButtonResume;
	public GameObject ButtonRetry;
	public GameObject ButtonMenu;
	public GameObject ButtonSound;
	/// <summary>
	/// Replaced by the game scene controller on each resource load.
	/// </summary>
	public GameObject LoadingNode;
	
	public SceneNodeRewardNotificationNode rewardNotificationNode;
	public SceneNodeRewardNotificationSlotMachine rewardNotificationNodeSlotMachine;
	
	public void resetSlotMachine()
	{
		rewardNotificationNodeSlotMachine.reset();
	}
	
}
