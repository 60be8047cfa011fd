/*
 * Destroys the object once it moves far enough left along x.
 */
using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
    public class OutOfBoundsDestroy : MonoBehaviour
    {
        float _destroyLimit;
        public float DestroyDistanceBehindBounds = 5f;

        protected void Awake()
        {
            // With the default distance of 5, the limit is -(16 + 10) - 5 = -31.
            _destroyLimit = -(16 + 10) - DestroyDistanceBehindBounds;
        }

        protected virtual void FixedUpdate()
        {
            if (transform.position.x < _destroyLimit)
                Destroy(gameObject);
        }
    }
}
