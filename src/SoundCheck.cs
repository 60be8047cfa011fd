using UnityEngine;

public class SoundCheck : MonoBehaviour
{
	/// <summary>
	/// Mutes or unmutes every AudioSource under this object, inactive ones too, from the sound setting.
	/// </summary>
	public void CheckAudio()
	{
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			source.mute = !PainServiceIntegration.instance.CurrentCloudSave.isSoundOn;
		}
	}
}
