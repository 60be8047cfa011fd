/*
 * On start, mutes the AudioSources found on this object and its children when the current cloud
 * save has sound off, and does nothing if that save is unavailable.
 */
using UnityEngine;

public class AudioChecker : MonoBehaviour
{
	AudioSource[] audioSources;

	void Start ()
	{
		if (PainServiceIntegration.instance == null || PainServiceIntegration.instance.CurrentCloudSave == null) {
			return;
		}
		audioSources = this.gameObject.GetComponentsInChildren<AudioSource> ();
		if (audioSources != null && !PainServiceIntegration.instance.CurrentCloudSave.isSoundOn) {
			for (int i = 0; i < audioSources.Length; i++) {
				audioSources [i].mute = true;
			}
		}
	}
}
