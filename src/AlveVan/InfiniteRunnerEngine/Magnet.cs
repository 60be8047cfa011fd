/*
 * Power-up pickup that plays a sound, sets the player's magnet timer from the current character's
 * stats, then hides itself.
 */
namespace AlveVan.InfiniteRunnerEngine
{
    using UnityEngine;

    public class Magnet : Collectable, PowerUpCollectable
    {


        protected override void ReactOnPlayers()
        {
            soundManager.PlayPickup();
            // Both the remaining time and its maximum get the same duration, so the timer starts
            // full.
            player.magnetEnds = LevelManager.Instance.currentChar.stats.magnetDuration;
            player.magnetEndsMax = LevelManager.Instance.currentChar.stats.magnetDuration;
            gameObject.SetActive(false);


        }
    }
}
