/*
 * Drives the runner's in-game HUD and its game over sequence through one scene-wide instance
 * reached by Instance. During play, GameManager values are formatted into the points, diamonds and
 * lives texts. Power-up timers are shown as radial fills that hide themselves near zero.
 * SetGameOverScreen works out the run's experience, bonus score and crystals, writes them into the
 * cloud save, saves, reports the score and starts ShowExp. ShowExp then replays those numbers on
 * the game over screen step by step, with every wait scaled by waitMult so that HurryUp can
 * collapse the rest of the animation.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Add this class to a GameManager in your scene and it'll manage references to your in game GUI
	/// </summary>
	public class GUIManager : MonoBehaviour
    {
		/// <summary>
		/// Animator fired with the "Play" trigger each time ShowUnicornStatsChanges shows a stat
		/// gain.
		/// </summary>
		public Animator statIncrease;

		/// A reference to the pause screen, which will be activated/inactivated on pause
		public GameObject PauseScreen;
		/// A reference to the game over screen, which will be diplayed once the game is over
		public GameObject GameOverScreen;
		/// <summary>
		/// Hidden while the game over screen is shown, and shown again when that screen is hidden.
		/// </summary>
		public GameObject InputCanvas;

		[Space(10)]
		/// A reference to the text component that will display the remaining lives
		public Text HeartsText;
		/// <summary>
		/// Scales every wait in ShowExp. At 1 the tally plays at normal pace; at 0, which HurryUp
		/// sets, each remaining wait is zero-length. It is reset to 1 at each game over.
		/// </summary>
		private float waitMult = 1f;

		/// A reference to the text component that will display the points
		public Text PointsText;

		/// A reference to the text component that will display the diamonds
		public Text DiamondsText;

		public Text StatBonusText;
		public Text CountdownText;

		/// A reference to the fader, used at the level's start & end
		public Image Fader;
		public Image StatBonusImage;

		/// A reference to the shield time indicator image, a radial image used to chart the remaining time before the character's shield vanishes
		public Image ShieldTime;
		/// A reference to the magnet time indicator image, a radial image used to chart the remaining time before the character's magnet vanishes
		public Image MagnetTime;
		/// A reference to the gun time indicator image, a radial image used to chart the remaining time before the character's gun gets deactivated
		public Image GunTime;
		/// A reference to the cat time indicator image, a radial image used to chart the remaining cat power-up time
		public Image CatTime;
		/// A reference to the slow motion time indicator image, a radial image used to chart the remaining slow motion time
		public Image SlowMoTime;
		/// <summary>
		/// Shows the character picked by the save's selected index into Portraits.
		/// </summary>
		public Image Portrait;
		/// <summary>
		/// Indexed both by character index in Initialize and by position in
		/// GuiManager.instance.unics in ShowExp, so its order must fit both.
		/// </summary>
		public Sprite[] Portraits;
		/// <summary>
		/// ShowExp expects the six icons in this order: lives, shield charges, magnet radius,
		/// magnet duration, gun duration, score bonus.
		/// </summary>
		public Sprite[] StatIcons;
		/// <summary>
		/// Enabled only while ShowExp steps through score bonuses, showing the character whose
		/// bonus is being added.
		/// </summary>
		public Image ScorePortrait;
		/// <summary>
		/// Plays the same role as ScorePortrait, for the experience multiplier steps.
		/// </summary>
		public Image MultPortrait;

		/// <summary>
		/// Hidden by HurryUp and again when the experience bar animation finishes.
		/// </summary>
		public CustomButton speedUpButton;

		/// the singleton pattern
		protected static GUIManager _instance;

		/// <summary>
		/// Turned on by SetGameOverScreen and never turned off in this class.
		/// </summary>
		public GameObject gameOverParticles;

		/// <summary>
		/// Updates the specified image.
		/// </summary>
		private void UpdateImageTime(Image image, float value)
		{
			// The fill is written even when the image is then hidden, so it stays in step with the
			// value. A value at or below 0.01, or NaN (such as from a 0/0 ratio), hides the
			// indicator instead of drawing an empty or broken ring.
			image.fillAmount = value;
			if (float.IsNaN (value) || value <= 0.01f) 
			{
				image.gameObject.SetActive (false);
			} 
			else 
			{
				image.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// The five wrappers share UpdateImageTime. InitializeLives passes 0 to each of them, so
		/// every indicator starts hidden.
		/// </summary>
		public void UpdateCatTime (float value)
		{
			UpdateImageTime (CatTime, value);
		}

		public void UpdateShieldTime (float value)
		{
			UpdateImageTime (ShieldTime, value);
		}

		public void UpdateMagnetTime (float value)
		{
			UpdateImageTime (MagnetTime, value);
		}

		public void UpdateGunTime (float value)
		{
			UpdateImageTime (GunTime, value);
		}

		public void UpdateSlowMoTime (float value)
		{
			UpdateImageTime (SlowMoTime, value);
		}

		/// <summary>
		/// Null until a GUIManager's Awake runs; if there are several instances, the last one to
		/// wake is returned.
		/// </summary>
		public static GUIManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// On awake, we initialize our instance.
		/// </summary>
		public void Awake()
		{
			_instance=this;
		}

		/// <summary>
		/// Use this to initialize the various GUI elements
		/// </summary>
		public virtual void Initialize()
		{
			QAchieve.Instance = null;
			// These texts are filled from GameManager, so GameManager.Instance must exist before
			// this runs.
			RefreshPoints();
			RefreshDiamonds();
			InitializeLives();
			// The saved character index must fall within Portraits, or this line throws.
			Portrait.sprite = Portraits [PainServiceIntegration.instance.CurrentCloudSave.lastSlectedCharIndex];
			CountdownText.enabled = false;
		}

		/// <summary>
		/// Initializes the lives and displays their amount.
		/// </summary>
		public virtual void InitializeLives()
		{
			UpdateShieldTime (0);
			UpdateMagnetTime (0);
			UpdateGunTime (0);
			UpdateCatTime (0);
			UpdateSlowMoTime (0);
			// "D3" pads the count to three digits, so 3 lives shows as "003".
			HeartsText.text=GameManager.Instance.CurrentLives.ToString("D3");
		}

		public virtual void SetPause(bool state)
		{
			PauseScreen.SetActive(state);
		}

		public virtual void SetCountdownActive(bool state)
		{
			// Lets a scene with no countdown text call this without effect.
			if (CountdownText == null)
			{
				return;
			}
			CountdownText.enabled = state;
		}

		public virtual void SetCountdownText(string newText)
		{
			if (CountdownText == null)
			{
				return;
			}
			CountdownText.text = newText;
		}

		/// <summary>
		/// Displays (or hides) the game over screen.
		/// </summary>
		public virtual void SetGameOverScreen(bool state, bool rewardedAd)
		{
			InputCanvas.SetActive (!state);
			GameOverScreen.SetActive(state);
			LeaderBoardList.instance.Show();
			gameOverParticles.SetActive (true);
			// The run earns ten experience per point, so 1,234 points give 12,340.
			int scoreExp = (int)(GameManager.Instance.Points * 10f);

			// These lookups depend on the screen's second child holding Info/Slider/ValueText and
			// Info/Name. If those are renamed or reordered, Find returns null.
			Slider gameoverUnicornExpSlider = GameOverScreen.transform.GetChild (1).Find ("Info").Find ("Slider").GetComponentInChildren<Slider> ();
			Text gameoverUnicornExpSliderText = GameOverScreen.transform.GetChild (1).Find ("Info").Find ("Slider").Find ("ValueText").GetComponentInChildren<Text> ();
			Text gameoverUnicornName = GameOverScreen.transform.GetChild (1).Find ("Info").Find ("Name").GetComponentInChildren<Text> ();
			gameoverUnicornName.text = SaveDataBundle.GetCurrentCharacterName (LevelManager.Instance.currentChar.data.index);

			// Counts the characters whose bDevilUnlocked flag is set, then doubles the count for a
			// rewarded ad. Example: two unlocked characters and an ad give 2 × 2 = 4, so 12,340
			// base experience becomes 49,360. With no unlocked character the count stays 0, and so
			// does rawExpForCurrentPlay.
			int expMultiBonus = 0;
			{
				for (int i = 0; i < GuiManager.instance.unics.Length; i++)
				{
					if(GuiManager.instance.unics[i].bDevilUnlocked)
					{
						expMultiBonus++;
					}
				}
			}
			int expForAd = 1;
			if(rewardedAd)
			{
				expForAd = 2;
			}
			expMultiBonus *= expForAd;

			int rawExpForCurrentPlay = scoreExp * expMultiBonus;

			// Reset here so that a HurryUp from an earlier game over does not skip this animation.
			waitMult = 1f;
			{
				// The arguments are evaluated now, so ShowExp receives the character's experience
				// from before this run's gain is added below. It animates the bar starting from
				// that point.
				StartCoroutine (ShowExp (0.02f, 50, scoreExp, gameoverUnicornExpSlider, 
					gameoverUnicornExpSliderText, expMultiBonus, rawExpForCurrentPlay, LevelManager.Instance.currentChar.data.experience,  expForAd, GameManager.Instance.Diamonds
					));
			}
			// Sums every character's scoreBonus as a fraction. Bonuses of 10 and 20 give 0.3, so
			// 1,000 points become 1,000 + 300 = 1,300.
			float totalBonus = 0;
			{
				Unicorn unic;
				for (int i = 0; i < GuiManager.instance.unics.Length; i++)
				{
					
					unic = new Unicorn(new UnicornData{experience = GuiManager.instance.unics[i].experience});	
					totalBonus += unic.stats.scoreBonus/100f;
				}
			}
			Int64 bestScoreStart = GameManager.Instance.Points;
			Int64 bestScoreGain = (Int64)(bestScoreStart * totalBonus);
			Int64 bestScoreTotal = bestScoreGain + bestScoreStart;
			// Read before the save is updated; otherwise the comparison below could never find a
			// new best.
			Int64 previousBestScore = PainServiceIntegration.instance.CurrentCloudSave.bestScore;
			// Crystals are doubled by a rewarded ad just as experience is. ShowExp is given the
			// unmultiplied GameManager count and shows the factor separately.
			Int64 diamonds = GameManager.Instance.Diamonds * expForAd;
			if (PainServiceIntegration.instance.CurrentCloudSave.bestScore < bestScoreTotal)
			{
				PainServiceIntegration.instance.CurrentCloudSave.bestScore = bestScoreTotal;
			}
			PainServiceIntegration.instance.CurrentCloudSave.crystals += diamonds;
			LevelManager.Instance.currentChar.data.experience += rawExpForCurrentPlay;
			// Refresh recomputes the character from its new experience before the save is written.
			LevelManager.Instance.currentChar.Refresh ();
			PainServiceIntegration.instance.Save (null);



			// The score is reported only when it beats the old best. The leaderboard is refreshed
			// after a successful report so that it includes the new score; otherwise it is
			// refreshed straight away.
			if (previousBestScore < bestScoreTotal)
			{
				PainServiceIntegration.instance.ReportScore (bestScoreTotal, (bool scoreReportSuccess) => 
					{ 
						if (scoreReportSuccess) LeaderBoardList.instance.PopulateLeaderBoard (); 
					});
			}
			else
			{
				LeaderBoardList.instance.PopulateLeaderBoard ();
			}

			// custom analytics
			Analytics.CustomEvent("Game over", new Dictionary<string, object>
			{
				{"unicorn", SaveDataBundle.GetCurrentCharacterName (LevelManager.Instance.currentChar.data.index)},
				{"score", bestScoreTotal},
				{"diamonds", diamonds},
			});

		}

		/// <summary>
		/// Skips ahead in ShowExp. With waitMult at 0, every later wait is zero-length and the next
		/// experience segment is drawn in a single step.
		/// </summary>
		public void HurryUp()
		{
			if (waitMult != 0f) 
			{
				waitMult = 0f;
			}
			speedUpButton.gameObject.SetActive (false);
		}

		/// <summary>
		/// Plays the game over tally in this order: level and bar, base score, each character's
		/// score bonus, crystals with the ad factor, final score, base experience, the
		/// unlocked-character multiplier, then the bar filling level by level with stat gains. Here
		/// exp is the base experience, expMulti the combined multiplier, bonusExp the total to add,
		/// and initExp the character's experience before the run.
		/// </summary>
		private IEnumerator ShowExp(float waitTime, float increments, int exp, Slider slider, Text sliderText, int expMulti, int bonusExp, int initExp, int expForAd, long diamonds)
		{
			yield return new WaitForSeconds(0.3f * waitMult);
			// unicStart keeps the starting stats so that each level-up can show gains against
			// them, while unic advances as experience is added.
			Unicorn unicStart = new Unicorn (new UnicornData{experience = initExp});
			Unicorn unic = new Unicorn (new UnicornData{experience = initExp});

			Text level = GameOverScreen.transform.GetChild (1).Find ("Info").Find ("Level").GetComponent<Text> ();
			level.text = "Level " + unic.level;

			Text expValue = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Exp").Find("Value").GetComponent<Text>();
			Text expMult = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Exp").Find("Mult").GetComponent<Text>();
			Text scoreValue = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Score").Find("Value").GetComponent<Text>();
			Text scoreMult = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Score").Find("Mult").GetComponent<Text>();
			Text crystalValue = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Crystals").Find("Value").GetComponent<Text>();
			Text crystalMult = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("Crystals").Find("Mult").GetComponent<Text>();
			crystalMult.text = string.Empty;
			Text resultScoreValue = GameOverScreen.transform.GetChild (1).Find ("Stats").Find ("ResultScore").Find("Value").GetComponent<Text>();

			crystalValue.text = diamonds.ToString();

			float textWait = 0.1f;
			Int64 points = GameManager.Instance.Points;
			Int64 bonusPoints = 0;
			Int64 resultPoints = 0;

			slider.value = (float)unic.sliderCurrent/(float)unic.sliderToNext;
			sliderText.text = unic.sliderCurrent + "  /  " + unic.sliderToNext;
			yield return new WaitForSeconds(textWait * waitMult);
			scoreValue.text = points.ToString();
			yield return new WaitForSeconds(textWait * waitMult);

			float bonus = 0;
			// bonus grows with each character that has a positive scoreBonus, so the texts show a
			// running total. Portraits uses the same index i as unics.
			ScorePortrait.enabled = true;
			for (int i = 0; i < GuiManager.instance.unics.Length; i++)
			{
				Unicorn tempUnicorn = new Unicorn (new UnicornData{experience = GuiManager.instance.unics[i].experience});
				if(tempUnicorn.stats.scoreBonus > 0)
				{
					bonus += tempUnicorn.stats.scoreBonus/100f;
					scoreMult.text = "+" + bonus.ToString("F2")+"X";
					bonusPoints = (Int64)(points * bonus);
					scoreValue.text = points + " + " + bonusPoints;
					resultPoints = bonusPoints + points;
					resultScoreValue.text = resultPoints.ToString();
					ScorePortrait.sprite = Portraits[i];
					yield return new WaitForSeconds(textWait * 3 * waitMult);
				}
			}
			ScorePortrait.enabled = false;
			// Recomputed after the loop so that resultPoints is correct even when no character has
			// a score bonus.
			bonusPoints = (Int64)(points * bonus);
			resultPoints = bonusPoints + points;
			if(expForAd > 1)
			{
				crystalMult.text = "AD BONUS";
				yield return new WaitForSeconds(textWait * 6 * waitMult);

				crystalMult.text = "X" + expForAd;
				yield return new WaitForSeconds(textWait * waitMult);
			}
			yield return new WaitForSeconds(textWait * waitMult);
			resultScoreValue.text = resultPoints.ToString();
			yield return new WaitForSeconds(textWait * waitMult);

			expValue.text = exp.ToString();
			yield return new WaitForSeconds(textWait * waitMult);

			// A multiplier of 1 (one unlocked character and no ad) skips the multiplier steps.
			if(expMulti > 1)
			{
				int expMultX = 0;
				MultPortrait.enabled = true;
				for (int i = 0; i < GuiManager.instance.unics.Length; i++)
				{
					if(GuiManager.instance.unics[i].bDevilUnlocked)
					{
						MultPortrait.sprite = Portraits[i];
						expMultX ++;
						expMult.text = "X" + expMultX;
						yield return new WaitForSeconds(textWait * 3 * waitMult);
					}
				}
				if(expForAd > 1)
				{
					expMult.text = "AD BONUS";
					yield return new WaitForSeconds(textWait * 6 * waitMult);

					expMult.text = "X" + expMulti;
					yield return new WaitForSeconds(textWait * waitMult);
				}
				MultPortrait.enabled = false;
			}

			if(expMulti > 1 || expForAd > 1)
			{
				yield return new WaitForSeconds(textWait * waitMult);
			}

			int unicLevel = unic.level;
			int expOnThisLevel = 0;
			int expDif = 0;
			// When experienceLeftNextLevel is already 0, the bar is not animated and the speed-up
			// button is left as it is.
			if(unic.experienceLeftNextLevel != 0)
			{
				do 
				{
					// Each pass fills at most the rest of the current level. When the experience
					// to add exceeds what the level still needs, expDif goes negative, the bar
					// fills from sliderCurrent to sliderToNext, and bonusExp drops by that amount
					// for the next pass. Example: 300 left on the level and 500 to add gives -200,
					// so the loop runs again.
					expDif = unic.experienceLeftNextLevel - bonusExp;
					if(expDif < 0)
					{
						expOnThisLevel = unic.sliderToNext - unic.sliderCurrent;
					}
					else
					{
						expOnThisLevel = bonusExp;
					}
					if (waitMult == 0f) 
					{
						increments = 1;
					}
					// The step count is the share of a full bar times increments. For example, 500
					// of a 1,000 bar with 50 increments gives 25 steps of 20. With waitMult at 0,
					// increments is 1, so this rounds to 0 or 1 step.
					float _incrementX = (float)expOnThisLevel/(float)unic.sliderToNext;
					_incrementX = Mathf.Round(_incrementX * increments);
					float inc = expOnThisLevel/_incrementX;
					float _exp = unic.sliderCurrent;
					for(int i = 0; i < _incrementX;i++)
					{
						yield return new WaitForSeconds(waitTime * waitMult);
						slider.value = _exp/ unic.sliderToNext;
						sliderText.text = (int)_exp + "  /  " + unic.sliderToNext;
						_exp+=inc;
					}
					// Sets the exact end value after the steps, so the bar still lands on the
					// right figure despite rounding in the step count or a count of zero.
					slider.value = (float)(expOnThisLevel + unic.sliderCurrent)/(float)unic.sliderToNext;
					sliderText.text = (expOnThisLevel + unic.sliderCurrent) + "  /  " + unic.sliderToNext;
					unic.data.experience += expOnThisLevel;
					unic.Refresh();
					level.text = "Level " + unic.level;

					// Gains are measured against unicStart, so after a second level-up each shown
					// gain is the total since the tally began, not since the previous level.
					if(unicLevel != unic.level)
					{
						unicLevel = unic.level;
						yield return new WaitForSeconds(textWait * waitMult);
						float statWait = 1;
						int repeats = unic.stats.lives - unicStart.stats.lives;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[0], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
						repeats = unic.stats.shieldCharges - unicStart.stats.shieldCharges;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[1], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
						repeats = (int)unic.stats.magnetRadius - (int)unicStart.stats.magnetRadius;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[2], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
						repeats = unic.stats.magnetDuration - unicStart.stats.magnetDuration;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[3], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
						repeats = unic.stats.gunDuration - unicStart.stats.gunDuration;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[4], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
						repeats = unic.stats.scoreBonus - unicStart.stats.scoreBonus;
						if(repeats > 0)
						{
							ShowUnicornStatsChanges(StatIcons[5], repeats.ToString());
							yield return new WaitForSeconds(statWait * waitMult);
						}
					}
					bonusExp -= expOnThisLevel;
					// With no further level to fill, this forces the loop to end even if
					// experience remains.
					if(unic.experienceLeftNextLevel == 0)
					{
						expDif = 0;
					}
					yield return new WaitForSeconds(0.01f * waitMult);

				}while(expDif < 0);
				speedUpButton.gameObject.SetActive (false);
			}
			yield return new WaitForSeconds(0.3f * waitMult);

		}

		/// <summary>
		/// Retriggers the stat animation and shows the icon with "+" and the gain, for example "+
		/// 2".
		/// </summary>
		private void ShowUnicornStatsChanges(Sprite statIcon, string stat)
		{
			statIncrease.SetTrigger ("Play");
			StatBonusImage.sprite = statIcon;
			StatBonusText.text = "+ " + stat;
		}

		/// <summary>
		/// Refreshes the points display.
		/// </summary>
		public virtual void RefreshPoints()
		{
			// The custom format pads with zeros and inserts literal spaces, so 1,234 points shows
			// as "0 000 000 000 000 001 234".
			PointsText.text = GameManager.Instance.Points.ToString ("0 000 000 000 000 000 000");
		}

		/// <summary>
		/// Refreshes the diamonds display.
		/// </summary>
		public void RefreshDiamonds()
		{
			// Uses the same style, so 42 diamonds shows as "0 000 042".
			DiamondsText.text = GameManager.Instance.Diamonds.ToString("0 000 000");
		} 

		/// <summary>
		/// Fades the fader on or off
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		/// <param name="duration">Duration.</param>
		public virtual void FaderOn(bool state,float duration)
		{
			// The fader is activated in both cases. true fades it to opaque black and false to
			// fully transparent black, over duration seconds.
			Fader.gameObject.SetActive(true);
			if (state)
			{
				StartCoroutine(DerbyTools.FadeImage(Fader,duration, new Color(0f,0f,0f,1f)));
			}
			else
			{
				StartCoroutine(DerbyTools.FadeImage(Fader,duration, new Color(0f,0f,0f,0f)));
			}
		}

	}
}
