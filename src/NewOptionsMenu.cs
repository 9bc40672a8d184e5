/*
 * Backs an options screen. Initialize copies current settings from GameSaveState and stored prefs
 * into sliders and paired on/off buttons; the toggle methods keep pending choices in the last*
 * fields and recolor each pair. OptionsAccept writes the sliders and pending toggles to
 * GameSaveState and persistent prefs, then leaves through OptionsCancel, while OptionsReset
 * applies defaults and saves them immediately. For stick input, AltButtonOver highlights a row and
 * may pick a slider in barEditingMode, which Update then nudges with the left stick.
 */
using UnityEngine;

public class NewOptionsMenu : MonoBehaviour
{
    public JalvazoGUIScreen myScreen;
    private float lastSensitivity;
    private float lastMusicVolume;
    private float lastGrenadeColor;
    private float lastSfxVolume;
    public UISlider lookSensitivity;
    public UISlider sfxSlider;
    public UISlider grenadeTrailSlider;
    public UIButton autoLockOff;
    public UIButton autoLockOn;
    public UIButton invertOff;
    public UIButton invertOn;
    public UIButton icloudOff;
    public UIButton icloudOn;
    public int lastAutoLock;
    public int lastInvert;
    public int lastIcloud;
    /// <summary>
    /// 0 means no slider is stick-edited; 1 is look sensitivity, 2 volume and 3 grenade trail.
    /// AltButtonOver sets it and AltButtonOff clears it.
    /// </summary>
    public int barEditingMode = 0;
    public UIButton[] altButtons;
    /// <summary>
    /// Real time of the previous Update, so stick edits scale with elapsed time that Time.timeScale
    /// does not affect.
    /// </summary>
    private float lastRealTime;

    public void Initialize()
    {
        lastSensitivity = GameSaveState.lookSensitivity;
        lastMusicVolume = GameSaveState.musicVolume;
		lastGrenadeColor = GameSaveState.grenadeColor;
        lastSfxVolume = GameSaveState.sfxVolume;
        lastAutoLock = GameSaveState.autoLockToggle;
        lastInvert = GameSaveState.invertToggle;
		// The iCloud setting comes from stored prefs rather than GameSaveState, defaulting to 1.
		lastIcloud = P31Prefs.GetInt("iCloudEnabled", 1);

        lookSensitivity.Value = lastSensitivity;
        sfxSlider.Value = lastSfxVolume;

		if(grenadeTrailSlider)
			grenadeTrailSlider.Value = lastGrenadeColor;
		
        // In each pair the selected button is opaque red and the other is transparent white.
        if (lastAutoLock == 1)
        {
            autoLockOn.SetColor(new Color(1, 0, 0, 1));
            autoLockOff.SetColor(new Color(1, 1, 1, 0));
        }
        else
        {
            autoLockOn.SetColor(new Color(1, 1, 1, 0));
            autoLockOff.SetColor(new Color(1, 0, 0, 1));
        }
        if (lastInvert == 1)
        {
            invertOn.SetColor(new Color(1, 0, 0, 1));
            invertOff.SetColor(new Color(1, 1, 1, 0));
        }
        else
        {
            invertOn.SetColor(new Color(1, 1, 1, 0));
            invertOff.SetColor(new Color(1, 0, 0, 1));
        }

		if(lastIcloud == 1)
        {
			if(icloudOn)
			{
	            icloudOn.SetColor(new Color(1, 0, 0, 1));
	            icloudOff.SetColor(new Color(1, 1, 1, 0));
			}
        }
        else
        {
			if(icloudOn)
			{
	            icloudOn.SetColor(new Color(1, 1, 1, 0));
	            icloudOff.SetColor(new Color(1, 0, 0, 1));
			}
        }
		
		// With no iCloud button assigned, the scene object named 3InvertYICLOUD is removed.
		if(!icloudOn)
		{
			GameObject icloudRow = GameObject.Find("3InvertYICLOUD");
			if(icloudRow)
				Destroy(icloudRow);
		}
		
		JalvazoPauseGUIScreen pauseScreen = GetComponent<JalvazoPauseGUIScreen>();
		if(pauseScreen)
		{
		    // In the pause layout, row 5's first button is removed unless a Moga controller is
		    // connected or the game runs in the editor.
		    if(pauseScreen.rows[5].buttons[0] && !Controller.IsMogaConnected && !Application.isEditor)
			{
				Destroy(pauseScreen.rows[5].buttons[0]);
			}
		}
		
		JalvazoGUIScreen optionsScreen = GetComponent<JalvazoGUIScreen>();
		if(optionsScreen)
		{
		    // In the options layout, row 6's first button is relabeled for Moga controls under the
		    // same condition.
		    if(optionsScreen.rows[6].buttons[0])
			{
				if(Controller.IsMogaConnected || Application.isEditor)
				{
					optionsScreen.rows[6].buttons[0].Text = "moga controls";
				}
			}
		}
    }

