/*
 * Steers the parent MovingObject toward the player while the player's magnet is active.
 */
namespace AlveVan.InfiniteRunnerEngine
{
    using UnityEngine;

    public class MagnetGuidance : Collectable
    {
        MovingObject movingObject;
        /// <summary>
        /// Zero, so the check below passes whenever the player's magnet timer is positive.
        /// </summary>
        float magnetEnds = 0;
        bool ignoreStay = false;
        void Start()
        {
            // Needs a parent transform; the MovingObject may be absent, in which case nothing is
            // steered.
            movingObject = transform.parent.gameObject.GetComponent<MovingObject>();
        }

        void OnEnable()
        {
            ignoreStay = false;
        }

        protected override void ReactOnPlayers()
        {

            if (movingObject != null && player != null && player.magnetEnds > magnetEnds)
            {
                movingObject.target = player.gameObject;
            }

        }
    }
}
