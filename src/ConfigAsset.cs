using UnityEngine;

/// <summary>
/// Game settings shipped as Resources/ConfigAsset.
/// </summary>
public class ConfigAsset : ScriptableObject
{
	public int randomSeed;
}
