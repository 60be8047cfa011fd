/*
 * Drives the runner from the menu through scripted clicks, key presses and simulated time, then
 * checks the countdown, HUD, pause, game over, saving, pickups, movement and weapons. Each test
 * begins with Start or Run. Start clicks through to the "main" scene after writing the chosen
 * character index into the cloud save. Run also waits past the countdown and returns the spawned
 * character. Tests then advance time with Play.Wait or Engine.RunFrame and cause collisions with
 * Engine.Touch and Engine.Leave. They read back GameManager state, HUD text and which children are
 * active, using the Key, Text and Shown helpers.
 */
using System.Linq;
using AlveVan.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Status = AlveVan.InfiniteRunnerEngine.GameManager.GameStatus;

/// <summary>
/// The run on the host's "main" scene, reached from the menu.
/// </summary>
public class RunTests
{
	/// From the menu to "main" with the given character; the countdown not yet started.
	internal static void Start(int index = 0)
	{
		// Boot runs first so the menu objects exist for the clicks that follow.
		Play.Boot();
		Play.Click("Canvas/GuiManager/Main/SelectUnicorn0");
		// The index is written between opening the character screen and pressing Play; Spawn shows
		// that it decides which character's add-ons appear.
		PainServiceIntegration.instance.CurrentCloudSave.lastSlectedCharIndex = index;
		Play.Click("Canvas/CharScreen/Panel/PlayButton");
	}

	/// A run past the countdown: the character that came.
	internal static PlayableCharacter Run(int index = 0)
	{
		Start(index);
		// Four seconds covers the countdown, which RunAndHud traces as "3", "2", "1" and then
		// hidden once three seconds have passed.
		Play.Wait(4);
		return Play.Get<PlayableCharacter>("Character(Clone)");
	}

	/// A key pressed for one frame, then released.
	internal static void Key(string name)
	{
		// Two frames are run so the game sees the button held and then released; Keys relies on
		// each call toggling Pause exactly once.
		Input.SetButton(name, true);
		Engine.RunFrame(Play.Frame);
		Input.SetButton(name, false);
		Engine.RunFrame(Play.Frame);
	}

	static string Text(string path) => Play.Get<Text>(path).text;

