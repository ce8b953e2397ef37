/*
 * Forwards game start and finish (with score) to DalmevanSauce, skipping both when
 * GameManager.NoAdVersion is set.
 */
using UnityEngine;

namespace App
{
	public class AnalyticsManager
	{
		public static void TrackGameStarted()
		{
			if (GameManager.NoAdVersion)
				return;
			DalmevanSauce.OnGameStarted();
		}

		public static void TrackGameCompleted(int score)
		{
			if (GameManager.NoAdVersion)
				return;
			DalmevanSauce.OnGameFinished(score);
		}
	}
}