    /// <summary>
    /// Treats altButtons as highlight rows where only the given one is active. A red button has its
    /// material brightened to white, Aim and Invert rows turn yellow, and a slider row turns its
    /// knob red and becomes the stick-edited slider. Every other row is cleared or dimmed.
    /// </summary>
    public void AltButtonOver(UIButton button)
    {
		// Reset first, so hovering a row that is not a slider stops stick editing of the previous
		// slider.
		barEditingMode = 0;
		foreach(UIButton altButton in altButtons)
		{
			if(!altButton)
				continue;
			
			if(altButton == button)
			{
				if(altButton.color == Color.red)
				{
					altButton.renderer.material.color = Color.white;
				}
				else
				{
					if(altButton.name.Contains("Aim") || altButton.name.Contains("Invert"))
						altButton.SetColor(Color.yellow);
					else
					{
						if(altButton.name == "0LookSensitivityHIGHLIGHT")
						{
							barEditingMode = 1;
							lookSensitivity.GetKnob().renderer.material.color = Color.red;
						}
						else if(altButton.name == "1VolumeHIGHLIGHT")
						{
							barEditingMode = 2;
							sfxSlider.GetKnob().renderer.material.color = Color.red;
						}
						else if(altButton.name == "11GrenadeTrailHIGHLIGHT")
						{
							barEditingMode = 3;
							grenadeTrailSlider.GetKnob().renderer.material.color = Color.red;
						}
					}
				}
			}
			else
			{
				// On other rows, yellow highlights are cleared, red selections are dimmed to grey
				// and slider knobs go grey.
				if(altButton.color == Color.yellow)
				{
					altButton.SetColor(Color.clear);
				}
				else if(altButton.color == Color.red)
				{
					altButton.renderer.material.color = Color.grey;
				}
				else 
				{
					if(altButton.name == "0LookSensitivityHIGHLIGHT")
					{
						lookSensitivity.GetKnob().renderer.material.color = Color.grey;
					}
					else if(altButton.name == "1VolumeHIGHLIGHT")
					{
						sfxSlider.GetKnob().renderer.material.color = Color.grey;
					}
					else if(altButton.name == "11GrenadeTrailHIGHLIGHT")
					{
						if(grenadeTrailSlider)
							grenadeTrailSlider.GetKnob().renderer.material.color = Color.grey;
					}
				}
			}
		}
    }

    /// <summary>
    /// Clears every yellow highlight, greys all three slider knobs and stops stick editing.
    /// </summary>
    public void AltButtonOff()
    {
        foreach (UIButton altButton in altButtons)
        {
			if(!altButton)
				continue;
			
            if (altButton.color == Color.yellow)
            {
                Debug.Log(altButton.name);
                altButton.SetColor(Color.clear);
            }
        }
		if(grenadeTrailSlider)
			grenadeTrailSlider.GetKnob().renderer.material.color = Color.grey;
		sfxSlider.GetKnob().renderer.material.color = Color.grey;
		lookSensitivity.GetKnob().renderer.material.color = Color.grey;
		barEditingMode = 0;
    }

