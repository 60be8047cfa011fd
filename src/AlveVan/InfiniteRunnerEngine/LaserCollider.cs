/*
 * Reacts to 2D trigger contacts: on entry, objects tagged "Shark" that carry an ObstaclePart
 * explode, while objects tagged "Eye" take damage for as long as they overlap and are told to stop
 * when the overlap ends.
 */
namespace AlveVan.InfiniteRunnerEngine
{
    using UnityEngine;

    public class LaserCollider : MonoBehaviour
    {

        ObstaclePart target;
        EyeCow eyeTarget;

        /// <summary>
        /// Multiplier passed to EyeExplode on every stay callback.
        /// </summary>
        public float damageMod = 1f;
        protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
        {

            // Objects with other tags are ignored, as are tagged ones without an ObstaclePart.
            if (collidingObject.tag != "Shark")
                return;
            target = collidingObject.GetComponent<ObstaclePart>();

            if (target == null)
                return;
            target.explode();
        }

        /// <summary>
        /// Unity calls this on every physics step while the collider overlaps, so eye damage is
        /// applied repeatedly rather than once.
        /// </summary>
        void OnTriggerStay2D(Collider2D collidingObject)
        {
            if (collidingObject.tag != "Eye")
                return;
            eyeTarget = collidingObject.GetComponent<EyeCow>();
            eyeTarget.EyeExplode(damageMod);
        }

        void OnTriggerExit2D(Collider2D collidingObject)
        {
            if (collidingObject.tag != "Eye")
                return;
            eyeTarget = collidingObject.GetComponent<EyeCow>();
            eyeTarget.EyeStopExplode();
        }
    }
}
