/*
 * Credits panel that starts hidden, is opened by Show with an analytics event, and is closed by
 * the first Button found under it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.scripts;
using Json;
using UnityEngine.Analytics;

public class CreditManager : BaseManager {

        private Text message;
        private Button close;
        public static CreditManager instance;

        protected override void OnAwake () {
				instance = this;
                var buttons = this.GetComponentsInChildren<Button>();
                // The close button must be the first Button found under this object.
                close = buttons[0];
                close.onClick.AddListener(() => {
                    transform.GetChild(0).gameObject.SetActive(false);
                });
                transform.GetChild(0).gameObject.SetActive(false);
		}

        public void Show()
        {
            Analytics.CustomEvent("View CreditManager");
            transform.GetChild(0).gameObject.SetActive(true);
        }
}
