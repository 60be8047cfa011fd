using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Very simple and efficient way to move something very fast
	/// Optional variations in movement speed and rotation
	/// </summary>
	public class MovingObject : MonoBehaviour
	{
		private GameObject _target = null;
		public GameObject target
		{
			get
			{
				return _target;
			}
			set
			{
				if (_target != value)
				{
					_target = value;
				}
			}
		}

		private int snapDist = 2;
		private float speedX = 1;
		private float speedXV = 1;

		/// <summary>
		/// A random speed aplied on every instantiation. x = min value y = max value
		/// </summary>
		public Vector2 randomX;
		/// <summary>
		/// The rotation speed 
		/// </summary>
		private float rotate = 7f;
		/// <summary>
		/// Slows the movement speed with the increasing of the scale
		/// </summary>
		public bool slowBySize = false;
		/// <summary>
		/// The movement speed 
		/// </summary>
		public float Speed;
		protected Vector3 _movement;
		protected float _initialSpeed;

		protected virtual void Awake()
		{
			// Kept so OnEnable can start each reuse from the inspector speed, not the last random
			// or scaled one.
			_initialSpeed = Speed;
			speedX = Speed / 10;
			speedXV = Speed / 25;
		}
		protected virtual void OnEnable()
		{
			// Random speed
			if (randomX.x != 0)
			{
				Speed = Random.Range(randomX.x, randomX.y);
			}
			else
			{
				Speed = _initialSpeed;
			}
			if (slowBySize)
			{
				// Larger objects move slower, e.g. Speed 10 at x scale 2 gives 5.
				Speed = Speed / transform.localScale.x;
			}
			// Speed 10 gives speedX 1 for scrolling and speedXV 0.4 for the magnet pull.
			speedX = Speed / 10;
			speedXV = Speed / 25;
			// Reset so a reused object does not carry over an earlier pull.
			fraction = 0;
			target = null;
		}
        protected virtual void OnAwake()
        {
            Speed = _initialSpeed;
            fraction = 0;
            target = null;
        }
        private float fraction = 0f;
		private float _curDist;
		protected virtual void Update()
		{
			if (target == null)
			{
				if (LevelManager.Instance != null)
				{
                    _movement = speedX * LevelManager.Instance.Speed * Time.smoothDeltaTime * Vector3.left;
				}
				else
				{
                    // Falls back to a level speed of 20 when no LevelManager exists.
                    _movement = speedX * 20 * Time.smoothDeltaTime * Vector3.left;
				}
				transform.Translate(_movement, Space.World);
			}
			else
			{
				_curDist = Vector3.Distance(transform.position, target.transform.position);
				if (_curDist <= LevelManager.Instance.currentChar.stats.magnetRadius)
				{
					if (_curDist >= snapDist)
					{
						// fraction only grows, so each frame's Lerp covers a larger share of the
						// gap; at 1 it lands on the target.
						fraction += Time.smoothDeltaTime * speedXV;

					}
					else
					{
						// Inside snapDist the full Speed closes the gap quickly.
						fraction += Time.smoothDeltaTime * Speed;
					}
					transform.position = Vector3.Lerp(transform.position, target.transform.position, fraction);
					transform.Rotate(Vector3.forward, rotate);
				}
				else
				{
                    _movement = speedX * LevelManager.Instance.Speed * Time.smoothDeltaTime * Vector3.left;
					transform.Translate(_movement, Space.World);
				}
			}
		}
	}
}
