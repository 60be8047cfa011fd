using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Base class for object poolers. Fills its pool on start and hands out pooled game objects.
	/// </summary>
	public class ObjectPooler : MonoBehaviour 
	{		
		public static ObjectPooler Instance;
		[HideInInspector]
		public int randomIndex = 0;

		protected virtual void Awake()
		{
			// The most recent Awake overwrites Instance.
			Instance = this;
		}
		protected virtual void Start () 
		{
            // Filled in Start so other objects have finished Awake first.
            FillObjectPool();
		}
		protected virtual void FillObjectPool()
		{

		}
		public virtual GameObject GetPooledGameObject()
		{
			return null;
		}
	}	
}
