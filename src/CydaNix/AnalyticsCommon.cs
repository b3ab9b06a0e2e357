/*
 * A static wrapper around GoogleAnalyticsV3 that sends event, screen and social hits built from
 * three-element string arrays. startSession must be called first because it stores the instance.
 * Every send method does nothing while that instance is null. The custom dimension and metric
 * methods ride on a screen hit with a fixed placeholder name, and they also require the component
 * to be enabled.
 */
using System;
using UnityEngine;
using CydaNix;

namespace CydaNix
{
	public class AnalyticsCommon
	{
		/// <summary>
		/// Each event array holds category, action and label, in that order.
		/// </summary>
		public static string[] GUA_EV_GAME_STARTED			= {"Game",   "Regular",	"Started"};
		public static string[] GUA_EV_GAME_ENDED			= {"Game",   "Regular",	"Ended"};
		public static string[] GUA_EV_TRAINING_STARTED		= {"Game",   "Training",	"Started"};
		public static string[] GUA_EV_TRAINING_ENDED		= {"Game",   "Training",	"Ended"};
		public static string[] GUA_EV_TUTORIAL_STARTED		= {"Game",   "Tutorial",	"Started"};
		public static string[] GUA_EV_TUTORIAL_ENDED		= {"Game",   "Tutorial",	"Ended"};
		public static string[] GUA_EV_GAMEOVER_HAS_NOT_DOPED= {"GameOver","HasDoped", "NO"		};
		public static string[] GUA_EV_GAMEOVER_HAS_DOPED	= {"GameOver","HasDoped", "YES"		};
		public static string[] GUA_EV_GAMEOVER_TIMEOUT		= {"GameOver","Reason",   "Timeout"	};
		public static string[] GUA_EV_GAMEOVER_FALLDOWN		= {"GameOver","Reason",   "FallDown"};
		public static string[] GUA_EV_USER_BLOCK_DEDUCTED	= {"Block", "Deduct", "Deducted"};
		public static string[] GUA_EV_QUIZ_TIMEOUT			= {"Quiz", "Over", "Timeout"};

	//PRIVATE
		private static GoogleAnalyticsV3 gua;

	//PUBLIC

		public static void startSession()
		{
			gua = GoogleAnalyticsV3.getInstance();
			gua.StartSession();
		}
		
		public static void GUAEventHit(string[] keyArray)
		{
			if (gua != null) {
				// Shorter arrays are padded with nulls up to three entries, so an empty array
				// becomes three nulls. The event value is always -1.
				if (keyArray.Length < 3) Array.Resize<string>(ref keyArray, 3);
				gua.LogEvent(new EventHitBuilder()
					.SetEventCategory	(keyArray[0])
					.SetEventAction		(keyArray[1])
					.SetEventLabel		(keyArray[2])
					.SetEventValue		(-1)
					);
			}
		}
		
		public static void GUAScreenHit(string[] keyArray)
		{
			// Only the third element is used, as the screen name.
			if (gua != null) {
				gua.LogScreen(new AppViewHitBuilder()
					.SetScreenName(keyArray[2])
					);
			}
		}
		
		public static void GUASocialHit(string[] keyArray, string target="")
		{
			if (gua != null) {
				string socialTarget = keyArray[2];
				// The %target% placeholder is replaced only when a non-empty target is given. For
				// example, target "x" turns "share %target%" into "share x".
				if (target != string.Empty && socialTarget != null) socialTarget = socialTarget.Replace("%target%", target);
				gua.LogSocial(new SocialHitBuilder()
					.SetSocialNetwork(keyArray[0])
					.SetSocialAction(keyArray[1])
					.SetSocialTarget(socialTarget)
					);
			}
		}
		
		public static void GUACustomDimPlayerAlliance(CustomDimMet dimMet, string alliance)
		{
			if (gua != null && gua.enabled) {
				gua.LogScreen(new AppViewHitBuilder()
					.SetScreenName						("fakeScreenCustDim")
					.SetCustomDimension(dimMet.Index, alliance)
					);
			}
		}
		
		public static void GUACustomMetCPUEnemies(CustomDimMet dimMet, int numCPUEnemies)
		{
			if (gua != null && gua.enabled) {
				gua.LogScreen(new AppViewHitBuilder()
					.SetScreenName					("fakeScreenCustMet")
					.SetCustomMetric(dimMet.Index, numCPUEnemies.ToString())
					);
			}
		}


	}

	/// <summary>
	/// Index selects the custom dimension or metric slot, and Key is not read here.
	/// </summary>
	public struct CustomDimMet
	{
		public string Key;
		public int Index;

		public CustomDimMet(string key, int index)
		{
			Key = key;
			Index = index;
		}
	}
}
