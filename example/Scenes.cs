// The host's part: MenuScene and GameScene as the Unity editor would hold them, built in code from
// the game's own classes with the fields, tags and animator parameters that the scripts name. Art
// is absent; an audio clip is a silent placeholder with a length.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// What each button and slider of the current scene is wired to, by the name that the click
    /// and slide commands take.
    /// </summary>
    public static Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    public static Dictionary<string, Action<float>> sliders = new Dictionary<string, Action<float>>();

    public static void Register() {
        SceneManager.RegisterScene("MenuScene", BuildMenuScene);
        SceneManager.RegisterScene("GameScene", BuildGameScene);
    }

    static void BuildMenuScene() {
        buttons.Clear();
        sliders.Clear();
        Animator animationPanel = Add<Animator>("AnimationPanel");
        MenuController menu = Add<MenuController>("Menu");
        menu.animationPanel = animationPanel;
        // The end of the play animation calls LoadGameScene.
        buttons["play"] = () => {
            menu.PlayOnClick();
            menu.LoadGameScene();
        };
        buttons["exit"] = menu.ExitGame;
        BuildSettings(animationPanel, null, new List<AudioSource>());
    }

    static void BuildGameScene() {
        buttons.Clear();
        sliders.Clear();
        Camera camera = Add<Camera>("Main Camera");
        camera.orthographicSize = 5;
        camera.transform.position = new Vector3(0, 0, -10);

        AudioSource launchAudio = Add<AudioSource>("GameController");
        launchAudio.gameObject.AddComponent<LaunchAudio>();
        GameController game = launchAudio.gameObject.AddComponent<GameController>();
        game.straightArrowCubePrefab = LaunchablePrefab<StraightCube>("StraightArrowCube", "Cube");
        game.diagonalArrowCubePrefab = LaunchablePrefab<DiagonalCube>("DiagonalArrowCube", "Cube");
        game.bombPrefab = LaunchablePrefab<Bomb>("Bomb", "Bomb");
        game.verticleVelocity = 14;
        game.horizontalVelocity = 2;
        game.secondsBetweenBursts = 2;
        game.secondsBetweenLaunchables = 0.3f;

        ScoreController score = Add<ScoreController>("Score");
        score.animator = score.gameObject.AddComponent<Animator>();
        score.scoreText = Add<TextMeshProUGUI>("ScoreText");
        score.gameOverPanel = new GameObject("GameOverPanel");
        score.highScoreText = Add<TextMeshProUGUI>("HighScoreText", score.gameOverPanel);
        score.highScoreMessage = Add<TextMeshProUGUI>("HighScoreMessage", score.gameOverPanel);
        score.gameOverPanel.SetActive(false);
        score.highScore = 0;

        HealthController health = Add<HealthController>("Health");
        health.heart1 = Add<Image>("Heart1");
        health.heart2 = Add<Image>("Heart2");
        health.heart3 = Add<Image>("Heart3");
        health.damageTakenOpacity = 60;
        health.animator = health.gameObject.AddComponent<Animator>();

        AudioSource swipeAudio = Add<AudioSource>("Player");
        swipeAudio.clip = new AudioClip { length = 0.3f };
        swipeAudio.gameObject.AddComponent<PlayerController>().touchTrailPrefab = TouchTrailPrefab();

        MenuController menu = Add<MenuController>("Menu");
        buttons["retry"] = menu.LoadGameScene;
        buttons["menu"] = menu.BackToMenu;

        List<AudioSource> effectsSources = new List<AudioSource> { launchAudio, swipeAudio };
        foreach (string tag in new[] { "ScoreAudio", "DamageAudio", "BombAudio" }) {
            AudioSource effect = Add<AudioSource>(tag);
            effect.gameObject.tag = tag;
            effectsSources.Add(effect);
        }
        GameObject settingsPanel = new GameObject("SettingsPanel");
        BuildSettings(null, settingsPanel, effectsSources);
        settingsPanel.SetActive(false);
    }

    // The menu animates its settings into view, the game opens a panel. The settings hold their
    // own test effect, which is one of the effect sources too.
    static void BuildSettings(Animator animationPanel, GameObject settingsPanel, List<AudioSource> effectsSources) {
        AudioSource testEffectAudio = Add<AudioSource>("Settings");
        SettingsController settings = testEffectAudio.gameObject.AddComponent<SettingsController>();
        settings.animationPanel = animationPanel;
        settings.settingsPanel = settingsPanel;
        settings.musicSource = Add<AudioSource>("Music");
        GameObject sliderHolder = settingsPanel ?? animationPanel.gameObject;
        settings.musicVolSlider = Slider("MusicSlider", sliderHolder);
        settings.effectsVolSlider = Slider("EffectsSlider", sliderHolder);
        settings.effectsSources.AddRange(effectsSources);
        settings.effectsSources.Add(testEffectAudio);

        buttons["settings"] = settings.SettingsOnClick;
        buttons["save"] = settings.SaveSettingsOnClick;
        buttons["cancel"] = settings.CancelSettingsOnClick;
        sliders["music"] = value => {
            settings.musicVolSlider.slider.value = value;
            settings.musicVolSlider.OnValueChanged();
            settings.MusicSliderOnChange(settings.musicVolSlider);
        };
        sliders["effects"] = value => {
            settings.effectsVolSlider.slider.value = value;
            settings.effectsVolSlider.OnValueChanged();
            settings.EffectsSliderOnChange(settings.effectsVolSlider);
        };
    }

    // A slider of 0 to 10 with the text that shows its value.
    static SettingsSliderController Slider(string name, GameObject parent) {
        SettingsSliderController sliderController = Add<SettingsSliderController>(name, parent);
        sliderController.slider = sliderController.gameObject.AddComponent<Slider>();
        sliderController.sliderValueText = sliderController.gameObject.AddComponent<TextMeshProUGUI>();
        return sliderController;
    }

    static GameObject LaunchablePrefab<T>(string name, string tag) where T : Launchable, new() {
        GameObject launchable = new GameObject(name) { tag = tag };
        launchable.AddComponent<T>();
        launchable.AddComponent<Rigidbody2D>();
        launchable.AddComponent<BoxCollider2D>();
        Add<ParticleSystem>("Particles", launchable);
        Engine.MakePrefab(launchable);
        return launchable;
    }

    static GameObject TouchTrailPrefab() {
        GameObject touchTrail = new GameObject("TouchTrail") { tag = "Touch" };
        touchTrail.AddComponent<TouchController>().sliceAngleDeviation = 30;
        touchTrail.AddComponent<BoxCollider2D>();
        touchTrail.AddComponent<Rigidbody2D>().isKinematic = true;
        touchTrail.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        Engine.MakePrefab(touchTrail);
        return touchTrail;
    }

    // A new object holding the component, under the parent if one is given.
    static T Add<T>(string name, GameObject parent = null) where T : Component, new() {
        GameObject gameObject = new GameObject(name);
        if (parent != null) {
            gameObject.transform.parent = parent.transform;
        }
        return gameObject.AddComponent<T>();
    }
}
