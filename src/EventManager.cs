/*
 * Static hooks called on game-state changes; only entering the title screen acts, reporting the
 * player's Money through ShareManager, and the rest are empty.
 */
using UnityEngine;

[System.Serializable]
public class EventManager : MonoBehaviour {
	public static void OnEnterTitle () {
		ShareManager.ReportScore(DataManager.player.Money);
	}
	
	public static void OnEnterMenu () {
	}
	
	public static void OnExitMenu () {
	}
	
	public static void OnEnterGameplay () {
	}
	
	public static void OnExitGameplay () {
	}
	
	public static void OnPause () {
	}
	
	public static void OnUnpause () {
	}
}