    private void Update()
    {
        // Volume follows the slider live while the screen is open; OptionsCancel puts back the
        // saved value.
        if (AudioListener.volume != sfxSlider.Value)
        {
            AudioListener.volume = sfxSlider.Value;
        }
		
		float stickAmount = 0;

		// Half the stick deflection per real second: a 0.5 tilt held for 0.1 s adds 0.5 × 0.1 ×
		// 0.5 = 0.025, and full tilt for 2 s moves a slider by 1.0.
		stickAmount += (Controller.leftStick.x * (Time.realtimeSinceStartup - lastRealTime) * 0.5f);
		
		if(barEditingMode == 1)
		{
			lookSensitivity.Value += stickAmount;
		}
		if(barEditingMode == 2)
		{
			sfxSlider.Value += stickAmount;
		}
		if(barEditingMode == 3)
		{
			// The grenade trail slider moves at half that rate.
			grenadeTrailSlider.Value += (stickAmount * 0.5f);
		}
		
		lastRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Toggle handlers change only the pending value and the colors; nothing is stored until
    /// OptionsAccept or OptionsReset.
    /// </summary>
    public void AutoLockOn()
    {
        autoLockOn.SetColor(new Color(1, 0, 0, 1));
        autoLockOff.SetColor(new Color(1, 1, 1, 0));
        lastAutoLock = 1;
    }

    public void AutoLockOff()
    {
        autoLockOn.SetColor(new Color(1, 1, 1, 0));
        autoLockOff.SetColor(new Color(1, 0, 0, 1));
        lastAutoLock = 0;
    }

    public void InvertOn()
    {
        invertOn.SetColor(new Color(1, 0, 0, 1));
        invertOff.SetColor(new Color(1, 1, 1, 0));
        lastInvert = 1;
    }

    public void InvertOff()
    {
        invertOn.SetColor(new Color(1, 1, 1, 0));
        invertOff.SetColor(new Color(1, 0, 0, 1));
        lastInvert = 0;
    }
	
	public void IcloudOn()
    {
        if(icloudOn)
		{
	        icloudOn.SetColor(new Color(1, 0, 0, 1));
	        icloudOff.SetColor(new Color(1, 1, 1, 0));
	        lastIcloud = 1;
		}
    }

    public void IcloudOff()
    {
        if(icloudOff)
		{
	        icloudOn.SetColor(new Color(1, 1, 1, 0));
	        icloudOff.SetColor(new Color(1, 0, 0, 1));
	        lastIcloud = 0;
		}
    }

    /// <summary>
    /// Restores defaults (sensitivity 0.5, volume 1, trail 0.5, auto-lock on, invert off, iCloud on
    /// when its button exists) and stores them at once without leaving the screen.
    /// </summary>
    public void OptionsReset()
    {
        lookSensitivity.Value = 0.5f;
        sfxSlider.Value = 1f;
		
		if(grenadeTrailSlider)
			grenadeTrailSlider.Value = 0.5f;
		
        AutoLockOn();
        InvertOff();
        if (icloudOn) IcloudOn();

        GameSaveState.lookSensitivity = lookSensitivity.Value;
        GameSaveState.sfxVolume = sfxSlider.Value;
		
		if(grenadeTrailSlider)
			GameSaveState.grenadeColor = grenadeTrailSlider.Value;
		
        GameSaveState.autoLockToggle = 1;
        GameSaveState.invertToggle = 0;
        P31Prefs.SetFloat("LookSensitivity", GameSaveState.lookSensitivity);
        // Music volume has no control here, so its current value is written back unchanged.
        P31Prefs.SetFloat("MusicVolume", GameSaveState.musicVolume);
        P31Prefs.SetFloat("SfxVolume", GameSaveState.sfxVolume);
		P31Prefs.SetFloat("GrenadeColor", GameSaveState.grenadeColor);
        P31Prefs.SetInt("AutoLockToggle", 1);
        P31Prefs.SetInt("InvertToggle", 0);
        AudioListener.volume = GameSaveState.sfxVolume;
    }

    /// <summary>
    /// Commits the pending values, then leaves through OptionsCancel, which now reloads the
    /// just-saved volume.
    /// </summary>
    public void OptionsAccept()
    {
        GameSaveState.lookSensitivity = lookSensitivity.Value;
        GameSaveState.sfxVolume = sfxSlider.Value;
		if(grenadeTrailSlider)
			GameSaveState.grenadeColor = grenadeTrailSlider.Value;
        GameSaveState.autoLockToggle = lastAutoLock;
        GameSaveState.invertToggle = lastInvert;
        P31Prefs.SetFloat("LookSensitivity", GameSaveState.lookSensitivity);
        P31Prefs.SetFloat("MusicVolume", GameSaveState.musicVolume);
        P31Prefs.SetFloat("SfxVolume", GameSaveState.sfxVolume);
		P31Prefs.SetFloat("GrenadeColor", GameSaveState.grenadeColor);
        P31Prefs.SetInt("AutoLockToggle", lastAutoLock);
        P31Prefs.SetInt("InvertToggle", lastInvert);
		
		PlayerPrefs.SetInt("iCloudEnabled", lastIcloud);
        AudioListener.volume = GameSaveState.sfxVolume;
        OptionsCancel();
    }

    /// <summary>
    /// Puts the saved volume back into the slider and the listener, then returns through this
    /// object's JalvazoGUIScreen or sends OptionsBack to the parent, which may have no receiver.
    /// </summary>
    public void OptionsCancel()
    {
        sfxSlider.Value = GameSaveState.sfxVolume;
        AudioListener.volume = GameSaveState.sfxVolume;
		if(GetComponent<JalvazoGUIScreen>()){
        	GetComponent<JalvazoGUIScreen>().jalvazoGui.OptionsBack();
		}
		else {
			transform.parent.SendMessage("OptionsBack", SendMessageOptions.DontRequireReceiver);
		}
    }

    /// <summary>
    /// Without a Moga controller and outside the editor, this disables the menu's UI manager and
    /// the background camera and additively loads CustomizeControlsLand. In both cases it then
    /// calls OptionsCustomizeControls.
    /// </summary>
    public void CustomizeControls()
    {
		if(!Controller.IsMogaConnected && !Application.isEditor)
		{
			this.GetComponent<JalvazoGUIScreen>().jalvazoGui.uiManager.enabled = false;
			GameObject.Find("BackgroundCamera").camera.enabled = false;
			Application.LoadLevelAdditive("CustomizeControlsLand");
		}
		this.GetComponent<JalvazoGUIScreen>().jalvazoGui.OptionsCustomizeControls();
    }
}
