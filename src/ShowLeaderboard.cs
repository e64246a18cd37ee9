/*
 * Exposes an instance method that forwards to the static leaderboard display.
 */
using UnityEngine;

public class ShowLeaderboard : MonoBehaviour
{
	public void ShowRanking()
	{
		SocialManager.ShowLeaderboard();
	}
}