	/// <summary>
	/// Gives the active direct children in order, comma-joined, with "(Clone)" removed: an active
	/// Gun(Clone) beside an inactive Magnet(Clone) gives "Gun". Gives an empty string when none are
	/// active.
	/// </summary>
	static string Shown(Transform parent) =>
		string.Join(",", Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name.Replace("(Clone)", "")));

	[Fact]
	public void RunAndHud()
	{
		Start();
		// One frame after Start lets the countdown show its first digit.
		Engine.RunFrame(Play.Frame);
		Assert.True(Play.Get<Text>("HUD/Countdown").enabled);
		Assert.Equal("3", Text("HUD/Countdown"));
		Play.Wait(1);
		Assert.Equal("2", Text("HUD/Countdown"));
		Play.Wait(1);
		Assert.Equal("1", Text("HUD/Countdown"));
		// The character is not spawned until the countdown ends.
		Assert.DoesNotContain(Engine.Roots(), r => r.name == "Character(Clone)");
		Play.Wait(1);
		Assert.False(Play.Get<Text>("HUD/Countdown").enabled);
		Assert.Equal(Status.GameInProgress, GameManager.Instance.Status);
		Assert.Single(GameManager.Instance.CurrentPlayableCharacters);
		Assert.Equal("003", Text("HUD/Hearts"));
		// Exactly one active HUD entry may end in "Time"; Single throws if there are none or
		// several.
		Assert.Equal("GunTime", Shown(Play.Find("HUD").transform).Split(',').Single(n => n.EndsWith("Time")));
		Play.Wait(1);
		// After one second of running the score is about 20; the range allows for frame timing.
		Assert.InRange(GameManager.Instance.Points, 19, 21);
		// The zeros are digit placeholders and the spaces are literal, so 20 shows as "0 000 000
		// 000 000 000 020".
		Assert.Equal(GameManager.Instance.Points.ToString("0 000 000 000 000 000 000"), Text("HUD/Points"));

		// While paused the time scale is 0, so the one-second wait must leave the points
		// unchanged.
		GameManager.Instance.Pause();
		long points = GameManager.Instance.Points;
		Play.Wait(1);
		Assert.True(Play.Find("HUD/PauseScreen").activeSelf);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(points, GameManager.Instance.Points);
		Play.Click("HUD/PauseScreen/ResumeButton");
		Assert.False(Play.Find("HUD/PauseScreen").activeSelf);
		Assert.Equal(Status.GameInProgress, GameManager.Instance.Status);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GameOver()
	{
		var pc = Run();
		// With one life left the next obstacle hit ends the game. Keys shows that with three lives
		// it only moves to LifeLost.
		GameManager.Instance.CurrentLives = 1;
		GameManager.Instance.Points = 1500;
		GameManager.Instance.Diamonds = 7;
		// Output collects what is printed during the touch; the analytics line must carry the
		// score and diamonds set just above.
		var said = Play.Output(() => Engine.Touch(Play.Find("Obstacle"), pc.gameObject));
		Assert.Contains("Analytics: Game over {unicorn=Sparkle, score=1500, diamonds=7}", said);
		Assert.Equal(Status.GameOver, GameManager.Instance.Status);
		Assert.True(Play.Find("HUD/GameOverScreen").activeSelf);
		Assert.False(Play.Find("HUD/InputCanvas").activeSelf);
		var saved = JsonUtility.FromJson<SaveDataBundle>(PlayerPrefs.GetString("save"));
		// Best score and crystals equal the points and diamonds; experience 15000 is ten times the
		// 1500 score here.
		Assert.Equal((1500L, 7L, 15000), (saved.bestScore, saved.crystals, saved.sparkle.experience));
		Assert.Equal("1500", Text("HUD/GameOverScreen/LeaderBoardList/Rows/Row0/Entry/Score"));
		Assert.Equal("On", Play.Get<Animator>("HUD/GameOverScreen/LeaderBoardList/Status/Wifi").state);

		// Clicking speed-up hides the button and lets the result panel finish within one second.
		Play.Click("HUD/GameOverScreen/SpeedUpButton");
		Assert.False(Play.Find("HUD/GameOverScreen/SpeedUpButton").activeSelf);
		Play.Wait(1);
		Assert.Equal("Level 2", Text("HUD/GameOverScreen/Result/Info/Level"));
		Assert.Equal("5000  /  20000", Text("HUD/GameOverScreen/Result/Info/Slider/ValueText"));
		// 0.25 is the 5000 over 20000 shown in the slider's text.
		Assert.Equal(0.25f, Play.Get<Slider>("HUD/GameOverScreen/Result/Info/Slider").value);
		Assert.Equal("Play", Play.Get<Animator>("HUD/StatIncrease").state);
		Assert.Equal("+ 5", Text("HUD/StatIncrease/Text"));
	}

	[Fact]
	public void Keys()
	{
		var pc = Run();
		// The Pause key toggles: a first press pauses and shows the pause screen, a second press
		// resumes.
		Key("Pause");
		Assert.Equal(Status.Paused, GameManager.Instance.Status);
		Assert.True(Play.Find("HUD/PauseScreen").activeSelf);
		Key("Pause");
		Assert.Equal(Status.GameInProgress, GameManager.Instance.Status);
		Assert.False(Play.Find("HUD/PauseScreen").activeSelf);

		// With the default three lives a hit gives LifeLost, and hearts drop from "003" to "002".
		Engine.Touch(Play.Find("Obstacle"), pc.gameObject);
		Assert.Equal(Status.LifeLost, GameManager.Instance.Status);
		Assert.Equal("002", Text("HUD/Hearts"));
		Key("MainAction");
		Assert.Equal(Status.GameInProgress, GameManager.Instance.Status);
		// After MainAction resumes the run, the character is looked up again by name for the next
		// touch.
		pc = Play.Get<PlayableCharacter>("Character(Clone)");
		Assert.NotNull(pc);

		GameManager.Instance.CurrentLives = 1;
		Engine.Touch(Play.Find("Obstacle"), pc.gameObject);
		Assert.Equal(Status.GameOver, GameManager.Instance.Status);
		// At game over, MainAction plus one second leaves the run: the HUD root is gone and the
		// main menu panel is active.
		Key("MainAction");
		Play.Wait(1);
		Assert.DoesNotContain(Engine.Roots(), r => r.name == "HUD");
		Assert.True(Play.Find("Canvas/GuiManager/Main").activeSelf);
	}

	/// Spawns a run with the character and checks which add-ons and HUD timers its bonus shows.
	static PlayableCharacter Spawn(int index, string addOns, string timer)
	{
		var pc = Run(index);
		// Every character has nine children. The add-on pattern is anchored, so the active set
		// must match it whole.
		Assert.Equal(9, pc.transform.childCount);
		Assert.Matches("^" + addOns + "$", Shown(pc.transform));
		// Only HUD entries ending in "Time" are compared, and the timer must be the only one
		// active.
		Assert.Equal(timer, string.Join(",", Shown(Play.Find("HUD").transform).Split(',').Where(n => n.EndsWith("Time"))));
		return pc;
	}

	[Fact]
	public void Character()
	{
		Spawn(1, "Magnet", "MagnetTime");
		Spawn(2, "GunnerCat", "CatTime");
		Spawn(3, "HookerCat", "CatTime");
		Spawn(4, "ScalerCat", "CatTime");
		// Index 5 accepts any one cat add-on.
		Spawn(5, @"\w+Cat", "CatTime");
		var pc = Spawn(0, @"Gun\d?", "GunTime");
		// Shown gives the gun's name without "(Clone)", so it is added back to find the child.
		var gun = pc.transform.Find(Shown(pc.transform) + "(Clone)");
		// After 30 seconds the gun's animator has GunEnd set while the gun is still shown; after 5
		// more the gun and its timer are hidden.
		Play.Wait(30);
		Assert.True(gun.GetComponent<Animator>().GetBool("GunEnd"));
		Assert.True(gun.gameObject.activeSelf);
		Play.Wait(5);
		Assert.False(gun.gameObject.activeSelf);
		Assert.False(Play.Find("HUD/GunTime").activeSelf);

		// The shield takes the hit: its charges end at 1, the obstacle is deactivated and the run
		// goes on.
		pc = Spawn(8, "Shield", "ShieldTime");
		var obstacle = Play.Find("Obstacle");
		Engine.Touch(obstacle, pc.gameObject);
		Assert.Equal(1, pc.shieldCharges);
		Assert.False(obstacle.activeSelf);
		Assert.Equal(Status.GameInProgress, GameManager.Instance.Status);

		var ground = Play.Find("Ground");
		Engine.Touch(pc.gameObject, ground);
		// Placed at x -2 while grounded, the character has moved right to between -1.95 and -1.8
		// after 0.1 seconds.
		pc.transform.position = new Vector3(-2, 0, 0);
		Play.Wait(0.1f);
		Assert.True(pc.GetComponent<Animator>().GetBool("Grounded"));
		Assert.InRange(pc.transform.position.x, -1.95f, -1.8f);
		Engine.Leave(pc.gameObject, ground);
		Play.Wait(0.1f);
		Assert.False(pc.GetComponent<Animator>().GetBool("Grounded"));

		// Unity objects compare false once destroyed, so Assert.False(pc) checks the kill removed
		// the character.
		LevelManager.Instance.KillCharacter(pc);
		Assert.False(pc);
		Assert.StartsWith("standard", Play.Get<Animator>("BloodExplosion(Clone)").state);
		// LifeLostAction brings back a character for the second kill. With isBloodOn false, that
		// kill leaves a VeganExplosion instead of a BloodExplosion.
		LevelManager.Instance.LifeLostAction();
		PainServiceIntegration.instance.CurrentCloudSave.isBloodOn = false;
		LevelManager.Instance.KillCharacter(Play.Get<PlayableCharacter>("Character(Clone)"));
		Assert.Contains(Engine.Roots(), r => r.name == "VeganExplosion(Clone)");
	}

	[Fact]
	public void Magnet()
	{
		var pc = Run();
		var diamond = Play.Get<MovingObject>("Diamond");
		// Without a magnet, touching the diamond's guidance trigger gives it no target.
		Engine.Touch(Play.Find("Diamond/MagnetGuidance"), pc.gameObject);
		Play.Wait(0.1f);
		Assert.Null(diamond.target);

		var pickup = Play.Find("MagnetPickup");
		Engine.Touch(pickup, pc.gameObject);
		Assert.False(pickup.activeSelf);
		Play.Wait(1);
		Assert.True(pc.transform.Find("Magnet(Clone)").gameObject.activeSelf);
		Assert.True(Play.Find("HUD/MagnetTime").activeSelf);
		// One second after the pickup, the magnet has pulled the diamond onto the character; the
		// magnet and its timer are gone five seconds later.
		Assert.True(diamond.transform.position == pc.transform.position);
		Play.Wait(5);
		Assert.False(pc.transform.Find("Magnet(Clone)").gameObject.activeSelf);
		Assert.False(Play.Find("HUD/MagnetTime").activeSelf);
	}

	[Fact]
	public void DiamondsBecomeCrystals()
	{
		var pc = Run();
		var diamond = Play.Find("Diamond");
		// A diamond touching an obstacle stays active; only the character collects it.
		Engine.Touch(diamond, Play.Find("Obstacle"));
		Assert.True(diamond.activeSelf);
		Engine.Touch(pc.gameObject, diamond);
		Assert.False(diamond.activeSelf);
		Assert.Equal("0 000 001", Text("HUD/Diamonds"));
		// Reactivating the diamond and running one physics step does not count it again. Touching
		// in reverse order then still collects it.
		diamond.SetActive(true);
		Engine.RunFrame(Time.fixedDeltaTime);
		Assert.Equal(1, GameManager.Instance.Diamonds);
		Engine.Touch(diamond, pc.gameObject);
		Assert.Equal("0 000 002", Text("HUD/Diamonds"));

		GameManager.Instance.CurrentLives = 1;
		Engine.Touch(Play.Find("Obstacle"), pc.gameObject);
		// Ending the game saves both collected diamonds as crystals.
		Assert.Equal(2, JsonUtility.FromJson<SaveDataBundle>(PlayerPrefs.GetString("save")).crystals);
	}

	[Fact]
	public void MovingAndLeaving()
	{
		Run();
		var rock = Play.Find("Rock");
		// At x -30.9 the rock survives one frame but is destroyed within 0.05 seconds.
		rock.transform.position = new Vector3(-30.9f, 0, 0);
		Engine.RunFrame(Play.Frame);
		Assert.True(rock);
		Play.Wait(0.05f);
		Assert.False(rock);

		var obstacle = Play.Find("Obstacle");
		float x = obstacle.transform.position.x;
		Play.Wait(0.5f);
		// At default speed the obstacle moves 5 units left in 0.5 seconds.
		Assert.Equal(x - 5, obstacle.transform.position.x, 0.1f);
		var moving = obstacle.GetComponent<MovingObject>();
		moving.randomX = new Vector2(8, 12);
		moving.slowBySize = true;
		obstacle.transform.localScale = new Vector3(2, 2, 2);
		// Toggling the obstacle re-picks its speed. With randomX 8 to 12, slowBySize and scale 2,
		// the speed lands in 4 to 6, half the range.
		obstacle.SetActive(false);
		obstacle.SetActive(true);
		Assert.InRange(moving.Speed, 4, 6);
		x = obstacle.transform.position.x;
		Play.Wait(1);
		Assert.Equal(x - moving.Speed, obstacle.transform.position.x, 0.1f);
		Play.Wait(6);
		Assert.False(obstacle.activeSelf);
		// A passed obstacle is deactivated near x -31 and counts toward obstaclesOnSingleLife.
		Assert.InRange(obstacle.transform.position.x, -31.3f, -31);
		Assert.Equal(1, QAchieve.Instance.obstaclesOnSingleLife);

		var pickup = Play.Find("MagnetPickup");
		pickup.transform.position = new Vector3(30, 0, 0);
		pickup.SetActive(true);
		// A pickup placed at x 30 is still active after 4.9 seconds and gone by 5.1.
		Play.Wait(4.9f);
		Assert.True(pickup.activeSelf);
		Play.Wait(0.2f);
		Assert.False(pickup.activeSelf);
	}

	[Fact]
	public void Laser()
	{
		Run();
		var laser = Play.Find("Laser");
		var obstacle = Play.Find("Obstacle");
		Engine.Touch(laser, obstacle);
		Assert.False(obstacle.activeSelf);

		var eye = Play.Get<EyeCow>("Eye");
		var hit = eye.GetComponent<Animator>();
		// Health falls only while the laser touches the eye: about 50 after one second, unchanged
		// after Leave, and the eye is destroyed after 1.1 more seconds of contact. Hit follows
		// contact.
		Engine.Touch(laser, eye.gameObject);
		Play.Wait(1);
		Assert.InRange(eye.health, 48, 52);
		Assert.True(hit.GetBool("Hit"));
		Engine.Leave(laser, eye.gameObject);
		float health = eye.health;
		Play.Wait(0.5f);
		Assert.Equal(health, eye.health);
		Assert.False(hit.GetBool("Hit"));
		Engine.Touch(laser, eye.gameObject);
		Play.Wait(1.1f);
		Assert.False(eye);
	}

	[Fact]
	public void CatGunner()
	{
		var pc = Run(2);
		var cat = pc.transform.Find("GunnerCat(Clone)").GetComponent<CatWithPistol>();
		var hand = cat.rightHand.GetComponent<Animator>();
		var obstacle = Play.Find("Obstacle");
		// The obstacle's movement is disabled so only the test places it.
		obstacle.GetComponent<MovingObject>().enabled = false;
		obstacle.transform.position = new Vector3(12, 0, 0);
		Engine.Touch(cat.gameObject, obstacle);
		Play.Wait(0.2f);
		// With the obstacle at x 12 the hand stays in "Stop"; moved to (4, 4, 0), the hand starts.
		Assert.Equal("Stop", hand.state);
		obstacle.transform.position = new Vector3(4, 4, 0);
		Play.Wait(0.2f);
		Assert.Equal("Start", hand.state);
		// The hand aims along a unit vector in 3-4-5 proportions, and a negative y scale flips the
		// shoulder.
		Assert.Equal("(0.60, 0.80, 0.00)", cat.rightHand.right.ToString());
		Assert.True(cat.rightShoulder.localScale.y < 0);

		// Leaving the trigger stops the hand and resets the shoulder scale and the hand direction.
		Engine.Leave(cat.gameObject, obstacle);
		Play.Wait(1);
		Assert.Equal("Stop", hand.state);
		Assert.True(cat.rightShoulder.localScale == Vector3.one);
		Assert.True(cat.rightHand.right == Vector3.right);
	}
}
