/*
 * Shows a leaderboard panel, its first child, built from prebuilt score rows that each hold a
 * position text, a name text, a score text and an animator. OnAwake caches those references per
 * row and hides every row. Show opens the panel, optionally refills it, and sets the wifi
 * indicator. PopulateLeaderBoard resets the rows, asks the service for the top scores and fills
 * rows from them. It then requests the player's own entry and either highlights its row or writes
 * it into the last slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class LeaderBoardManager : BaseManager
{
	[SerializeField]
	protected GameObject[] scoreItems;

	protected GameObject scoreItem;

	private Button close;

	public static LeaderBoardManager instance;

	public bool showScoreOnOpen;

	protected Text[] positions;

	protected Text[] names;

	protected Text[] scores;

	protected Animator[] animators;

	protected Animator wifi;

	protected override void OnAwake ()
	{
		instance = this;

		Button[] tempButtons = GetComponentsInChildren<Button>();
		// The close button is the first Button found in hierarchy order.
		close = tempButtons[0];

		close.onClick.AddListener(() =>
			{
				transform.GetChild(0).gameObject.SetActive(false);
			});
		
		positions = new Text[scoreItems.Length];
		names = new Text[scoreItems.Length];
		scores = new Text[scoreItems.Length];
		animators = new Animator[scoreItems.Length];

		for(int i = 0; i < scoreItems.Length; i ++)
		{
			scoreItem = scoreItems[i];

			positions[i] = scoreItem.transform.GetChild(0).GetComponent<Text>();
			names[i] = scoreItem.transform.GetChild(1).GetChild(0).GetComponent<Text>();
			scores[i] = scoreItem.transform.GetChild(1).GetChild(1).GetComponent<Text>();
			animators[i] = scoreItem.GetComponent<Animator>();
			scoreItem.SetActive(false);
		}

		wifi = transform.GetChild (0).Find ("Wifi").GetComponent<Animator> ();
		transform.GetChild(0).gameObject.SetActive(false);
	}

	public void Hide()
	{

		transform.GetChild(0).gameObject.SetActive(false);

	}

	public void Show()
	{
		transform.GetChild(0).gameObject.SetActive(true);

		if(showScoreOnOpen)
		{
			PopulateLeaderBoard();
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
			wifi.SetTrigger ("Off");
		else
			wifi.SetTrigger ("On");
	}

	public void PopulateLeaderBoard()
	{
		// Returns quietly if the row arrays or the service do not exist yet.
		if (scoreItems == null || animators == null || PainServiceIntegration.instance == null)
			return;

		for (int i = 0; i < scoreItems.Length; i++)
		{
			scoreItems[i].SetActive(false);
			animators[i].SetTrigger("Stop");
		}

		bool hasWifi = Application.internetReachability != NetworkReachability.NotReachable;

		Analytics.CustomEvent ("Leaderboard requested", new Dictionary<string, object>
		{
			{ "wifi", hasWifi }
		});

		PainServiceIntegration.instance.LoadTopScoreWithUserNames((FormatedScore[] data) =>
			{
				if (data == null) {
					return;
				}

				// The callback can arrive after the panel was closed or destroyed. Unity's
				// overloaded null check catches a destroyed object, and an inactive panel is left
				// untouched.
				if (this == null || !this.isActiveAndEnabled) {
					return;
				}

			// Rows filled are the smaller of the row count and the result count; for example, 10
			// rows and 4 scores fill rows 0 to 3.
			int maxL = this.scoreItems.Length;
			if (data.Length < maxL) {
				maxL = data.Length;
			}
				for(int i = 0; i < maxL; i++)
				{
					this.scoreItems[i].SetActive(true);
						this.positions[i].text = data [i].Place.ToString () + ".";
						this.names [i].text = data [i].Name;
						this.scores [i].text = data [i].Value.ToString ();
				}


				PainServiceIntegration.instance.LoadPlayerScoreWithUserNames((FormatedScore[] dataX) => {

					if (dataX == null) {
						return;
					}
					if (this == null || !this.isActiveAndEnabled) {
						return;
					}
					for (int i = 0; i < dataX.Length; i++) {
						// A player place within the filled range highlights that row; place 3
						// starts animators[2], and place 0 or below is clamped to row 0. The
						// method then stops, which also skips the rendered event. A place beyond
						// the range is written into the tenth row, index 9, and highlighted there.
						if (dataX [i].Place <= maxL) {
							int temp = dataX [i].Place - 1;
							if (temp < 0) {
								temp = 0;
							}
							this.animators [temp].enabled = true;
							this.animators [temp].SetTrigger ("Start");

							return;
						} else {
							this.scoreItems [9].SetActive (true);

							this.positions [9].text = dataX [i].Place.ToString () + ".";
							this.names [9].text = dataX [i].Name;
							this.scores [9].text = dataX [i].Value.ToString ();

							this.animators [9].enabled = true;
							this.animators [9].SetTrigger ("Start");
						}

					}
					Analytics.CustomEvent ("Leaderboard rendered");

				}, 1);//get player position

			});
	}
}
