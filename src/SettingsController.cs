using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads, applies and saves music and effects volume, used in both the menu and the game scene.
/// </summary>
public class SettingsController: MonoBehaviour
{
    public SettingsSliderController musicVolSlider;
    public SettingsSliderController effectsVolSlider;
    public Animator animationPanel;
    public GameObject settingsPanel;
    public AudioSource musicSource;
    public List<AudioSource> effectsSources = new List<AudioSource>();
    private AudioSource testEffectAudio;

    private float timescale;

    void Start()
    {
        testEffectAudio = GetComponent<AudioSource>();
        LoadSettings();
        // Remembers the time scale so closing the in-game panel restores it after pausing.
        timescale = Time.timeScale;
        //Enable post so that if in a game scene and setting up while gamestarts it won't fail.
        if (testEffectAudio != null) {
            //Cannot use effectsources as it will reset the AudioController state to not playing.
            testEffectAudio.enabled = true;
        }
    }

    public void SettingsOnClick() {
        //when used in menu, then show animation.
        if (animationPanel != null) {
            this.animationPanel.SetBool("ClickedSettings", true);
        }
        else {
            settingsPanel.SetActive(true);
            Time.timeScale = 0f;
        }
    }

    public void SaveSettingsOnClick() {
        SaveSettings();
        LeaveSettings();
    }

    public void CancelSettingsOnClick() {
        // Cancel reloads the saved values, undoing volume changes previewed by the sliders.
        LoadSettings();
        LeaveSettings();
    }

    public void MusicSliderOnChange(SettingsSliderController slider) {
        ChangeMusicVolume(slider.GetValue());
    }

    public void EffectsSliderOnChange(SettingsSliderController slider) {
        // Restarts the test sound at the new volume so the effect level can be heard while
        // dragging.
        testEffectAudio.Stop();
        testEffectAudio.volume = slider.GetValue() / 100f;
        testEffectAudio.Play();
        ChangeEffectsVolume(slider.GetValue());
    }

    private void LeaveSettings() {
        //when used in menu, then show animation.
        if (animationPanel != null) {
            this.animationPanel.SetBool("ClickedSettings", false);
        }
        else {
            Time.timeScale = timescale;
            settingsPanel.SetActive(false);
        }
    }

    private void SaveSettings() {
        PlayerPrefs.SetInt(Constants.MUSIC_VOL_KEY, musicVolSlider.GetValue());
        PlayerPrefs.SetInt(Constants.EFFECTS_VOL_KEY, effectsVolSlider.GetValue());
    }

    private void LoadSettings() {
        int musicVolume = PlayerPrefs.GetInt(Constants.MUSIC_VOL_KEY, Constants.DEFAULT_MUSIC_VOL);
        int effectsVolume = PlayerPrefs.GetInt(Constants.EFFECTS_VOL_KEY, Constants.DEFAULT_EFFECTS_VOL);

        if (musicVolSlider != null) {
            //Assume slider state is 0 to 10, so divide by 10 to ensure slider won't be set to 10x its state.
            this.musicVolSlider.SetValue(musicVolume / 10f);
            this.effectsVolSlider.SetValue(effectsVolume / 10f);
        }
        ChangeMusicVolume(musicVolume);
        ChangeEffectsVolume(effectsVolume);
    }

    private void ChangeMusicVolume(int newVolume) {
        // Converts the 0 to 100 setting to AudioSource volume in 0 to 1.
        musicSource.volume = newVolume / 100f;
    }

    private void ChangeEffectsVolume(int newVolume) {
        var effectsVol = newVolume / 100f;
        foreach (AudioSource effectsSource in effectsSources) {
            effectsSource.volume = effectsVol;
        }
    }
}
