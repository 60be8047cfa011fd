using AlveVan.InfiniteRunnerEngine;

/// <summary>
/// A sidekick cat that a playable character switches on by spawn bonus.
/// </summary>
public class CatWithScaleGun : CatGunner
{
	public PlayableCharacter player;
}
