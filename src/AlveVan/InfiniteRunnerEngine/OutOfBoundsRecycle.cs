/*
 * Returns the object to its pool once it passes a left-hand x limit, optionally counting it as a
 * passed obstacle.
 */
using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
    [RequireComponent(typeof(PoolableObject))]
    public class OutOfBoundsRecycle : MonoBehaviour
    {
        PoolableObject _poolableObject;
        float _destroyLimit;
        public bool IsObstalce;
        public float DestroyDistanceBehindBounds = 5f;

        protected void Awake()
        {
            // With the default distance of 5, objects are recycled below x = -31.
            _destroyLimit = -(16 + 10) - DestroyDistanceBehindBounds;
            _poolableObject = GetComponent<PoolableObject>();
        }

        protected virtual void FixedUpdate()
        {
            if (transform.position.x < _destroyLimit)
            {
                // Increments the single-life obstacle count only for objects flagged as obstacles.
                if (IsObstalce)
                    QAchieve.Instance.obstaclesOnSingleLife++;
                _poolableObject.Destroy();
            }
        }
    }
}
