/*
 * Holds a serialized list of Pose assets on a component, hidden from the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Anima2D
{	
	public class PoseManager : MonoBehaviour 
	{
		[SerializeField]
		[HideInInspector]
		List<Pose> m_Poses;
	}
}
