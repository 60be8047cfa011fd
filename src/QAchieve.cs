/*
 * Counts feats during play and reports an achievement at 100 percent progress once a counter
 * equals its goal, once all three power flags are set together, or when a character or gun index
 * is passed in. All state sits on one shared instance, made on the first read of Instance;
 * assigning null to Instance makes the next read start from zeros.
 */
using UnityEngine;

/// <summary>
/// Tracks one run's feats and unlocks their achievements.
/// </summary>
public class QAchieve
{
	public const int ObstaclesOnSingleLifeGoal = 100;
	public const int ObstaclesDestroyedWithShieldGoal = 10;

	public const string ObstaclesOnSingleLifeId = "obstacles_on_single_life";
	public const string ObstaclesDestroyedWithShieldId = "obstacles_destroyed_with_shield";
	public const string AllPowersId = "magnet_gun_shield";
	// Followed by the character's index.
	public const string CharacterUnlockedId = "character_unlocked_";
	// Followed by the gun's index.
	public const string GunUsedId = "gun_used_";

	static QAchieve instance;

	public static QAchieve Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QAchieve();
			}
			return instance;
		}
		set { instance = value; }
	}

	int _obstaclesOnSingleLife;
	public int obstaclesOnSingleLife
	{
		get { return _obstaclesOnSingleLife; }
		set
		{
			_obstaclesOnSingleLife = value;
			// Only an exact match unlocks: a set that jumps from 99 to 101 reports nothing, and
			// setting 100 again reports again.
			if (value == ObstaclesOnSingleLifeGoal)
			{
				Unlock(ObstaclesOnSingleLifeId);
			}
		}
	}

	int _obstaclesDestroyedWithShield;
	public int obstaclesDestroyedWithShield
	{
		get { return _obstaclesDestroyedWithShield; }
		set
		{
			_obstaclesDestroyedWithShield = value;
			if (value == ObstaclesDestroyedWithShieldGoal)
			{
				Unlock(ObstaclesDestroyedWithShieldId);
			}
		}
	}

	bool _activeMagnet, _activeGun, _activeShield;

	public bool activeMagnet
	{
		get { return _activeMagnet; }
		set { _activeMagnet = value; CheckAllPowers(); }
	}

	public bool activeGun
	{
		get { return _activeGun; }
		set { _activeGun = value; CheckAllPowers(); }
	}

	public bool activeShield
	{
		get { return _activeShield; }
		set { _activeShield = value; CheckAllPowers(); }
	}

	/// <summary>
	/// Each flag setter runs this check, so the achievement is reported again whenever any flag is
	/// set while the other two are true.
	/// </summary>
	void CheckAllPowers()
	{
		if (_activeMagnet && _activeGun && _activeShield)
		{
			Unlock(AllPowersId);
		}
	}

	public void DevilUnlocked(int index)
	{
		// The index is appended as decimal text, so 3 gives character_unlocked_3.
		Unlock(CharacterUnlockedId + index);
	}

	public void ActivateGunIndex(int index)
	{
		Unlock(GunUsedId + index);
	}

	static void Unlock(string id)
	{
		// The callback ignores the result, so a failed report is not retried here.
		Social.ReportProgress(id, 100, success => { });
	}
}
