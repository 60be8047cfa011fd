using UnityEngine;

namespace AlveVan.InfiniteRunnerEngine
{
	/// <summary>
	/// Reads and writes the velocity of the object's Rigidbody2D.
	/// </summary>
	public class RigidbodyInterface : MonoBehaviour
	{
		public Vector3 Velocity
		{
			get
			{
				return GetComponent<Rigidbody2D>().velocity;
			}
			set
			{
				GetComponent<Rigidbody2D>().velocity = value;
			}
		}
	}
}
