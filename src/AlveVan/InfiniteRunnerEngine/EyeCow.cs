using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// A boss's eye: loses health while a laser stays on it, and is destroyed at none.
	/// </summary>
	public class EyeCow : MonoBehaviour
	{
		public float health = 100;

		protected Animator animator;

		protected virtual void Awake()
		{
			animator = GetComponent<Animator>();
		}

		public virtual void EyeExplode(float damageMod)
		{
			health -= damageMod;
			animator.SetBool("Hit", true);
			if (health <= 0)
			{
				Destroy(gameObject);
			}
		}

		public virtual void EyeStopExplode()
		{
			animator.SetBool("Hit", false);
		}
	}
}
