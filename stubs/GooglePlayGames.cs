// Stand-in for the Google Play Games plug-in: a sign-in and leaderboard service, so no server. The
// user signs in when asked unless the host has set signInDeclined; what is reported is printed and
// kept in reported, and a signed-in user's reports are answered true.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

	public class PlayGamesPlatform : ISocialPlatform, ILocalUser {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance = new PlayGamesPlatform();
		public bool signInDeclined;
		public List<string> reported = new List<string>();

		public bool authenticated { get; private set; }
		public ILocalUser localUser => this;

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void Authenticate( Action<bool> callback )
		{
			authenticated = !signInDeclined;
			Record( authenticated ? "signed in" : "sign-in declined" );
			callback( authenticated );
		}

		public void ReportScore( long score, string board, Action<bool> callback ) => Report( "score " + score + " on " + board, callback );

		public void ReportProgress( string achievement, double progress, Action<bool> callback ) => Report( "achievement " + achievement + " " + progress, callback );

		public void ShowLeaderboardUI() => Record( "leaderboard opened" );

		void Report( string what, Action<bool> callback )
		{
			if (authenticated) Record( what );
			callback( authenticated );
		}

		void Record( string what )
		{
			reported.Add( what );
			Debug.Log( "Play Games: " + what );
		}
	}
}
