/*
 * Gives at most one daily reward per unlock time, counting in whole hours since the Unix epoch in
 * UTC. The NextDaily key in PlayerPrefs holds the hour the next reward unlocks, set to 9:00 UTC on
 * the next day at each claim; DailyCount holds the streak and drops back to 0 when a full day
 * passes after unlock without a claim. Each claim also schedules a local notification for the next
 * unlock.
 */
using UnityEngine;

[System.Serializable]
public class RewardManager : MonoBehaviour {

	[System.NonSerialized]
	private static RewardManager instance;
	[System.NonSerialized]
	private static string dailyCountKey = "DailyCount";
	[System.NonSerialized]
	private static string nextDailyKey = "NextDaily";

	[System.NonSerialized]
	private static int giveRewardAt = 9;

	void Awake () {
		if (instance != null) {
			this.enabled = false;
			return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	/// <summary>
	/// Returns the new streak count, or 0 when no reward is due. At hour 456015 (day 19000, hour
	/// 15), next unlock is 19001*24+9 = 456033, and the notification delay is 456033*3600 minus the
	/// current seconds, about 18 hours. On first run DailyCount reads as 0, so 1 is returned.
	/// </summary>
	public static int GetDailyReward () {
		if(ShouldGetDailyReward()) {
			var currentCount = PlayerPrefs.GetInt(dailyCountKey);
			PlayerPrefs.SetInt(dailyCountKey, currentCount + 1);
			PlayerPrefs.SetInt(nextDailyKey, GetMidNightHour(1) + giveRewardAt);	// show daily reward at 9 am UTC every day
			PushManager.ScheduleLocalNotification("daily", "Daily Reward", "Daily reward is out, come and collect it", ToSec(PlayerPrefs.GetInt(nextDailyKey)) - GetTimestamp());
			return PlayerPrefs.GetInt(dailyCountKey);
		}
		return 0;
	}

	private static bool ShouldGetDailyReward () {
		if(!PlayerPrefs.HasKey(nextDailyKey))
			return true;
		else {
			// With unlock at 456033: at hour 456040 the difference is 7, so the reward is due and
			// the streak kept; at 456060 it is 27, at least 24, so the streak resets and the claim
			// returns 1.
			int timeDiff = GetCurrentHour() - PlayerPrefs.GetInt(nextDailyKey);
			if(timeDiff >= 0) {
				if(timeDiff >= 24)
					PlayerPrefs.SetInt(dailyCountKey, 0);
				return true;
			}
			return false;
		}
	}

	private static int GetCurrentHour () {
		var timestamp = GetTimestamp();
		return timestamp/60/60;
	}

	/// <summary>
	/// Start of the current UTC day plus offset days, in hours; offset 1 on day 19000 gives 456024.
	/// </summary>
	private static int GetMidNightHour (int offset) {
		var midNight = GetCurrentDay()*24 + offset*24;
		return midNight;
	}

	private static int GetCurrentDay () {
		var timestamp = GetTimestamp();
		return timestamp/24/60/60;
	}

	/// <summary>
	/// Seconds since the epoch in UTC, cut down to an int; every hour and day value above is
	/// derived from it.
	/// </summary>
	private static int GetTimestamp () {
		var epoch = new System.DateTime(1970, 1, 1);
		var since = (System.DateTime.Now.ToUniversalTime() - epoch);
		return (int)since.TotalSeconds;
	}

	private static int ToHour (int sec) {
		return sec / 3600;
	}

	private static int ToSec (int hour) {
		return hour * 3600;
	}
}
