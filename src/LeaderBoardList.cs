/*
 * Leaderboard variant that caches the same per-row text and animator references as its base, but
 * never fills rows when opened; rows appear only on an explicit PopulateLeaderBoard call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class LeaderBoardList : LeaderBoardManager
{
	public static LeaderBoardList instance;


	/// <summary>
	/// Replaces the base setup entirely: no close button is wired and the panel is not hidden here.
	/// </summary>
	protected override void OnAwake()
	{
		instance = this;
		showScoreOnOpen = false;



		positions = new Text[scoreItems.Length];
		names = new Text[scoreItems.Length];
		scores = new Text[scoreItems.Length];
		animators = new Animator[scoreItems.Length];

		for (int i = 0; i < scoreItems.Length; i++)
		{
			scoreItem = scoreItems[i];

			positions[i] = scoreItem.transform.GetChild(0).GetComponent<Text>();
			names[i] = scoreItem.transform.GetChild(1).GetChild(0).GetComponent<Text>();
			scores[i] = scoreItem.transform.GetChild(1).GetChild(1).GetComponent<Text>();
			animators[i] = scoreItem.GetComponent<Animator>();
			scoreItem.SetActive(false);
		}

		// The wifi indicator is looked up under the second child here, not the first as in the
		// base.
		wifi = transform.GetChild (1).Find ("Wifi").GetComponent<Animator> ();
	}

}
