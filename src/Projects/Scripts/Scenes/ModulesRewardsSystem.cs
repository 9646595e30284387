using UnityEngine;

// Daily rewards: counts the days visited in a row and keeps the reward presentation (Retention) chosen at random once.
public class ModulesRewardsSystem {

	private const string RetentionKey = "RewardsSystemRetention";
	private const string LastVisitKey = "RewardsSystemLastVisit";
	private const string ContVisitKey = "RewardsSystemContVisit";
	private const string DateFormat = "yyyy-MM-dd";

	public string Retention { get; private set; }

	public ModulesRewardsSystem(ModulesRewardSystemProtocol target) {
		if (!PlayerPrefs.HasKey(RetentionKey)) {
			PlayerPrefs.SetString(RetentionKey, Random.Range(0, 2) == 0 ? "slotMachine" : "automatic");
			PlayerPrefs.Save();
		}
		Retention = PlayerPrefs.GetString(RetentionKey);
	}

	// contVisit: the days visited in a row before today (0 on a first visit or after a gap), -1 when today was saved already
	public void checkStatus(ModulesRewardSystemProtocol target) {
		int contVisit = 0;
		if (PlayerPrefs.HasKey(LastVisitKey)) {
			System.DateTime lastVisit = System.DateTime.ParseExact(PlayerPrefs.GetString(LastVisitKey), DateFormat, System.Globalization.CultureInfo.InvariantCulture);
			int days = (System.DateTime.Now.Date - lastVisit).Days;
			if (days == 0) {
				contVisit = -1;
			} else if (days == 1) {
				contVisit = PlayerPrefs.GetInt(ContVisitKey, 0) + 1;
			}
		}
		target.rewardStatus(Retention, contVisit);
	}

	public void saveDB(int contVisit, System.DateTime date) {
		PlayerPrefs.SetString(LastVisitKey, date.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture));
		PlayerPrefs.SetInt(ContVisitKey, contVisit);
		PlayerPrefs.Save();
	}
}
