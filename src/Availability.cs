using Assets.scripts;

/// <summary>
/// How a character is unlocked, and whether the save has met it.
/// </summary>
public class Availability
{
	// The unlock rule of each character, by index: condition is crystals, a score or a level.
	static readonly Availability[] table =
	{
		new Availability { conditionType = ConditionType.None },
		new Availability { conditionType = ConditionType.BeatScore, condition = 2000 },
		new Availability { conditionType = ConditionType.ReachLevel, condition = 3 },
		new Availability { conditionType = ConditionType.BeatScore, condition = 10000 },
		new Availability { conditionType = ConditionType.ReachLevel, condition = 5 },
		new Availability { conditionType = ConditionType.BuyForCrystals, condition = 500 },
		new Availability { conditionType = ConditionType.BuyForCrystals, condition = 1000, charStoreId = "char_skelleton" },
		new Availability { conditionType = ConditionType.BuyForCrystals, condition = 1500, charStoreId = "char_megacron" },
		new Availability { conditionType = ConditionType.BuyForCrystals, condition = 2000, charStoreId = "char_terocron" },
		new Availability { conditionType = ConditionType.BuyForCrystals, condition = 3000, charStoreId = "char_devil" },
	};

	public ConditionType conditionType;
	public long condition;
	public string charStoreId = "";
	public bool isAvailable;

	public static int Count
	{
		get { return table.Length; }
	}

	public static Availability ForCharacter(int index)
	{
		return (Availability)table[index].MemberwiseClone();
	}
}
