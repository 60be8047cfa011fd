using AlveVan.InfiniteRunnerEngine;

/// <summary>
/// A sidekick cat that a playable character switches on by spawn bonus.
/// </summary>
public class CatWithPistol : CatGunner
{
	public PlayableCharacter player;
}
