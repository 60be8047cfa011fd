using UnityEngine.UI;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// The game over screen's speed-up button.
	/// </summary>
	public class CustomButton : Button
	{
	}
}
