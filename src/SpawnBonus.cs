/// <summary>
/// What a character starts each run with (PlayableCharacter.CheckBonus).
/// </summary>
public enum SpawnBonus
{
	None,
	CatGunner,
	CatMagnet,
	CatScaler,
	Gun,
	Magnet,
	Shield,
	RandomCat
}
