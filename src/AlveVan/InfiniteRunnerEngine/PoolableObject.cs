using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// An object that can get pooled using an ObjectPooler. 
	/// This component lets you set how long the object stays active (lifetime) once it gets spawned. 
	/// </summary>
	public class PoolableObject : MonoBehaviour 
	{
		/// <summary>
		/// Duration in seconds before the object becomes inactive - 0 means infinite lifetime
		/// </summary>
		public float LifeTime;
		/// <summary>
		/// Disables the gameobject
		/// </summary>
		public virtual void Destroy()
		{
            // Only deactivates, leaving the object for the pooler to reuse.
            gameObject.SetActive(false);
		}

		protected virtual void OnEnable() 
		{
			if (LifeTime > 0 )
			{
				// Calls this class's Destroy by name; a LifeTime of 0 never expires.
				Invoke("Destroy" , LifeTime );
			}
		}
		protected virtual void OnDisable()
		{
			// Drops any pending Destroy so an early-returned object is not switched off during its
			// next use.
			CancelInvoke();
		}
	}	
}
