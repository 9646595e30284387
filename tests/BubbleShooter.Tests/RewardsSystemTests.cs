/*
 * Checks the daily visit count the rewards system reports: each test saves a streak of three
 * visits dated some days back, runs checkStatus, and reads the count handed back through the
 * rewardStatus callback, which this class receives as the protocol object.
 */
using System;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RewardsSystemTests : ModulesRewardSystemProtocol {
	int contVisit;
	ModulesRewardsSystem rewards;

	public RewardsSystemTests() {
		Engine.Boot(LevelParserTests.DataFolder, null);
		rewards = new ModulesRewardsSystem(this);
	}

	void ModulesRewardSystemProtocol.rewardStatus(string method, int contvisit) {
		contVisit = contvisit;
	}

	/// <summary>
	/// Saves a streak of 3 dated the given number of days ago; the tests expect 4 for one day, -1
	/// for the same day and 0 for three days.
	/// </summary>
	int visitAfter(int days) {
		rewards.saveDB(3, DateTime.Now.AddDays(-days));
		rewards.checkStatus(this);
		return contVisit;
	}

	[Fact]
	public void VisitTheDayAfterCountsUp() {
		Assert.Equal(4, visitAfter(1));
	}

	[Fact]
	public void SecondVisitTheSameDayGivesMinusOne() {
		Assert.Equal(-1, visitAfter(0));
	}

	[Fact]
	public void FirstVisitAndGapOfDaysCountFromZero() {
		rewards.checkStatus(this);
		Assert.Equal(0, contVisit);
		Assert.Equal(0, visitAfter(3));
	}
}
