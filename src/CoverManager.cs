/*
 * Shows a full-screen cover while scenes load and keeps itself across scene changes. Show reveals
 * the cover and, when asked, one randomly chosen tip; LoadScene shows it and then loads a scene by
 * name. The sceneLoaded handler hides the cover once the preload or main scene has loaded, so
 * callers need not hide it themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.scripts;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class CoverManager : BaseManager {

        public static CoverManager instance;
        public GameObject tuts;
        public Text text;

		private GameObject cover;

		/// <summary>
		/// Tips shown under the cover; Show picks one at random whenever tips are requested.
		/// </summary>
		private string[] tutText = {
			"There are no random ads! Only love, unicorns, and heavy metal!",
			"Unlock unicorns and get icreased experience & score bonus!",
            "You can unlock everything by playing or you can throw some money at your device screen, we won't mind",
			"Decrease the render scale in settings if your device is not able to sustain a smooth framerate",
			"There are 9 powerups, including diamond magnets. What? How do these work?",
            "Unlock all 23 achievements! (We are pretty sure there is an achievement screen somewhere...)",
			"Beat 2 Bosses, we only have 2, sorry :( but, boy, are they bossy!",
            "We have the fastest rocket launcher on the market"
        };

        protected override void OnAwake () {
				// Kept across loads so the cover stays visible while the old scene is replaced.
				DontDestroyOnLoad (this.gameObject);

				instance = this;
                // Subscribed once on awake; the object survives scene loads, so the handler runs
                // for every later scene.
                SceneManager.sceneLoaded += OnSceneLoaded;

        }
			private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
			{
				// Other scenes leave the cover up.
				if (scene.name == "preload" || scene.name == "main") {
						transform.GetChild (0).gameObject.SetActive (false);
				}

			}
        public void Show(bool showTuts=false) {
               
                transform.GetChild(0).gameObject.SetActive(true);
                tuts.gameObject.SetActive(showTuts);
                if (showTuts)
                {
					// The integer overload excludes the upper bound, giving 0 to Length - 1.
					int num = Random.Range(0, tutText.Length);
					if (num >= tutText.Length)
						num = tutText.Length - 1;
					text.text = tutText[num];
                }
        }
        public void LoadScene(string name)
        {
                transform.GetChild(0).gameObject.SetActive(true);
                SceneManager.LoadScene(name);
        }
        /// <summary>
        /// Unity calls this on both pause and resume; the event carries the seconds since startup
        /// either way.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            Analytics.CustomEvent("On application pause", new Dictionary<string, object>
        {
          {"session time in seconds", Time.realtimeSinceStartup }
        });
        }

}
