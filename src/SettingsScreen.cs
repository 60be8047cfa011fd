/*
 * Settings panel, its first child, whose toggles and render slider forward changes to
 * SettingsManager, which stores them in the save. Show loads the saved values into the controls
 * with saving switched off, so the change events those assignments trigger do not write the save
 * back. The render scale reaches the screen resolution only when the back button closes the panel
 * and the chosen scale differs from the last one applied. The same handler reports the final
 * settings to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class SettingsScreen : BaseManager
{
	public static SettingsScreen instance;

	private Toggle musicToggle;

	private Toggle soundToggle;

	private Toggle fpsToggle;

	private Toggle bloodToggle;

	private Slider renderSlider;

	private Text renderSliderValue;

	private Text message;

	private Button back;

	protected override void OnAwake ()
	{
		instance = this;

		message = transform.GetChild (0).GetComponentInChildren<Text> ();

		Button[] tempButtons = GetComponentsInChildren<Button>();
		// The back button is the first Button found in hierarchy order.
		back = tempButtons[0];
		// oldScale tracks the last scale applied to the resolution, and newScale holds the
		// slider's latest choice.
		oldScale = PainServiceIntegration.instance.CurrentCloudSave.renderScale;
		newScale = oldScale;
			
		back.onClick.AddListener(() =>
		{
			transform.GetChild(0).gameObject.SetActive(false);

			// Resolution changes at most once per close, and only when the slider settled on a
			// different scale.
			if(newScale != oldScale)
			{
				SettingsManager.instance.UpdatedScale(newScale);
				oldScale = newScale;
			}


			Analytics.CustomEvent("Settings", new Dictionary<string, object>
				{
					{ "music", musicToggle.isOn },
					{ "sound", soundToggle.isOn },
					{ "fps", fpsToggle.isOn },
					{ "blood", bloodToggle.isOn },
					{ "screenRenderScale", newScale }
				});
		});

		Transform tempTransform = transform.Find("View").Find("VGroup");

		musicToggle = tempTransform.Find("SettingsItemMusic").Find("Toggle").GetComponentInChildren<Toggle>();
		// Each listener reads the toggle's isOn rather than the event argument; both hold the new
		// value.
		musicToggle.onValueChanged.AddListener((bool input) => { SettingsManager.instance.EnableMusic(musicToggle.isOn); });

		soundToggle = tempTransform.Find("SettingsItemSound").Find("Toggle").GetComponentInChildren<Toggle>();
		soundToggle.onValueChanged.AddListener((bool input) => { SettingsManager.instance.EnableSound(soundToggle.isOn); });

		fpsToggle = tempTransform.Find("SettingsItemFPS").Find("Toggle").GetComponentInChildren<Toggle>();
		fpsToggle.onValueChanged.AddListener((bool input) => { SettingsManager.instance.EnableFPS(fpsToggle.isOn); });

		bloodToggle = tempTransform.Find("SettingsItemBlood").Find("Toggle").GetComponentInChildren<Toggle>();
		bloodToggle.onValueChanged.AddListener((bool input) => { SettingsManager.instance.RenderBlood(bloodToggle.isOn); });

		renderSlider = tempTransform.Find("SettingsItemRender").Find("Container").Find("Slider").GetComponent<Slider>();
		renderSliderValue = tempTransform.Find("SettingsItemRender").Find("Container").Find("Slider").Find("ValueText").GetComponent<Text>();
		renderSlider.onValueChanged.AddListener((float input) => 
			{ 
				// Slider value v gives a scale of (50 + v*10)/100; v=3 gives 80 and a scale of
				// 0.8, and the label then reads "80%".
				int renderScale = (int)(50 + renderSlider.value*10);
				renderSliderValue.text = renderScale + "%";
				SettingsManager.instance.RenderScale(renderScale/100f); 
				newScale = renderScale/100f;
			});




		transform.GetChild(0).gameObject.SetActive(false);
	}
	float oldScale, newScale;
	public void Show()
	{
		transform.GetChild(0).gameObject.SetActive(true);

		// With saving off, setting the controls below still fires their listeners when a value
		// changes. The listeners then update the save in memory without writing it.
		SettingsManager.instance.allowSave = false;

		musicToggle.isOn = PainServiceIntegration.instance.CurrentCloudSave.isMusicOn;
		soundToggle.isOn = PainServiceIntegration.instance.CurrentCloudSave.isSoundOn;
		bloodToggle.isOn = PainServiceIntegration.instance.CurrentCloudSave.isBloodOn;
		fpsToggle.isOn = PainServiceIntegration.instance.CurrentCloudSave.isFpsOn;

		// This inverts the slider mapping: a saved scale of 0.8 gives 8, and minus 5 gives slider
		// value 3.
		float renderScale = PainServiceIntegration.instance.CurrentCloudSave.renderScale * 10;
		renderSlider.value = (int)(renderScale - 5);

		SettingsManager.instance.allowSave = true;
	}

}
