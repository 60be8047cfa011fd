/*
 * Drives the main menu. On awake it reads every character record from the current cloud save,
 * finds one select button per character under the "Main" panel, and wires those and the other menu
 * buttons to their screens. Scene loads go through LoadScene, which shows the "Loading" panel. The
 * sceneLoaded handler hides that panel again, and when "preload" arrives it re-shows "Main" and
 * replays its animations. Each select button's animator gets a trigger named after the character's
 * lock state, which getUnicState works out from store purchases, the save's availability checks
 * and crystal availability.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Analytics;
public class GuiManager : BaseManager
{
	public static GuiManager instance;
	public UnicornData[] unics;
	/// <summary>
	/// HandleMainButtons fills this array, one entry per unics element in the same order.
	/// handleScreenAnimation reads it, so it depends on that wiring having run.
	/// </summary>
	Transform[] charSelBtns;
	string btnName;
	Animator selectBtnAnimator;
	Animator screenAnimator;

	void LoadMain()
	{
		transform.Find ("Main").gameObject.SetActive (false);

		LoadScene("main");
	}

	protected override void OnAwake ()
	{
		instance = this;

		screenAnimator = gameObject.GetComponent<Animator> ();

		// The button array is sized from the character list, so the characters must be read before
		// HandleMainButtons runs.
		unics = PainServiceIntegration.instance.CurrentCloudSave.GetAllChars ();
		charSelBtns = new Transform[unics.Length];


		HandleMainButtons ();

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		transform.Find ("Loading").gameObject.SetActive (false);
		// Only the "preload" scene brings the main panel back and replays its animations; any
		// other scene just loses the loading overlay.
		if (scene.name == "preload") 
		{
			transform.Find ("Main").gameObject.SetActive (true);
			handleScreenAnimation ();
		}
	}

	void LoadScene(string name)
	{
		// Stops every coroutine started on this behaviour before the scene switch.
		StopAllCoroutines ();
		transform.Find ("Loading").gameObject.SetActive (true);
		SceneManager.LoadScene(name);
	}

	bool CheckNetwork()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
		
	void handleScreenAnimation()
	{

		screenAnimator.Play (0);

		for(int i = 0; i < unics.Length; i++)
		{
			_handleSelectButtonsTriggers(PainServiceIntegration.instance.CurrentCloudSave.GetCharacter(i), charSelBtns[i]);	
		}
	}

	string getUnicState(UnicornData unicData)
	{
		// Checks run in priority order. First comes a store purchase of this character's store id
		// or of "char_all", but only once the store reports ready. Next is a devil unlock or save
		// availability. Then crystal availability gives "Unlockable", and anything else is
		// "Locked". The returned string is used directly as an animator trigger and passed to the
		// character screen.
		Availability avlbl = PainServiceIntegration.instance.CurrentCloudSave.validateAvailability (unicData.index);

		if (StoreScreen.instance.StoreReady)
		{
			if (StoreScreen.instance.validatePurchase (avlbl.charStoreId) || StoreScreen.instance.validatePurchase ("char_all") )
				return "Unlock";
		}

		if(unicData.bDevilUnlocked || avlbl.isAvailable)
		{
			return "Unlock";
		}

		if (PainServiceIntegration.instance.CurrentCloudSave.validateAvailabilityByCrystal(unicData.index))
		{
			return "Unlockable";
		} else {
			return "Locked";
		}
	}

	void _handleSelectButtonsTriggers(UnicornData unicData, Transform btn)
	{
		// This shared field ends up pointing at the last button handled.
		selectBtnAnimator = btn.GetComponent<Animator> ();
		selectBtnAnimator.SetTrigger(getUnicState(unicData));
	}

	void HandleMainButtons()
	{
		Transform rootTransform = transform.Find("Main");

		var tempButton = rootTransform.transform.Find("GoBackButton").GetComponentInChildren<Button>();

		tempButton.onClick.AddListener(() => {
			DialogManager.instance.CreateMessage("Leave the game ?", () => {
				Application.Quit();
			},null);
		});

		tempButton =rootTransform.transform.Find ("ButtomCreditButton").GetComponentInChildren<Button> ();
		tempButton.onClick.AddListener (() => {
			CreditManager.instance.Show();
		});

		tempButton =rootTransform.transform.Find ("ButtomSettingsButton").GetComponentInChildren<Button> ();
		tempButton.onClick.AddListener (() => {
			SettingsScreen.instance.Show();
		});

		tempButton =rootTransform.transform.Find ("ButtomLeaderBoardButton").GetComponentInChildren<Button> ();
		tempButton.onClick.AddListener (() => {
			LeaderBoardManager.instance.Show();
		});

		tempButton =rootTransform.transform.Find ("ButtomAchievements").GetComponentInChildren<Button> ();
		tempButton.onClick.AddListener (() => {
			Social.ShowAchievementsUI();
		});

		// A select button click stores the character's index as the last selected one. It then
		// opens the character screen with the state computed at click time, so a purchase made
		// since the menu opened is reflected.
		System.Action<UnicornData, Transform> _HandleSelectButtons = (UnicornData unicData, Transform btn) => {
			
			Button tempBtn = btn.GetComponentInChildren<Button> ();
			tempBtn.onClick.AddListener (() => {
				PainServiceIntegration.instance.CurrentCloudSave.lastSlectedCharIndex = unicData.index;
				CharScreen.instance.Show(unicData, getUnicState(unicData));

				selectBtnAnimator = btn.GetComponent<Animator> ();

			});
		};

		Button manageButton = rootTransform.transform.Find("ManageSave").GetComponentInChildren<Button>();
		manageButton.onClick.AddListener(() => {
			PainServiceIntegration.instance.LoadSaveUI();
		});



		for (int i = 0; i < unics.Length; i++)
		{
			// Buttons are found by the character's index field; for example, index 2 looks up
			// "SelectUnicorn2".
			btnName = "SelectUnicorn" + unics[i].index;
			charSelBtns[i] = rootTransform.Find(btnName);

			_HandleSelectButtons(PainServiceIntegration.instance.CurrentCloudSave.GetCharacter(i), charSelBtns[i]);
		}
	}
}
