/*
 * Drives the character detail panel. Show fills one character's stats, highlighted stat values,
 * level progress and perk icons. It then shows either the play view for an unlocked character or
 * the buy view for a locked one. For locked characters a coroutine flips through the other
 * portraits, settles on the chosen one and writes the unlock condition. The buy button spends
 * cloud-save crystals when there are enough, saves and reloads the preload scene; otherwise it
 * opens a dialog that can lead to the store. The model and availability set in Show are the state
 * that the buy handler and the coroutine read later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Assets.scripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class CharScreen : BaseManager {

		/// <summary>
		/// Rich text opening tag that SetViewData puts around a highlighted stat value;
		/// colorGreenEnd closes it.
		/// </summary>
		static readonly string colorGreenStart = "<color=#00FF2CFF>";
		static readonly string colorGreenEnd = "</color>";
		private Text message;
        private Button play, back, back2, buy;
        /// <summary>
        /// Set in OnAwake so other screens can reach the panel; it holds the most recently awakened
        /// instance.
        /// </summary>
        public static CharScreen instance;

        /// <summary>
        /// Character from the last Show call; the buy handler, the stat highlighting and the
        /// portrait coroutine all read its data.index.
        /// </summary>
        private Unicorn model;
        /// <summary>
        /// Unlock rule read from the cloud save. It is set only on the locked paths of Show, and
        /// only those paths can show the buy button.
        /// </summary>
        private Availability availability;
        /// <summary>
        /// Portraits indexed by character index; ShowPortraits cycles through all of them and needs
        /// an entry at the shown character's index.
        /// </summary>
        [SerializeField]
        private Sprite[] portraits;

        /// <summary>
        /// Perk and spawn-bonus icons under View/PerkInfo, looked up again on every Show and
        /// switched on by the two switches there.
        /// </summary>
        private GameObject PerkGun, PerkMagnetDuration, PerkShieldIncrease,PerkShieldSpawn,PerkLiveIncrease,PerkMagnetRadius,PerkMagnetSpawn,PerkGunSpawn,CatMagnetSpawn,CatGunnerSpawn,CatScalerSpawn,CatRandomSpawn;

        /// <summary>
        /// Tells the locked-character path of Show whether to start the portrait animation; it is
        /// cleared when the store reports the character as already bought.
        /// </summary>
        private bool showPortraits;

        protected override void OnAwake () {
				instance = this;
				message = transform.GetChild (0).GetComponentInChildren<Text> ();
				// Buttons are taken by hierarchy order, so reordering the children under this
				// object changes which button gets which handler.
				var buttons = this.GetComponentsInChildren<Button> ();
                back = buttons[1];
                back2 = buttons[0];
                play = buttons[2];
                buy = buttons[3];
                buy.onClick.AddListener(() =>
                {
                    // Only crystal-priced characters are handled here; for any other condition
                    // type the button does nothing.
                    if(availability.conditionType==ConditionType.BuyForCrystals)
                    { 
                        // There are enough crystals when the price is at most the balance; for
                        // example, a price of 500 with 800 crystals passes and leaves 300.
                        if(availability.condition <= PainServiceIntegration.instance.CurrentCloudSave.crystals)
                        {
                            PainServiceIntegration.instance.CurrentCloudSave.GetCharacter(model.data.index).bDevilUnlocked = true;
                            QAchieve.Instance.DevilUnlocked(model.data.index);
                            PainServiceIntegration.instance.CurrentCloudSave.crystals = PainServiceIntegration.instance.CurrentCloudSave.crystals - availability.condition;
                            // Hide and the reload of the preload scene wait for the save callback
                            // and run only when it reports success.
                            PainServiceIntegration.instance.Save(saveState =>
                            {
                                if (saveState)
                                {
                                    Hide();
                                    SceneManager.LoadScene("preload");
                                }
                            });
                            // The analytics event is sent right after Save is requested, without
                            // waiting for its result.
                            var char_name = SaveDataBundle.GetCurrentCharacterName(model.data.index);
                            Analytics.CustomEvent("Bought character for crystal",new Dictionary<string,object>{{"unicorn",char_name }});

                        }
                        else
                        {
                            // Not enough crystals: when the store is ready the dialog offers it
                            // with the product price, otherwise only the balance is shown.
                            if(StoreScreen.instance.StoreReady)
                            {
                                string additional_info = StoreScreen.instance.getProductPrice(availability.charStoreId);
                                // An empty price string leaves the price part out of the message.
                                if (additional_info.Length > 0)
                                    additional_info = " for <color=#13FF00FF>" + additional_info + "</color>";
                                // The wording follows the balance: exactly 1 gives crystal, and
                                // any other count, including 0, gives crystals.
                                var msg = "You have <color=red>" + PainServiceIntegration.instance.CurrentCloudSave.crystals + "</color> crystal"+(PainServiceIntegration.instance.CurrentCloudSave.crystals == 1 ? string.Empty: "s")+"! Would you like to buy this character in play store " + additional_info + "?";
                                 // Yes opens the store and No only logs the decline; both answers
                                 // are recorded under the same event name.
                                 DialogManager.instance.CreateMessage(msg, () => {
                                     StoreScreen.instance.Show(); Analytics.CustomEvent("Offer to visit store", new Dictionary<string, object> { { "result", "accepted" } }); 
                                 }, () => { Analytics.CustomEvent("Offer to visit store", new Dictionary<string, object> { { "result", "declined" } }); }
                                 ,true,false);
                            }
                            else
                           {

                                var msg = "You have <color=red>" + PainServiceIntegration.instance.CurrentCloudSave.crystals + "</color> crystal"+(PainServiceIntegration.instance.CurrentCloudSave.crystals == 1 ? string.Empty : "s");
                                // No callbacks and hideNo set to true, so the dialog only offers
                                // dismissal.
                                DialogManager.instance.CreateMessage(msg, null, null, true, true);
                            
                           }
                        }
                    }
                });

				// LoadScene shows the cover with a tip before the main scene load starts; this
				// panel is hidden afterwards.
				play.onClick.AddListener (() => {
					GameObject.Find("Main").transform.gameObject.SetActive(false);
                    LoadScene("main");
                    transform.GetChild(0).gameObject.SetActive(false);
                });
                // Both back buttons only hide the panel; the model and availability stay as the
                // last Show set them.
                back.onClick.AddListener(() => {
                    transform.GetChild(0).gameObject.SetActive(false);
                });
                back2.onClick.AddListener(() => {
                    transform.GetChild(0).gameObject.SetActive(false);
                });

                // Runs after the button lookup because GetComponentsInChildren without
                // includeInactive skips inactive objects; the panel then stays hidden until Show.
                transform.GetChild(0).gameObject.SetActive(false);
		}
		/// <summary>
		/// Writes one value into the row called name under stats, using the row's second child as
		/// the value block. Rich text is on only for highlighted values, so plain values are shown
		/// literally.
		/// </summary>
		void SetViewData(Transform stats,string name,string value)
		{
				var stat = stats.Find (name);
				var value_block = stat.GetChild (1);
				var text = value_block.GetComponentInChildren<Text> ();
				if (GetValueColorByCharIndex(name))
				{
					text.text = colorGreenStart + value + colorGreenEnd;
					text.supportRichText = true;
				}
				else
				{
					text.text = value;
					text.supportRichText = false;
				}
						
		}

		/// <summary>
		/// Определяет какую статистику перка выделить зеленым цветом для каждого персонажа
		/// </summary>
		bool GetValueColorByCharIndex(string _stat)
		{
			// Each character index from 0 to 9 highlights the two stats its perk icons raise in
			// Show. For example, index 6 highlights Shield and MagnetDuration. Any other index,
			// and ScoreMultiplier, is never highlighted.
			bool ret ;
			switch (model.data.index)
			{
				case 0:
					ret = _stat=="MagnetRadius" || _stat=="GunDuration";
					break;
				case 1:
					ret = _stat=="MagnetDuration" || _stat=="Lives";
					break;
				case 2:
					ret = _stat == "MagnetDuration" || _stat == "GunDuration";
					break;
				case 3:
					ret = _stat == "MagnetDuration" || _stat == "MagnetRadius";
					break;
				case 4:
					ret = _stat == "Lives" || _stat == "MagnetRadius";
					break;
				case 5:
					ret = _stat == "Lives" || _stat == "GunDuration";
					break;
				case 6:
					ret = _stat == "Shield" || _stat == "MagnetDuration";
					break;
				case 7:
					ret = _stat == "Shield" || _stat == "GunDuration";
					break;
				case 8:
					ret = _stat == "Shield" || _stat == "Lives";
					break;
				case 9:
					ret = _stat == "Shield" || _stat == "MagnetRadius";
					break;
				default:
					ret = false;
					break;
			}
			return ret;
		}

        /// <summary>
        /// Only the main scene gets the cover with a tip; CoverManager hides the cover again once
        /// main has loaded.
        /// </summary>
        private void LoadScene(string name)
        {
            if (name == "main")
            {
                CoverManager.instance.Show(true);
            }
            // Stops any running ShowPortraits coroutine before the scene change.
            StopAllCoroutines();
            SceneManager.LoadScene(name);
        }

				/// <summary>
				/// Called by the buy handler after a successful save; it hides the same child that
				/// the back buttons hide.
				/// </summary>
				public void Hide () {
						transform.GetChild (0).gameObject.SetActive (false);
				}

        /// <summary>
        /// Rebuilds the whole panel for one character. State "Unlock" shows the playable view,
        /// "Locked" shows the in-game unlock condition, and any other value is treated as
        /// purchasable.
        /// </summary>
        public void Show(UnicornData unicorn, string state) {
                model = new Unicorn(unicorn);

                var view = this.transform.Find("View");
                #region stats
                var stats = view.Find("Stats");
                SetViewData(stats, "Lives", model.stats.lives.ToString());
                SetViewData(stats, "Shield", model.stats.shieldCharges.ToString());
                SetViewData(stats, "MagnetRadius", model.stats.magnetRadius.ToString());
                SetViewData(stats, "MagnetDuration", model.stats.magnetDuration.ToString());
                SetViewData(stats, "GunDuration", model.stats.gunDuration.ToString());
                // scoreBonus is in hundredths, so 25 becomes +0.25x.
                SetViewData(stats, "ScoreMultiplier", "+" + (model.stats.scoreBonus / 100f).ToString("F2") + "x");
                #endregion
                var info = view.Find("Info");
                var buyInfo = view.Find("BuyInfo");

                #region perks



                var perkInfo = view.Find("PerkInfo");

                // Each name must exist under PerkInfo, otherwise Find returns null and reading
                // .gameObject throws.
                PerkGun = perkInfo.Find("PerkGun").gameObject;
                PerkMagnetDuration = perkInfo.Find("PerkMagnetDuration").gameObject;
                PerkShieldIncrease = perkInfo.Find("PerkShieldIncrease").gameObject;
                PerkShieldSpawn = perkInfo.Find("PerkShieldSpawn").gameObject;
                PerkLiveIncrease = perkInfo.Find("PerkLiveIncrease").gameObject;
                PerkMagnetRadius = perkInfo.Find("PerkMagnetRadius").gameObject;
                PerkMagnetSpawn = perkInfo.Find("PerkMagnetSpawn").gameObject;
                PerkGunSpawn = perkInfo.Find("PerkGunSpawn").gameObject;
                CatMagnetSpawn = perkInfo.Find("CatMagnetSpawn").gameObject;
                CatGunnerSpawn = perkInfo.Find("CatGunnerSpawn").gameObject;
                CatScalerSpawn = perkInfo.Find("CatScalerSpawn").gameObject;
                CatRandomSpawn = perkInfo.Find("CatRandomSpawn").gameObject;

                // All icons start off so that none from the previously shown character remains.
                PerkGun.SetActive(false);
                PerkMagnetDuration.SetActive(false);
                PerkShieldIncrease.SetActive(false);
                PerkShieldSpawn.SetActive(false);
                PerkLiveIncrease.SetActive(false);
                PerkMagnetRadius.SetActive(false);
                PerkMagnetSpawn.SetActive(false);
                PerkGunSpawn.SetActive(false);
                CatMagnetSpawn.SetActive(false);
                CatGunnerSpawn.SetActive(false);
                CatScalerSpawn.SetActive(false);
                CatRandomSpawn.SetActive(false);


                // At most one spawn-bonus icon is switched on; a SpawnBonus value not listed here
                // leaves them all off.
                switch (model.stats.spawnBonus)
                {
                    case SpawnBonus.CatGunner: CatGunnerSpawn.SetActive(true);
                        break;
                    case SpawnBonus.CatMagnet: CatMagnetSpawn.SetActive(true);
                        break;
                    case SpawnBonus.CatScaler: CatScalerSpawn.SetActive(true);
                        break;
                    case SpawnBonus.Gun: PerkGunSpawn.SetActive(true);
                        break;
                    case SpawnBonus.Magnet: PerkMagnetSpawn.SetActive(true);
                        break;
                    case SpawnBonus.Shield: PerkShieldSpawn.SetActive(true);
                        break;
                    case SpawnBonus.RandomCat:  CatRandomSpawn.SetActive(true);
                        break;
                }

                // Two perk icons per character index from 0 to 9, the same pairs that
                // GetValueColorByCharIndex highlights; keep both tables in step.
                switch (model.data.index)
                {
                    case 0:
                        PerkMagnetRadius.SetActive(true);
                        PerkGun.SetActive(true);
                        break;
                    case 1:
                        PerkMagnetDuration.SetActive(true);
                        PerkLiveIncrease.SetActive(true);
                        break;
                    case 2:
                        PerkGun.SetActive(true);
                        PerkMagnetDuration.SetActive(true);
                        break;
                    case 3:
                        PerkMagnetDuration.SetActive(true);
                        PerkMagnetRadius.SetActive(true);
                        break;
                    case 4:
                        PerkMagnetRadius.SetActive(true);
                        PerkLiveIncrease.SetActive(true);
                        break;
                    case 5:
                        PerkLiveIncrease.SetActive(true);
                        PerkGun.SetActive(true);
                        break;
                    case 6:
                        PerkShieldIncrease.SetActive(true);
                        PerkMagnetDuration.SetActive(true);
                        break;
                    case 7:
                        PerkShieldIncrease.SetActive(true);
                        PerkGun.SetActive(true);
                        break;
                    case 8:
                        PerkShieldIncrease.SetActive(true);
                        PerkLiveIncrease.SetActive(true);
                        break;
                    case 9:
                        PerkShieldIncrease.SetActive(true);
                        PerkMagnetRadius.SetActive(true);
                        break;
                }




                #endregion


                var level = info.Find("Level");
                var levelText = level.GetComponentInChildren<Text>();
                levelText.text = "Level " + model.level;

                var name = info.Find("Name");
                var nameText = name.GetComponentInChildren<Text>();
                nameText.text = SaveDataBundle.GetCurrentCharacterName(model.data.index);

                var value = info.Find("Slider").Find("ValueText");
                var text = value.GetComponentInChildren<Text>();
                // Progress is measured within the current level. With 100 needed for this level,
                // 300 for the next and 160 earned, the text reads 60  /  200.
                text.text = (model.experienceOnCurrentlevel - model.experienceToCurrentLevel).ToString() + "  /  " + (model.experienceToNextLevel - model.experienceToCurrentLevel).ToString();

                var sliderObject = info.Find("Slider");
                var slider = sliderObject.GetComponentInChildren<Slider>();
                // The same ratio as the text, so the example above gives 0.3.
                slider.value =   (float)(model.experienceOnCurrentlevel - model.experienceToCurrentLevel) / (float)(model.experienceToNextLevel - model.experienceToCurrentLevel);

                var portraitRenderer = buyInfo.Find("Portraits").GetComponentInChildren<Image>();
                var nameBuyText = buyInfo.Find("Name").GetComponentInChildren<Text>();
                var infoBuyText = buyInfo.Find("Info").GetComponentInChildren<Text>();
                var infoBuyCrystals = buyInfo.Find("Crystals").GetComponentInChildren<Text>();
               

                // Cleared so the buy view shows nothing from an earlier character until
                // ShowPortraits fills it.
                infoBuyText.text = infoBuyCrystals.text = string.Empty;
                nameBuyText.text = string.Empty;

                // Switches between the play view (info, stats and play button) and the buy view;
                // each branch below sets the buy button separately.
                System.Action<bool> ShowInfo = (isActive) =>
                {
                    buyInfo.gameObject.SetActive(!isActive);
                    info.gameObject.SetActive(isActive);
                    stats.gameObject.SetActive(isActive);
                    play.gameObject.SetActive(isActive);
                };
                // Unlocked characters skip the availability lookup and the portrait animation.
                if (state == "Unlock")
                {
                    ShowInfo(true);
                    buy.gameObject.SetActive(false);
                }
                else
                {
                    showPortraits = true;
                // Read first on this path because the buy handler and ShowPortraits both depend on
                // it.
                availability = PainServiceIntegration.instance.CurrentCloudSave.validateAvailability(model.data.index);

                 ShowInfo(false);
                // Fully transparent so the portrait stays invisible until ShowPortraits starts.
                portraitRenderer.color = new Color(0,0,0,0);
                    // "Locked" means the character unlocks through play, so there is nothing to
                    // buy.
                    var unlocksInGame = state == "Locked";
                    if (unlocksInGame)
                    { 
                        buy.gameObject.SetActive(false);
                    }
                else
                {
                if(StoreScreen.instance.StoreReady)
                    {  
                        // Bought either as its own store product or through char_all; the
                        // character is then shown as playable, without the animation.
                        if (StoreScreen.instance.validatePurchase(availability.charStoreId) || StoreScreen.instance.validatePurchase("char_all"))
                        {
                            ShowInfo(true);
                            buy.gameObject.SetActive(false);
                            showPortraits = false;
                        }
                        else
                        {
                            buy.gameObject.SetActive(true);
                        }

                    }
                    else
                    {
                        // With the store not ready, the button still appears so the crystal
                        // purchase stays available.
                        buy.gameObject.SetActive(true);
                    }
                            
                }
                    if (showPortraits)
                {
                    // Each other portrait is shown for 0.06 seconds of real time.
                    StartCoroutine(ShowPortraits(portraitRenderer, 0.06f, nameBuyText, infoBuyText, infoBuyCrystals, unlocksInGame));

                }



                }
                    // The panel is activated last, after every child has been set up.
                    transform.GetChild(0).gameObject.SetActive(true);

        }
    /// <summary>
    /// Built in ShowPortraits only to turn the most experienced entry's experience into a level.
    /// </summary>
    Unicorn tempUnicorn;
        /// <summary>
        /// Runs on real time, so Time.timeScale does not affect it, and fills the buy texts from
        /// the current model and availability once the flicker ends.
        /// </summary>
        protected IEnumerator ShowPortraits(Image portraitRenderer, float wait, Text nameBuyText, Text infoBuyText, Text infoBuyCrystals, bool unlocksInGame)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            portraitRenderer.color = new Color(1, 1, 1, 0.5f);
            // Skips the shown character, so with 10 portraits and index 3 it shows 9 frames, about
            // 0.54 seconds at 0.06 seconds each.
            for (var i = 0; i < portraits.Length; i++)
            {
                if (i != model.data.index)
                {
                    portraitRenderer.sprite = portraits[i];
                    yield return new WaitForSecondsRealtime(wait);
                }
            }
            // Settles on full colour and the shown character's own portrait.
            portraitRenderer.color = Color.white;
            portraitRenderer.sprite = portraits[model.data.index];
            nameBuyText.text = SaveDataBundle.GetCurrentCharacterName(model.data.index);

            if (unlocksInGame)
            {
                var condition = string.Empty;
                // BeatScore shows the target and the player's best score; any other in-game
                // condition is treated as a level target on another character.
                if (availability.conditionType == ConditionType.BeatScore)
                {
                    condition = "<color=#13FF00FF>beating a highscore of " + availability.condition + " </color>!";
                    infoBuyCrystals.text = "Currently your best score is <color=yellow>" + PainServiceIntegration.instance.CurrentCloudSave.bestScore+"</color>";
                }
                else
                {
                    condition = "<color=#13FF00FF>achieving level " + availability.condition + " on any other character</color>!";
                    float _maxXP = 0;
                    int _index = 0;
                    // Finds the entry with the largest _experience. The strict comparison keeps
                    // the first of equal maxima, and index 0 is used when none is above 0.
                    for (int n = 0; n<GuiManager.instance.unics.Length;n++)
                    {
                        if (_maxXP < GuiManager.instance.unics[n]._experience)
                        {
                            _maxXP = GuiManager.instance.unics[n]._experience;
                            _index = n;
                        }
                    }
                    // The level comes from a Unicorn built on that entry's experience value.
                    tempUnicorn = new Unicorn(new UnicornData
                    {
                        experience = GuiManager.instance.unics[_index].experience
                    });
                    infoBuyCrystals.text = "Currently the most experienced unicorn is <color=yellow>" + SaveDataBundle.GetCurrentCharacterName(_index) + "</color> at level " + tempUnicorn.level;
                }
                infoBuyText.text = "<color=yellow>" + nameBuyText.text + "</color> can be unlocked by " + condition;

            }
            else
            {
                // On the purchasable path the condition value is the crystal price.
                var condition = "<color=#13FF00FF>" + availability.condition.ToString() + " </color>";
                infoBuyText.text = "Would you like to unlock <color=yellow>" + nameBuyText.text + "</color> for " + condition + " crystals?";
                infoBuyCrystals.text = "You have " + PainServiceIntegration.instance.CurrentCloudSave.crystals + " crystals";
            }
        }

}
