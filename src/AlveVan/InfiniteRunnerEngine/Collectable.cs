using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Something a playable character picks up when it enters its 2D trigger.
	/// </summary>
	public abstract class Collectable : MonoBehaviour
	{
		protected PlayableCharacter player;
		protected SoundManager soundManager;

		protected virtual void Awake()
		{
			// Found as PlayableCharacter finds it, with a fallback object when there is none.
			GameObject sm = GameObject.Find("SoundManager");
			if (sm == null)
			{
				soundManager = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			else
			{
				soundManager = sm.GetComponent<SoundManager>();
			}
		}

		protected virtual void OnTriggerEnter2D(Collider2D collidingObject)
		{
			Collect(collidingObject);
		}

		protected virtual void OnTriggerStay2D(Collider2D collidingObject)
		{
			Collect(collidingObject);
		}

		protected virtual void Collect(Collider2D collidingObject)
		{
			PlayableCharacter character = collidingObject.GetComponent<PlayableCharacter>();
			if (character == null)
			{
				return;
			}
			player = character;
			ReactOnPlayers();
		}

		/// <summary>
		/// What the collectable does to the player that picked it up.
		/// </summary>
		protected abstract void ReactOnPlayers();
	}
}
