/*
 * Callback taking a method string and a contvisit count.
 */
using UnityEngine;
using SP = GameDefs;

public interface ModulesRewardSystemProtocol
{
	void rewardStatus( string method, int contvisit );
}
