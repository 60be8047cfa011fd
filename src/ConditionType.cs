namespace Assets.scripts
{
	/// <summary>
	/// How a character is unlocked. None is the free character.
	/// </summary>
	public enum ConditionType
	{
		None,
		BuyForCrystals,
		BeatScore,
		ReachLevel
	}
}
