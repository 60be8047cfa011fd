/*
 * Checks the save and character rules, partly on bare objects and partly through the booted game.
 * It covers level thresholds, a new save's defaults and unlock conditions, saving and reloading,
 * leaderboard rows, buying, the render scale slider, achievement counters and a store grant. Facts
 * that need the game start it with Play.Boot or Menu.Start and read results back through Menu.
 */
using System.Linq;
using Assets.scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ModelTests
{
	[Fact]
	public void UnicornLevelsAtThresholdsAndTheTop()
	{
		Unicorn At(int experience) => new Unicorn(new UnicornData { experience = experience });
		// Level 2 starts at exactly 10000; at that point 0 of its 20000 span is done and 20000 is
		// left.
		Assert.Equal(1, At(9999).level);
		Assert.Equal(2, At(10000).level);
		Assert.Equal(2, At(10001).level);
		var second = At(10000);
		Assert.Equal((0, 20000, 20000), (second.sliderCurrent, second.sliderToNext, second.experienceLeftNextLevel));

		// Level 10 is the top, already reached at 450000. Past it the slider shows full at 90000
		// of 90000, with nothing left.
		var top = At(500000);
		Assert.Equal(10, top.level);
		Assert.Equal(10, At(450000).level);
		Assert.Equal((90000, 90000), (top.sliderCurrent, top.sliderToNext));
		Assert.Equal(0, top.experienceLeftNextLevel);
	}

	[Fact]
	public void AvailabilityRulesAndANewSavesDefaults()
	{
		var save = new SaveDataBundle();
		Assert.Equal((0L, 0L, true, true, true, false, 1f), (save.crystals, save.bestScore, save.isMusicOn, save.isSoundOn, save.isBloodOn, save.isFpsOn, save.renderScale));
		// In a new save only the first of the ten characters is unlocked, and the indexes run from
		// 0 to 9.
		Assert.Equal(new[] { true, false, false, false, false, false, false, false, false, false }, save.GetAllChars().Select(c => c.bDevilUnlocked));
		Assert.Equal(Enumerable.Range(0, 10), save.GetAllChars().Select(c => c.index));
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i == 0), Enumerable.Range(0, 10).Select(i => save.validateAvailability(i).isAvailable));

		// Character 1 needs a best score of at least 2000; 1999 is not enough.
		save.bestScore = 1999;
		Assert.False(save.validateAvailability(1).isAvailable);
		save.bestScore = 2000;
		Assert.True(save.validateAvailability(1).isAvailable);

		// Character 2 depends on character 1's (rainbow's) experience reaching 30000, not on
		// stardust's.
		save.stardust.experience = 30000;
		Assert.False(save.validateAvailability(2).isAvailable);
		save.rainbow.experience = 29999;
		Assert.False(save.validateAvailability(2).isAvailable);
		save.rainbow.experience = 30000;
		Assert.True(save.validateAvailability(2).isAvailable);

		// Character 5 is bought with crystals, so it becomes available only once frost is marked
		// unlocked.
		Assert.Equal(ConditionType.BuyForCrystals, save.validateAvailability(5).conditionType);
		Assert.True(save.validateAvailabilityByCrystal(5));
		Assert.False(save.validateAvailabilityByCrystal(1));
		save.frost.bDevilUnlocked = true;
		Assert.True(save.validateAvailability(5).isAvailable);
	}

	[Fact]
	public void SaveIsStoredAndReadBackOnANewStart()
	{
		Play.Boot();
		var save = Menu.Save;
		save.crystals = 12;
		save.frost.experience = 30000;
		save.isFpsOn = true;
		// Save writes the save out. A reset engine and a fresh login scene then read it back as a
		// new object with the same values, index included.
		PainServiceIntegration.instance.Save();

		Engine.Reset();
		SceneManager.LoadScene("login");
		Engine.RunFrame(0);
		Play.Wait(0.1f);
		Assert.NotSame(save, Menu.Save);
		Assert.Equal((12L, 30000, true, 5), (Menu.Save.crystals, Menu.Save.frost.experience, Menu.Save.isFpsOn, Menu.Save.frost.index));
	}

	[Fact]
	public void LeaderboardWithFewResultsAndThePlayerBeyondTheRows()
	{
		Play.Boot();
		// With a single score, only Row0 is shown, and it is the player's.
		PainServiceIntegration.instance.ReportScore(5, null);
		Play.Click(Menu.Main + "ButtomLeaderBoardButton");
		Assert.Equal("Close Wifi Row0", Menu.Active(Menu.Board));
		Assert.Equal("Start", Menu.State(Menu.Board + "Row0"));

		// Ten seeded scores from 100 to 1000 push the player's 5 to 11th. The last row, Row9, then
		// shows the player at "11." instead of 10th, while Row8 keeps "9.". Two more seeds make it
		// "13.".
		for (int i = 1; i <= 10; i++)
			Menu.Seed("p" + i, 100 * i);
		var output = Play.Output(() => Play.Click(Menu.Main + "ButtomLeaderBoardButton"));
		Assert.Contains("Leaderboard requested {wifi=True}", output);
		Assert.Equal(("11.", Social.localUser.userName, "5"), (Menu.Text(Menu.Board + "Row9/Position"), Menu.Text(Menu.Board + "Row9/Entry/Name"), Menu.Text(Menu.Board + "Row9/Entry/Score")));
		Assert.Equal("Start", Menu.State(Menu.Board + "Row9"));
		Assert.Equal("9.", Menu.Text(Menu.Board + "Row8/Position"));
		Assert.Equal("Stop", Menu.State(Menu.Board + "Row0"));

		Menu.Seed("p11", 1100);
		Menu.Seed("p12", 1200);
		Play.Click(Menu.Main + "ButtomLeaderBoardButton");
		Assert.Equal("13.", Menu.Text(Menu.Board + "Row9/Position"));
		Assert.Equal("Start", Menu.State(Menu.Board + "Row9"));
	}

	[Fact]
	public void BuyingAtExactlyThePrice()
	{
		// 500 crystals exactly pays for Frost. The purchase leaves 0 crystals in memory and in
		// PlayerPrefs, closes the panel, and reports the unlock achievement with 5 appended to its
		// id.
		Menu.Start(new SaveDataBundle { crystals = 500 });
		Play.Click(Menu.Main + "SelectUnicorn5");
		var output = Play.Output(() => Play.Click(Menu.Chars + "Panel/BuyButton"));
		Assert.Contains("Analytics: Bought character for crystal {unicorn=Frost}", output);
		Assert.Equal(0, Menu.Save.crystals);
		Assert.True(Menu.Save.frost.bDevilUnlocked);
		Assert.Equal((0L, true), (Menu.Stored.crystals, Menu.Stored.frost.bDevilUnlocked));
		Assert.False(Menu.Shown(Menu.Chars + "Panel"));
		Assert.Equal("Unlock", Menu.State(Menu.Main + "SelectUnicorn5"));
		Assert.Contains(QAchieve.CharacterUnlockedId + 5, Play.Output(Social.ShowAchievementsUI));
	}

	[Fact]
	public void SettingsSliderScalesOnlyOnClose()
	{
		Play.Boot();
		Play.Click(Menu.Main + "ButtomSettingsButton");
		string slider = "Canvas/SettingsScreen/View/VGroup/SettingsItemRender/Container/Slider";
		// A slider value of 3 shows 80% and stores 0.8 at once, but the screen stays 1920 wide
		// until the settings close, when it becomes 1536 by 864.
		Play.Get<Slider>(slider).value = 3;
		Assert.Equal("80%", Menu.Text(slider + "/ValueText"));
		Assert.Equal(0.8f, Menu.Stored.renderScale);
		Assert.Equal(1920, Screen.width);
		Play.Click("Canvas/SettingsScreen/Panel/BackButton");
		Assert.Equal((1536, 864), (Screen.width, Screen.height));

		Play.Click(Menu.Main + "ButtomSettingsButton");
		Assert.Equal(3, Play.Get<Slider>(slider).value);
	}

	[Fact]
	public void AchievementReportedWhenItsCounterReachesItsCount()
	{
		Play.Boot();
		var feats = new QAchieve();
		// Each counter is raised to one below its goal, and nothing is reported until it reaches
		// the goal.
		for (int i = 1; i < QAchieve.ObstaclesOnSingleLifeGoal; i++)
			feats.obstaclesOnSingleLife++;
		for (int i = 1; i < QAchieve.ObstaclesDestroyedWithShieldGoal; i++)
			feats.obstaclesDestroyedWithShield++;
		Assert.Equal("Achievements: \n", Play.Output(Social.ShowAchievementsUI));
		feats.obstaclesOnSingleLife++;
		feats.obstaclesDestroyedWithShield++;
		Assert.Equal("Achievements: " + QAchieve.ObstaclesOnSingleLifeId + ", " + QAchieve.ObstaclesDestroyedWithShieldId, Play.Output(Social.ShowAchievementsUI).Trim());
	}

	[Fact]
	public void StoreAnswersUnpaidAndAGrantUnlocks()
	{
		Play.Boot();
		Play.Click(Menu.Main + "SelectUnicorn9");
		Assert.True(Menu.Shown(Menu.Chars + "Panel/BuyButton"));
		// The grant makes ManageSave show character 9 as unlocked. The finally block revokes it
		// even when an assertion fails, so the grant does not outlast this fact.
		Billing.Store.Grant("char_devil");
		try
		{
			Play.Click(Menu.Main + "ManageSave");
			Assert.Equal("Unlock", Menu.State(Menu.Main + "SelectUnicorn9"));
			Play.Click(Menu.Main + "SelectUnicorn9");
			Assert.Equal("Back2Button BackButton PlayButton", Menu.Active(Menu.Chars + "Panel"));
			Assert.True(Menu.Shown(Menu.Chars + "View/Stats"));
		}
		finally
		{
			Billing.Store.Revoke("char_devil");
		}
	}
}
