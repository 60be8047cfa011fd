/// <summary>
/// A character's stats at a level. Every stat but spawnBonus grows with level; each character's
/// two perk stats (the ones src/CharScreen.cs highlights) get a bonus on top.
/// </summary>
public class UnicornStats
{
	static readonly string[,] perks =
	{
		{ "MagnetRadius", "GunDuration" },
		{ "MagnetDuration", "Lives" },
		{ "MagnetDuration", "GunDuration" },
		{ "MagnetDuration", "MagnetRadius" },
		{ "Lives", "MagnetRadius" },
		{ "Lives", "GunDuration" },
		{ "Shield", "MagnetDuration" },
		{ "Shield", "GunDuration" },
		{ "Shield", "Lives" },
		{ "Shield", "MagnetRadius" },
	};

	static readonly SpawnBonus[] spawnBonuses =
	{
		SpawnBonus.Gun,
		SpawnBonus.Magnet,
		SpawnBonus.CatGunner,
		SpawnBonus.CatMagnet,
		SpawnBonus.CatScaler,
		SpawnBonus.RandomCat,
		SpawnBonus.Magnet,
		SpawnBonus.Gun,
		SpawnBonus.Shield,
		SpawnBonus.RandomCat,
	};

	public int lives;
	public int shieldCharges;
	public float magnetRadius;
	public int magnetDuration;
	public int gunDuration;
	/// A percentage added to the score.
	public int scoreBonus;
	public SpawnBonus spawnBonus;

	public UnicornStats(int index, int level)
	{
		int growth = level - 1;
		lives = 3 + growth / 3 + (HasPerk(index, "Lives") ? 1 : 0);
		shieldCharges = 1 + growth / 3 + (HasPerk(index, "Shield") ? 2 : 0);
		magnetRadius = 3f + growth * 0.5f + (HasPerk(index, "MagnetRadius") ? 2f : 0f);
		magnetDuration = 5 + growth + (HasPerk(index, "MagnetDuration") ? 3 : 0);
		gunDuration = 5 + growth + (HasPerk(index, "GunDuration") ? 3 : 0);
		scoreBonus = 5 * growth;
		spawnBonus = spawnBonuses[index];
	}

	static bool HasPerk(int index, string stat)
	{
		return perks[index, 0] == stat || perks[index, 1] == stat;
	}
}
