/*
 * Main-menu store entry. Its first child is shown only if the store is ready at Start, and a click
 * opens the store when CheckAllow passes. If anything throws during the click, that child is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuStore : MonoBehaviour {
	private Button button;

	private void Awake () {
		button = gameObject.GetComponentInChildren<Button> ();
		this.button.onClick.AddListener (this.ButtonClickStore);
	}

	private void Start () {
		this.transform.GetChild (0).gameObject.SetActive (StoreScreen.instance.StoreReady);
	}

	private void ButtonClickStore() {
		try
		{
			if (this.CheckAllow()) {
				StoreScreen.instance.Show ();
			}
		} catch (System.Exception) {
			this.transform.GetChild (0).gameObject.SetActive (false);
		}

	}

	private bool CheckAllow() {
		try {
			
			// True when any of the four listed characters still lacks its devil unlock, combined
			// with store readiness below. Any exception thrown here yields false.
			bool check = !PainServiceIntegration.instance.CurrentCloudSave.skelleton.bDevilUnlocked || 
				!PainServiceIntegration.instance.CurrentCloudSave.megacron.bDevilUnlocked  || 
				!PainServiceIntegration.instance.CurrentCloudSave.terocron.bDevilUnlocked  || 
				!PainServiceIntegration.instance.CurrentCloudSave.devil.bDevilUnlocked ;
			return StoreScreen.instance.StoreReady && check;
		}
		catch (System.Exception) 
		{
		}
		return false;
	}
}
