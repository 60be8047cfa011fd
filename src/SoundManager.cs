using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource music;
	public AudioSource effects;
	public AudioClip pickup, shieldHit, characterDestroy;

	void Awake()
	{
		instance = this;
	}

	public void Music(bool on)
	{
		music.mute = !on;
	}

	public void Sound(bool on)
	{
		effects.mute = !on;
	}

	public void PlayPickup()
	{
		Play(pickup);
	}

	public void PlayShieldHit()
	{
		Play(shieldHit);
	}

	public void PlayCharacterDestroy()
	{
		Play(characterDestroy);
	}

	/// <summary>
	/// The one PlayableCharacter or a Collectable adds when the scene has no SoundManager object has
	/// no sources and plays nothing.
	/// </summary>
	void Play(AudioClip clip)
	{
		if (effects != null)
		{
			effects.PlayOneShot(clip);
		}
	}
}
