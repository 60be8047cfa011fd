/*
 * Drives the menus through their buttons, toggles and sliders and checks what they show, store and
 * print. The static Menu class holds the steps the facts share. Start boots offline with a save in
 * PlayerPrefs and then makes the network reachable so the sign-in loads that save. Loads records
 * scene names from the moment it is called. Each fact starts its own engine through Play.Boot or
 * Menu.Start, clicks by slash path, and reads texts, animator states and active children.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;
using Xunit;

/// Small steps the menu and model tests share.
static class Menu
{
	/// <summary>
	/// Each prefix ends in '/' so a child name can be appended to it; Shown and Active trim that
	/// slash before the lookup.
	/// </summary>
	public const string Main = "Canvas/GuiManager/Main/", Chars = "Canvas/CharScreen/", Board = "Canvas/LeaderBoardManager/Panel/";

	/// Scene names as they load, from now on.
	public static List<string> Loads()
	{
		var loads = new List<string>();
		// The handler stays subscribed, so the list gets every scene loaded after this call.
		SceneManager.sceneLoaded += (scene, mode) => loads.Add(scene.name);
		return loads;
	}

	/// Boots offline, stores the save (not written to disk), then lets the sign-in go through.
	public static List<string> Start(SaveDataBundle save)
	{
		// Boot(false) leaves the network unreachable, so the sign-in waits. The save goes into
		// PlayerPrefs before reachability is turned on, so it is already there when the sign-in
		// reads it.
		Play.Boot(false);
		PlayerPrefs.SetString("save", JsonUtility.ToJson(save));
		var loads = Loads();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// At Play.Frame, 1.2 seconds is 72 frames, which the facts rely on for the sign-in and the
		// first scene loads.
		Play.Wait(1.2f);
		return loads;
	}

	/// <summary>
	/// The save held in memory; Stored reads what was last written to PlayerPrefs, so comparing the
	/// two shows whether a change was saved.
	/// </summary>
	public static SaveDataBundle Save => PainServiceIntegration.instance.CurrentCloudSave;

	public static SaveDataBundle Stored => JsonUtility.FromJson<SaveDataBundle>(PlayerPrefs.GetString("save"));

	public static string Text(string path) => Play.Get<Text>(path).text;

	/// <summary>
	/// Uses activeInHierarchy, so an object counts as hidden when any of its parents is inactive.
	/// </summary>
	public static bool Shown(string path) => Play.Find(path.TrimEnd('/')).activeInHierarchy;

	public static string State(string path) => Play.Get<Animator>(path).state;

	/// Names of the active children.
	public static string Active(string path)
	{
		var t = Play.Find(path.TrimEnd('/')).transform;
		// Checks only activeSelf, in child order, and joins the names with single spaces, as in
		// "Back2Button BackButton PlayButton".
		return string.Join(" ", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
	}

	/// Another player's best score, then the local user back.
	public static void Seed(string id, long score)
	{
		// The id and name are swapped so that ReportScore files the score under the given id, then
		// set back so later reports belong to the local user again.
		var user = (LocalUser)Social.localUser;
		string oldId = user.id, oldName = user.userName;
		user.SetUserID(id);
		user.SetUserName(id);
		Social.ReportScore(score, PainServiceIntegration.LeaderboardId, null);
		user.SetUserID(oldId);
		user.SetUserName(oldName);
	}
}

public class MenuTests
{
	[Fact]
	public void SignInWaitsForTheNetworkThenLoadsTheSave()
	{
		Play.Boot(false);
		var loads = Menu.Loads();
		// Offline, the message goes from checking, to no connection after 10 seconds, to a prompt
		// to connect 2 seconds later, with no sign-in and no scene load.
		Assert.StartsWith("Checking network accessibility\n..", Menu.Text("Login/TextMessage"));
		Play.Wait(10);
		Assert.Contains("No network connection", Menu.Text("Login/TextMessage"));
		Play.Wait(2);
		Assert.StartsWith("\nPlease connect to the internet.", Menu.Text("Login/TextMessage"));
		Assert.False(Social.localUser.authenticated);
		Assert.Empty(loads);

		// Once the network is reachable, the stored save with 7 crystals becomes the current save
		// within 11 seconds, and "init" is the first scene loaded.
		PlayerPrefs.SetString("save", JsonUtility.ToJson(new SaveDataBundle { crystals = 7 }));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Play.Wait(11);
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(7, Menu.Save.crystals);
		Assert.Equal("init", loads.First());
	}

	[Fact]
	public void StartUpAppliesStoredSettingsWithoutSaving()
	{
		var loads = Menu.Start(new SaveDataBundle { isMusicOn = false, isSoundOn = false, renderScale = 0.8f });
		Assert.True(SoundManager.instance.music.mute);
		Assert.True(SoundManager.instance.effects.mute);
		// 1536 by 864 is the 1920 by 1080 screen scaled by the stored 0.8.
		Assert.Equal((1536, 864), (Screen.width, Screen.height));
		// Applying the stored settings at start writes nothing to the save file.
		Assert.False(File.Exists(PlayerPrefs.FilePath));
		Assert.Equal(new[] { "init", "preload" }, loads);

		// Re-seeding with the config's randomSeed must repeat the number just drawn, so the
		// generator had been seeded with that seed and not drawn from since.
		int drawn = UnityEngine.Random.Range(0, int.MaxValue);
		UnityEngine.Random.InitState(SettingsManager.instance.configAsset.randomSeed);
		Assert.Equal(UnityEngine.Random.Range(0, int.MaxValue), drawn);
	}

	[Fact]
	public void MainMenuButtonsDoTheirJobs()
	{
		Play.Boot();
		// The animator states show character 0 unlocked, character 1 locked behind a condition,
		// and character 5 open to buying.
		Assert.Equal("Unlock", Menu.State(Menu.Main + "SelectUnicorn0"));
		Assert.Equal("Locked", Menu.State(Menu.Main + "SelectUnicorn1"));
		Assert.Equal("Unlockable", Menu.State(Menu.Main + "SelectUnicorn5"));
		Assert.False(Menu.Shown("Canvas/GuiManager/Loading"));

		Play.Click(Menu.Main + "ButtomCreditButton");
		Assert.True(Menu.Shown("Canvas/CreditManager/Panel"));
		Play.Click(Menu.Main + "ButtomSettingsButton");
		Assert.True(Menu.Shown("Canvas/SettingsScreen/Panel"));
		Play.Click(Menu.Main + "ButtomLeaderBoardButton");
		Assert.True(Menu.Shown(Menu.Board));
		// The achievements button prints its list, so the click's console output is checked.
		Assert.StartsWith("Achievements:", Play.Output(() => Play.Click(Menu.Main + "ButtomAchievements")));

		// ManageSave reloads the save from PlayerPrefs, so the 99 crystals written here replace
		// the current save.
		PlayerPrefs.SetString("save", JsonUtility.ToJson(new SaveDataBundle { crystals = 99 }));
		Play.Click(Menu.Main + "ManageSave");
		Assert.Equal(99, Menu.Save.crystals);

		Play.Click(Menu.Main + "GoBackButton");
		Assert.Equal("Leave the game ?", Menu.Text("Canvas/DialogManager/Panel/Message"));
		// Quitting waits for the dialog's Yes.
		Assert.False(Engine.quitRequested);
		Play.Click("Canvas/DialogManager/Panel/Yes");
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void CharacterScreenShowsStatsLockedTextAndOffersTheStore()
	{
		// 40000 experience is level 3: level 2 starts at 10000 and spans 20000, so 30000 starts
		// level 3, which leaves 10000 of the next 30000, a slider value of 1/3.
		Menu.Start(new SaveDataBundle { sparkle = { experience = 40000 } });
		Play.Click(Menu.Main + "SelectUnicorn0");
		var view = Menu.Chars + "View/";
		Assert.Equal("3", Menu.Text(view + "Stats/Lives/Value"));
		// Values that perks raise are wrapped in a rich-text colour; lives stay plain.
		Assert.Equal("<color=#00FF2CFF>6</color>", Menu.Text(view + "Stats/MagnetRadius/Value"));
		Assert.Equal("<color=#00FF2CFF>10</color>", Menu.Text(view + "Stats/GunDuration/Value"));
		Assert.Equal("PerkGun PerkMagnetRadius PerkGunSpawn", Menu.Active(view + "PerkInfo"));
		Assert.Equal("Level 3", Menu.Text(view + "Info/Level"));
		Assert.Equal("10000  /  30000", Menu.Text(view + "Info/Slider/ValueText"));
		Assert.Equal(1 / 3f, Play.Get<Slider>(view + "Info/Slider").value, 3);
		Assert.Equal("Back2Button BackButton PlayButton", Menu.Active(Menu.Chars + "Panel"));

		Play.Click(Menu.Main + "SelectUnicorn1");
		// The condition text is empty right after the click and is filled 0.8 seconds later. A
		// locked character gets no Play button.
		Assert.Equal("", Menu.Text(view + "BuyInfo/Info"));
		Play.Wait(0.8f);
		Assert.Equal("<color=yellow>Rainbow</color> can be unlocked by <color=#13FF00FF>beating a highscore of 2000 </color>!", Menu.Text(view + "BuyInfo/Info"));
		Assert.Equal("Back2Button BackButton", Menu.Active(Menu.Chars + "Panel"));

		Play.Click(Menu.Main + "SelectUnicorn5");
		// With 0 crystals, Buy opens an offer to visit the store; Yes prints the analytics result
		// and opens the store panel.
		Play.Click(Menu.Chars + "Panel/BuyButton");
		Assert.Equal(0, Menu.Save.crystals);
		Assert.StartsWith("You have <color=red>0</color> crystals! Would you like to buy", Menu.Text("Canvas/DialogManager/Panel/Message"));
		Assert.Contains("Offer to visit store {result=accepted}", Play.Output(() => Play.Click("Canvas/DialogManager/Panel/Yes")));
		Assert.True(Menu.Shown("Canvas/StoreScreen/Panel"));

		Play.Click(Menu.Main + "SelectUnicorn0");
		// Play loads the run, so a GameManager root exists and the character panel is hidden.
		Play.Click(Menu.Chars + "Panel/PlayButton");
		Assert.NotNull(Play.Find("GameManager"));
		Assert.False(Menu.Shown(Menu.Chars + "Panel"));
	}

	[Fact]
	public void SettingsTogglesAreStoredAndCloseSendsTheEvent()
	{
		Play.Boot();
		Play.Click(Menu.Main + "ButtomSettingsButton");
		string item = "Canvas/SettingsScreen/View/VGroup/SettingsItem";
		Toggle Toggle(string name) => Play.Get<Toggle>(item + name + "/Toggle");
		// Music, sound and blood start on, and FPS starts off.
		Assert.True(Toggle("Music").isOn && Toggle("Sound").isOn && Toggle("Blood").isOn && !Toggle("FPS").isOn);

		// Each toggle change is written to PlayerPrefs at once, which Menu.Stored reads back.
		Toggle("Music").isOn = false;
		Assert.False(Menu.Stored.isMusicOn);
		Toggle("Sound").isOn = false;
		Assert.False(Menu.Stored.isSoundOn);
		Toggle("FPS").isOn = true;
		Assert.True(Menu.Stored.isFpsOn);
		Toggle("Blood").isOn = false;
		Assert.False(Menu.Stored.isBloodOn);

		// The settings event goes out only on close and carries all four toggles and the render
		// scale.
		var output = Play.Output(() => Play.Click("Canvas/SettingsScreen/Panel/BackButton"));
		Assert.Contains("Analytics: Settings {music=False, sound=False, fps=True, blood=False, screenRenderScale=1}", output);
		Assert.False(Menu.Shown("Canvas/SettingsScreen/Panel"));
	}

	[Fact]
	public void DialogCallsItsCallbacksAndHides()
	{
		Play.Boot();
		var dialog = DialogManager.instance;
		int yes = 0, no = 0;
		string panel = "Canvas/DialogManager/Panel/";
		// Yes calls the first callback, and No or Close calls the second; each click hides the
		// panel.
		void Open(bool neutral, bool hideNo) => dialog.CreateMessage("Sure?", () => yes++, () => no++, neutral, hideNo);

		Open(true, false);
		Assert.Equal("Sure?", Menu.Text(panel + "Message"));
		Assert.Same(dialog.neutralSprite, Play.Get<Image>(panel + "BackHolo").sprite);
		Assert.Equal(dialog.neutralColor, Play.Get<Image>(panel + "CanvasFrontShine/HeaderShine").color);
		Play.Click(panel + "Yes");
		Assert.Equal((1, 0), (yes, no));
		Assert.False(Menu.Shown(panel));

		Open(true, false);
		Play.Click(panel + "No");
		Assert.Equal((1, 1), (yes, no));
		Assert.False(Menu.Shown(panel));

		// With neutral false the dialog takes the negative sprite and colour, and hideNo hides the
		// No button.
		Open(false, true);
		Assert.False(Menu.Shown(panel + "No"));
		Assert.Same(dialog.negativeSprite, Play.Get<Image>(panel + "BackHolo").sprite);
		Assert.Equal(dialog.negativeColor, Play.Get<Image>(panel + "CanvasFrontShine/HeaderShine").color);
		Play.Click(panel + "Close");
		Assert.Equal((1, 2), (yes, no));
		Assert.False(Menu.Shown(panel));

		// A Yes callback that opens a new message leaves the panel shown with the new text, so the
		// click's hide does not come after its callback.
		dialog.CreateMessage("Sure?", () => dialog.CreateMessage("Done", null, null), null);
		Play.Click(panel + "Yes");
		Assert.True(Menu.Shown(panel));
		Assert.Equal("Done", Menu.Text(panel + "Message"));
	}

	[Fact]
	public void CreditsOpenAndClose()
	{
		Play.Boot();
		Assert.False(Menu.Shown("Canvas/CreditManager/Panel"));
		Assert.Contains("Analytics: View CreditManager", Play.Output(() => Play.Click(Menu.Main + "ButtomCreditButton")));
		Assert.True(Menu.Shown("Canvas/CreditManager/Panel"));
		Play.Click("Canvas/CreditManager/Panel/Close");
		Assert.False(Menu.Shown("Canvas/CreditManager/Panel"));
	}

	[Fact]
	public void LeaderboardFillsRowsHighlightsThePlayerAndShowsWifi()
	{
		Play.Boot();
		// Scores of 300, then the local 200, then 100 rank as 1, 2 and 3. Only the local player's
		// row is in the Start state.
		Menu.Seed("ann", 300);
		Menu.Seed("bob", 100);
		PainServiceIntegration.instance.ReportScore(200, null);
		Play.Click(Menu.Main + "ButtomLeaderBoardButton");
		Assert.Equal(("1.", "ann", "300"), (Menu.Text(Menu.Board + "Row0/Position"), Menu.Text(Menu.Board + "Row0/Entry/Name"), Menu.Text(Menu.Board + "Row0/Entry/Score")));
		Assert.Equal(("2.", Social.localUser.userName, "200"), (Menu.Text(Menu.Board + "Row1/Position"), Menu.Text(Menu.Board + "Row1/Entry/Name"), Menu.Text(Menu.Board + "Row1/Entry/Score")));
		Assert.Equal("3.", Menu.Text(Menu.Board + "Row2/Position"));
		Assert.Equal(("Stop", "Start", "Stop"), (Menu.State(Menu.Board + "Row0"), Menu.State(Menu.Board + "Row1"), Menu.State(Menu.Board + "Row2")));
		Assert.Equal("On", Menu.State(Menu.Board + "Wifi"));

		Play.Click(Menu.Board + "Close");
		// With the network off, the request reports wifi=False and the Wifi animator shows Off.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Contains("Leaderboard requested {wifi=False}", Play.Output(() => Play.Click(Menu.Main + "ButtomLeaderBoardButton")));
		Assert.Equal("Off", Menu.State(Menu.Board + "Wifi"));
	}

	[Fact]
	public void CoverShowsATipUntilTheSceneLoads()
	{
		Play.Boot();
		Assert.False(Menu.Shown("Canvas/CoverManager/Cover"));
		Play.Click(Menu.Main + "SelectUnicorn0");
		// onClick is invoked directly, skipping Play.Click's frame, so the cover can be seen
		// before a frame finishes the load.
		Play.Get<Button>(Menu.Chars + "Panel/PlayButton").onClick.Invoke();
		Assert.True(Menu.Shown("Canvas/CoverManager/Cover/Tuts"));
		Assert.NotEmpty(Menu.Text("Canvas/CoverManager/Cover/Tuts/Text"));
		Engine.RunFrame(Play.Frame);
		Assert.False(Menu.Shown("Canvas/CoverManager/Cover"));
	}

	[Fact]
	public void StoreIconOpensTheStoreWhileAStoreCharacterIsLocked()
	{
		Play.Boot();
		Play.Click("Canvas/MainMenuStore/Icon");
		Assert.True(Menu.Shown("Canvas/StoreScreen/Panel"));
		Play.Click("Canvas/StoreScreen/Panel/Close");
		Assert.False(Menu.Shown("Canvas/StoreScreen/Panel"));

		// Once these four characters are marked unlocked, the icon click no longer opens the
		// store.
		foreach (var character in new[] { Menu.Save.skelleton, Menu.Save.megacron, Menu.Save.terocron, Menu.Save.devil })
			character.bDevilUnlocked = true;
		Play.Click("Canvas/MainMenuStore/Icon");
		Assert.False(Menu.Shown("Canvas/StoreScreen/Panel"));
	}

	[Fact]
	public void SoundSettingMutesObjectsAndUnmutesThem()
	{
		// With the sound setting off, both the run's Sounds/Audio source and the manager's effects
		// are muted, and turning the toggle on unmutes both without a frame in between.
		Menu.Start(new SaveDataBundle { isSoundOn = false });
		Play.Click(Menu.Main + "SelectUnicorn0");
		Play.Click(Menu.Chars + "Panel/PlayButton");
		Play.Wait(0.1f);
		Assert.True(Play.Get<AudioSource>("Sounds/Audio").mute);
		Assert.True(SoundManager.instance.effects.mute);

		SettingsScreen.instance.Show();
		var sound = Play.Get<Toggle>("Canvas/SettingsScreen/View/VGroup/SettingsItemSound/Toggle");
		sound.isOn = true;
		Assert.False(Play.Get<AudioSource>("Sounds/Audio").mute);
		Assert.False(SoundManager.instance.effects.mute);
	}

	[Fact]
	public void HeaderShowsThePlayersName()
	{
		// The name is set before the sign-in completes, and both the header and its shadow show
		// it.
		Play.Boot(false);
		((LocalUser)Social.localUser).SetUserName("Ann");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Play.Wait(1.2f);
		Assert.Equal(("Ann", "Ann"), (Menu.Text(Menu.Chars + "View/Header/UserName"), Menu.Text(Menu.Chars + "View/Header/UserNameShadow")));
	}
}
