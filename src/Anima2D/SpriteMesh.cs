/*
 * Asset that serializes a sprite, a shared mesh and shared materials, exposing each through a
 * read-only property, with a stored API version beside the api_version constant.
 */
using UnityEngine;

namespace Anima2D
{	
	public class SpriteMesh : ScriptableObject 
	{
		public const int api_version = 3;
		
		[SerializeField] [HideInInspector] int m_ApiVersion;
		
		/// <summary>
		/// Lets data saved under the old field name sprite still load into this field.
		/// </summary>
		[SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("sprite")] Sprite m_Sprite;
		
		[SerializeField] Mesh m_SharedMesh;
		
		[SerializeField] Material[] m_SharedMaterials;

		public Sprite sprite
		{
			get { return m_Sprite; }
		}

		public Mesh sharedMesh
		{
			get { return m_SharedMesh; }
		}

		public Material[] sharedMaterials
		{
			get { return m_SharedMaterials; }
		}
	}
}
