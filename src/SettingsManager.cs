/*
 * Applies player settings held in the current cloud save and persists them. Each setter writes its
 * value into the save but calls Save only while allowSave is true, so callers that replay stored
 * values switch it off first. OnAwake restores resolution, music, sound and render scale from the
 * save, seeds Random from the config asset and then loads the "preload" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SettingsManager : BaseManager
{
	private int initialScreenWidth;

	private int initialScreenHeight;

	[HideInInspector]
	public ConfigAsset configAsset;

	public static SettingsManager instance;

    public bool allowSave;

	private SoundCheck[] sources;

	protected override void OnAwake ()
	{
		// Captures the native screen size once, so later scales are taken from it and not from an
		// already scaled resolution.
		if (initialScreenWidth == 0)
		{
			initialScreenWidth = Screen.width;
			initialScreenHeight = Screen.height;
		}
		UpdatedScale (PainServiceIntegration.instance.CurrentCloudSave.renderScale);

        instance = this;

        configAsset = Resources.Load<ConfigAsset>("ConfigAsset");

            // Saving is off while the stored values are replayed, since they already match the
            // save.
            instance.allowSave = false;

            EnableMusic(PainServiceIntegration.instance.CurrentCloudSave.isMusicOn);
            EnableSound(PainServiceIntegration.instance.CurrentCloudSave.isSoundOn);

            RenderScale(PainServiceIntegration.instance.CurrentCloudSave.renderScale);

            instance.allowSave = true;


        // Seeding from the config makes Random sequences repeat from run to run.
        UnityEngine.Random.InitState(configAsset.randomSeed);

        SceneManager.LoadScene("preload");
	}


	public void RenderBlood(bool enable)
	{
		PainServiceIntegration.instance.CurrentCloudSave.isBloodOn = enable;

		if(!allowSave)
		{
			return;
		}

		PainServiceIntegration.instance.Save();
	}

	public void EnableMusic(bool enable)
	{
		PainServiceIntegration.instance.CurrentCloudSave.isMusicOn = enable;

		SoundManager.instance.Music(enable);

		if(!allowSave)
		{
			return;
		}

		PainServiceIntegration.instance.Save();
	}

	public void EnableSound(bool enable)
	{
		PainServiceIntegration.instance.CurrentCloudSave.isSoundOn = enable;

		SoundManager.instance.Sound(enable);

		if(!allowSave)
		{
			return;
		}

		PainServiceIntegration.instance.Save();

		// Sound sources are refreshed only on a call that saves; with allowSave false this step is
		// skipped.
		sources = FindObjectsOfType<SoundCheck> ();

		for (int i = 0; i < sources.Length; i++) {
			sources [i].CheckAudio ();
		}
	}

	public void EnableFPS(bool enable)
	{
		PainServiceIntegration.instance.CurrentCloudSave.isFpsOn = enable;

		if(!allowSave)
		{
			return;
		}

		PainServiceIntegration.instance.Save();
	}

	public void RenderScale(float scale)
	{
		PainServiceIntegration.instance.CurrentCloudSave.renderScale = scale;

		if(!allowSave)
		{
			return;
		}

		PainServiceIntegration.instance.Save();
	}

	public void UpdatedScale(float scale)
	{
		// Scale multiplies the captured size; for example, 1920x1080 at 0.8 gives 1536x864, set
		// full screen. RenderScale only stores the value, while this method applies it.
		int width =  (int)(initialScreenWidth * scale);
		int height = (int)(initialScreenHeight * scale);
		Screen.SetResolution (width, height, true);
	}
}
