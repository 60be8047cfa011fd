/*
 * Holds the whole save as public fields for JsonUtility, with ten per-character records in index
 * order 0 to 9. Availability comes from the static Availability rule for a character, decided by
 * its condition type, and that character's own unlocked flag then overrides it to available.
 */
using Assets.scripts;

/// <summary>
/// The player's save, stored with JsonUtility: settings, crystals, best score and one
/// UnicornData per character.
/// </summary>
[System.Serializable]
public class SaveDataBundle
{
	/// <summary>
	/// Indexed by character index, in the same order as the records in GetAllChars.
	/// </summary>
	static readonly string[] names = { "Sparkle", "Rainbow", "Stardust", "Moonbeam", "Blaze", "Frost", "Skelleton", "Megacron", "Terocron", "Devil" };

	public long crystals;
	public long bestScore;
	public int lastSlectedCharIndex;
	public bool isMusicOn = true;
	public bool isSoundOn = true;
	public bool isBloodOn = true;
	public bool isFpsOn;
	public float renderScale = 1f;

	// Character 0 is free, so a new player starts with it unlocked.
	public UnicornData sparkle = new UnicornData { index = 0, bDevilUnlocked = true };
	public UnicornData rainbow = new UnicornData { index = 1 };
	public UnicornData stardust = new UnicornData { index = 2 };
	public UnicornData moonbeam = new UnicornData { index = 3 };
	public UnicornData blaze = new UnicornData { index = 4 };
	public UnicornData frost = new UnicornData { index = 5 };
	public UnicornData skelleton = new UnicornData { index = 6 };
	public UnicornData megacron = new UnicornData { index = 7 };
	public UnicornData terocron = new UnicornData { index = 8 };
	public UnicornData devil = new UnicornData { index = 9 };

	public UnicornData[] GetAllChars()
	{
		// A new array on each call, but it holds the save's own UnicornData objects, so edits
		// through it change the save; position i holds the record whose index is i.
		return new UnicornData[] { sparkle, rainbow, stardust, moonbeam, blaze, frost, skelleton, megacron, terocron, devil };
	}

	public UnicornData GetCharacter(int i)
	{
		return GetAllChars()[i];
	}

	public Availability validateAvailability(int i)
	{
		Availability availability = Availability.ForCharacter(i);
		switch (availability.conditionType)
		{
			case ConditionType.None:
				availability.isAvailable = true;
				break;
			case ConditionType.BeatScore:
				availability.isAvailable = bestScore >= availability.condition;
				break;
			case ConditionType.ReachLevel:
				// Any other character at or above the required level makes this one available; the
				// character itself never counts. Each check builds a Unicorn to work out the level
				// from experience.
				foreach (UnicornData other in GetAllChars())
				{
					if (other.index != i && new Unicorn(other).level >= availability.condition)
					{
						availability.isAvailable = true;
					}
				}
				break;
		}
		if (GetCharacter(i).bDevilUnlocked)
		{
			availability.isAvailable = true;
		}
		return availability;
	}

	public bool validateAvailabilityByCrystal(int i)
	{
		// Only tells whether the rule is a crystal purchase; crystals held and the unlocked flag
		// are not looked at.
		return Availability.ForCharacter(i).conditionType == ConditionType.BuyForCrystals;
	}

	public static string GetCurrentCharacterName(int i)
	{
		return names[i];
	}
}
