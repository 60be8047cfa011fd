using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// A part of an obstacle: a shield charge or a life lost when a playable character enters it.
	/// </summary>
	public class ObstaclePart : MonoBehaviour
	{
		protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
		{
			PlayableCharacter player = collidingObject.GetComponent<PlayableCharacter>();
			if (player == null)
			{
				return;
			}
			if (player.shieldCharges > 0)
			{
				player.shieldCharges--;
				explode();
			}
			else
			{
				LevelManager.Instance.KillCharacter(player);
			}
		}

		/// <summary>
		/// Blows the part up: it goes back to its pool, or is hidden.
		/// </summary>
		public virtual void explode()
		{
			PoolableObject poolableObject = GetComponent<PoolableObject>();
			if (poolableObject != null)
			{
				poolableObject.Destroy();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
