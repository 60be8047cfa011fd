/*
 * Runs the store panel, which is this object's first child: Show opens it, the first Button among
 * the children closes it, and it starts hidden. On awake it registers with Billing.Store the id
 * char_all plus every non-empty character store id, and StoreReady takes whatever the store
 * reports back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreScreen : BaseManager {

        private Button close;
        public static StoreScreen instance;

        public bool StoreReady { get; private set; }

        protected override void OnAwake () {
				instance = this;
                var buttons = this.GetComponentsInChildren<Button>();
                // The first Button in child order, this object included.
                close = buttons[0];
                close.onClick.AddListener(() => {
                    transform.GetChild(0).gameObject.SetActive(false);
                });
                transform.GetChild(0).gameObject.SetActive(false);

                var productIds = new List<string> { "char_all" };
                for (int i = 0; i < Availability.Count; i++)
                {
                    string id = Availability.ForCharacter(i).charStoreId;
                    if (id.Length > 0)
                        productIds.Add(id);
                }
                Billing.Store.Initialize(productIds, ready => StoreReady = ready);
		}

        public void Show()
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }

        public string getProductPrice(string id)
        {
            return Billing.Store.GetPrice(id);
        }

        public bool validatePurchase(string id)
        {
            return Billing.Store.HasPurchase(id);
        }
}
