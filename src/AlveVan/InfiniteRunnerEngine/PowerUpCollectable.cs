namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Marks a collectable as a power-up.
	/// </summary>
	public interface PowerUpCollectable
	{
	}
}
