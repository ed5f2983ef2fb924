/*
 * Connects a PlayMaker-driven game to Google Play Games through Unity's Social API. Start
 * activates the platform, finds the game FSM and signs in; after sign-in, a stored classic best
 * time is uploaded until a PlayerPrefs flag records success. ReportScore reads mode and result
 * from FSM variables, unlocks threshold achievements and posts to the matching leaderboard.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class LeaderboardScript : MonoBehaviour {
	private PlayMakerFSM gameFSM;
	private string[] leaderboards;

	// Use this for initialization
	void Start () {
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate ();

		// Index 0 is the classic board and index 1 the timed board; both scoring methods rely on
		// this order.
		leaderboards = new string[]{
			"LEADERBOARD_CLASSIC_ID",//classic
			"LEADERBOARD_TIMED_ID"//timed
		};
		gameFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "FSM_Game");
		Social.localUser.Authenticate (ProcessAuthentication);
	}

	private void ProcessAuthentication(bool s) {
		if (s) {
			Debug.Log ("Authenticated");
			// A failed upload stores 0, so the next successful sign-in tries again.
			if (!PlayerPrefs.HasKey ("topReported") || PlayerPrefs.GetInt ("topReported") == 0) {
				string leaderboard = leaderboards[0];
				float currentClassicHigh = PlayerPrefs.GetFloat ("classicHigh");
				// A best of 0.01 or less counts as none, so the flag is set and no upload is tried
				// again.
				if (currentClassicHigh > 0.01f) {
					// Stored as hundredths of a second, so a best of 12.34 s is reported as 1234.
					long score = Mathf.RoundToInt (currentClassicHigh * 100);
					Social.ReportScore (score, leaderboard, success => {
						Debug.Log (success ? "Reported high score successfully"+score : "Failed to report high score");
						PlayerPrefs.SetInt ("topReported", success?1:0);
					});
				} else {
					PlayerPrefs.SetInt ("topReported", 1);
				}
			}
		} else {
			Debug.Log ("Failed to authenticate");
		}
	}

	void ReportScore() {
		if (!Social.localUser.authenticated) {
			return;
		}
		string leaderboard;
		long score;
		if (gameFSM.FsmVariables.GetFsmBool ("timedGame").Value) {
			leaderboard = leaderboards [1];
			score = gameFSM.FsmVariables.GetFsmInt ("score").Value;
			// Higher is better here, so a score of 120 unlocks the 50 and 100 achievements.
			if (score >= 50) {
				Social.ReportProgress ("ACHIEVEMENT_TIMED_50_ID", 100, success => {
				});
			}
			if (score >= 100) {
				Social.ReportProgress ("ACHIEVEMENT_TIMED_100_ID", 100, success => {
				});
			}
			if (score >= 150) {
				Social.ReportProgress ("ACHIEVEMENT_TIMED_150_ID", 100, success => {
				});
			}
		} else {
			leaderboard = leaderboards [0];
			// Lower is better here: 14.5 s becomes 1450, unlocking the 2000 and 1500 achievements
			// but not 1000.
			score = Mathf.RoundToInt (gameFSM.FsmVariables.GetFsmFloat ("timer").Value * 100);
			if (score <= 2000) {
				Social.ReportProgress ("ACHIEVEMENT_CLASSIC_2000_ID", 100, success => {
				});
			}
			if (score <= 1500) {
				Social.ReportProgress ("ACHIEVEMENT_CLASSIC_1500_ID", 100, success => {
				});
			}
			if (score <= 1000) {
				Social.ReportProgress ("ACHIEVEMENT_CLASSIC_1000_ID", 100, success => {
				});
			}
		}
		Debug.Log ("Reporting score " + score + " on leaderboard " + leaderboard);
		Social.ReportScore(score, leaderboard, success => {
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
		});
	}

	/// <summary>
	/// When not signed in, this only starts sign-in; the board shows on a later call.
	/// </summary>
	void ShowLeaderboard() {
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate (ProcessAuthentication);
		} else {
			Social.ShowLeaderboardUI ();
		}
	}
}
