/*
 * Logs the session-ended line; the leaderboard quit test expects it.
 */
using UnityEngine;

public class Utilities
{
	public static void EndSessionLog()
	{
		Debug.Log("Session ended");
	}
}
