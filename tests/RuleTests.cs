/*
 * Checks the character's power-up setters and timers, the cat's firing range and the game-over
 * sums, each on the character that RunTests.Run() returns. The tests set values directly and read
 * the effect from child objects, animator states and the HUD fill images that Fill reads.
 */
using AlveVan.InfiniteRunnerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the run's jobs rest on: the character's power-up setters and timers, the cat's
/// range, and the game-over arithmetic.
/// </summary>
public class RuleTests
{
	static float Fill(string timer) => Play.Get<Image>("HUD/" + timer).fillAmount;

	[Fact]
	public void ShieldCharges()
	{
		var pc = RunTests.Run();
		var shield = pc.transform.Find("Shield(Clone)");
		var achieve = QAchieve.Instance;
		// The shield's scale follows its charges: 10 give 1.7, 7 give 1.4 and 0 give 0.7, which is
		// 0.7 plus 0.1 per charge.
		pc.shieldChargesMax = 10;
		pc.shieldCharges = 10;
		Assert.True(shield.gameObject.activeSelf);
		Assert.Equal("ActiveShield", shield.GetComponent<Animator>().state);
		Assert.Equal("(1.70, 1.70, 1.70)", shield.localScale.ToString());
		Assert.Equal(1, Fill("ShieldTime"));
		pc.shieldCharges = 9;
		Assert.Equal(1, achieve.obstaclesDestroyedWithShield);
		pc.shieldCharges = 7;
		Assert.Equal(1, achieve.obstaclesDestroyedWithShield);
		Assert.Equal("(1.40, 1.40, 1.40)", shield.localScale.ToString());
		Assert.Equal(0.7f, Fill("ShieldTime"));
		// Negative charges are clamped to 0, which hides both the shield and its HUD timer.
		pc.shieldCharges = -1;
		Assert.Equal(0, pc.shieldCharges);
		Assert.False(shield.gameObject.activeSelf);
		Assert.Equal("(0.70, 0.70, 0.70)", shield.localScale.ToString());
		Assert.False(Play.Find("HUD/ShieldTime").activeSelf);
	}

	[Fact]
	public void GunEnds()
	{
		var pc = RunTests.Run();
		var gun = pc.transform.Find("Gun" + (pc.gunIndex == 0 ? "" : pc.gunIndex.ToString()) + "(Clone)");
		var animator = gun.GetComponent<Animator>();
		// Setting 0 hides the gun. A negative value is clamped to 0, starts GunReset, and brings
		// the gun back within half a second.
		pc.gunEnds = 0;
		Assert.False(gun.gameObject.activeSelf);
		pc.gunEnds = -1;
		Assert.Equal(0, pc.gunEnds);
		Assert.Equal("GunReset", animator.state);
		Assert.True(animator.GetBool("GunReset"));
		Play.Wait(0.5f);
		Assert.True(gun.gameObject.activeSelf);

		// With 5.5 seconds left, GunEnd is still off at 0.4 s but on at 0.6 s. The gun is hidden
		// and gunEnds is 0 by 5.6 s.
		pc.gunEnds = 5.5f;
		Play.Wait(0.4f);
		Assert.False(animator.GetBool("GunEnd"));
		Play.Wait(0.2f);
		Assert.True(animator.GetBool("GunEnd"));
		Assert.True(gun.gameObject.activeSelf);
		Play.Wait(5);
		Assert.False(gun.gameObject.activeSelf);
		Assert.Equal(0, pc.gunEnds);
	}

	[Fact]
	public void MagnetAndSlowMotionTimers()
	{
		var pc = RunTests.Run();
		var magnet = pc.transform.Find("Magnet(Clone)").gameObject;
		// The negative value is clamped to 0; the magnet stays active until the next frames turn
		// it off.
		pc.magnetEnds = -3;
		Assert.Equal(0, pc.magnetEnds);
		Assert.True(magnet.activeSelf);
		Play.Wait(0.1f);
		Assert.False(magnet.activeSelf);
		pc.magnetEndsMax = 2;
		// 1 second left of a 2-second maximum, after 0.5 s, leaves 0.5 s, which is a fill of 0.25.
		pc.magnetEnds = 1;
		Play.Wait(0.5f);
		Assert.True(magnet.activeSelf);
		Assert.Equal(0.25f, Fill("MagnetTime"), 0.05f);
		Play.Wait(0.6f);
		Assert.False(magnet.activeSelf);
		Assert.False(Play.Find("HUD/MagnetTime").activeSelf);

		pc.slowMoEnds = -1;
		Assert.Equal(0, pc.slowMoEnds);
		Time.timeScale = 0.5f;
		// Time scale stays at 0.5 while slow motion lasts, and the fill reads 0.5 after a second
		// of frames. Afterwards it eases back toward 1 instead of jumping there.
		pc.slowMoEndsMax = pc.slowMoEnds = 1;
		Play.Wait(1);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(0.5f, Fill("SlowMoTime"), 0.05f);
		Play.Wait(1.2f);
		Assert.InRange(Time.timeScale, 0.51f, 0.99f);
		Play.Wait(5);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Play.Find("HUD/SlowMoTime").activeSelf);
	}

	[Fact]
	public void CatRangeBoundsExcluded()
	{
		var pc = RunTests.Run(2);
		var cat = pc.transform.Find("GunnerCat(Clone)").GetComponent<CatWithPistol>();
		var hand = cat.rightHand.GetComponent<Animator>();
		var obstacle = Play.Find("Obstacle");
		obstacle.GetComponent<MovingObject>().enabled = false;
		// Touch puts the obstacle in the cat's reach. The hand is expected to fire only when x is
		// strictly between 1 and 10, and going back to 10 stops it again.
		Engine.Touch(cat.gameObject, obstacle);
		foreach (var (x, state) in new[] { (1f, "Stop"), (10f, "Stop"), (1.01f, "Start"), (9.99f, "Start"), (10f, "Stop") })
		{
			obstacle.transform.position = new Vector3(x, 0, 0);
			Play.Wait(0.1f);
			Assert.Equal(state, hand.state);
		}
	}

	[Fact]
	public void GameOverArithmetic()
	{
		RunTests.Run();
		var save = PainServiceIntegration.instance.CurrentCloudSave;
		save.sparkle.experience = 30000;
		save.rainbow.experience = 10000;
		save.rainbow.bDevilUnlocked = true;
		// 1000 points and 3 diamonds give a score of 1150, 3 crystals and 20000 experience for
		// sparkle.
		GameManager.Instance.Points = 1000;
		GameManager.Instance.Diamonds = 3;
		var gui = GUIManager.Instance;
		Assert.Contains("score=1150, diamonds=3}", Play.Output(() => gui.SetGameOverScreen(true, false)));
		Assert.Equal((1150L, 3L, 50000), (save.bestScore, save.crystals, save.sparkle.experience));
		// Passing true as the second argument doubles the reward: 6 diamonds reported, crystals go
		// from 3 to 9, and experience rises by 40000.
		Assert.Contains("score=1150, diamonds=6}", Play.Output(() => gui.SetGameOverScreen(true, true)));
		Assert.Equal((9L, 90000), (save.crystals, save.sparkle.experience));
		// With sparkle and rainbow both marked locked, the same call adds no experience.
		save.sparkle.bDevilUnlocked = save.rainbow.bDevilUnlocked = false;
		gui.SetGameOverScreen(true, true);
		Assert.Equal(90000, save.sparkle.experience);
	}
}
