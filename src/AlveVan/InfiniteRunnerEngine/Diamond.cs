/*
 * Counts a picked-up diamond in GameManager, refreshes the HUD, plays the pickup sound and hides
 * itself.
 */
namespace AlveVan.InfiniteRunnerEngine
{
    public class Diamond : Collectable
    {
        protected override void ReactOnPlayers()
        {
            GameManager.Instance.Diamonds++;
            GUIManager.Instance.RefreshDiamonds();
            soundManager.PlayPickup();
            gameObject.SetActive(false);
        }
    }
}
