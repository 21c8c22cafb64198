// The host's part and the game's start: loads MenuScene, then reads commands from standard input,
// one a line, runs frames of 1/60 s with the touches and keys they give, and shows the scene as
// text. It ends at the end of input or when the game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    private const float frameSeconds = 1f / 60;
    private static readonly Dictionary<string, TouchPhase> touchPhases = new Dictionary<string, TouchPhase> {
        { "began", TouchPhase.Began }, { "moved", TouchPhase.Moved }, { "ended", TouchPhase.Ended }
    };

    // Unscaled seconds since the start, for the touches' delta time.
    private float runSeconds;
    private Touch lastTouch;
    private float lastTouchSeconds;

    public Host() {
        Scenes.Register();
        Engine.Start("MenuScene");
    }

    static void Main() {
        Host host = new Host();
        string line;
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null) {
            host.Run(line);
        }
    }

    /// <summary>
    /// Carries out one command: wait SECONDS, touch began|moved|ended X Y, key escape, click NAME,
    /// slide music|effects N or show.
    /// </summary>
    public void Run(string command) {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
            for (int frame = 0; frame < Math.Round(seconds / frameSeconds) && !Engine.hasQuit; frame++) {
                Frame(new Touch[0], KeyCode.None);
            }
        }
        else if (words.Length == 4 && words[0] == "touch" && touchPhases.TryGetValue(argument, out TouchPhase phase)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) {
            Touch touch = new Touch { position = new Vector2(x, y), phase = phase };
            if (phase != TouchPhase.Began) {
                touch.deltaPosition = new Vector2(x - lastTouch.position.x, y - lastTouch.position.y);
                touch.deltaTime = runSeconds + frameSeconds - lastTouchSeconds;
            }
            lastTouch = touch;
            lastTouchSeconds = runSeconds + frameSeconds;
            Frame(new[] { touch }, KeyCode.None);
        }
        else if (words.Length == 2 && words[0] == "key" && argument == "escape") {
            Frame(new Touch[0], KeyCode.Escape);
        }
        else if (words.Length == 2 && words[0] == "click" && Scenes.buttons.TryGetValue(argument, out Action click)) {
            click();
            Frame(new Touch[0], KeyCode.None);
        }
        else if (words.Length == 3 && words[0] == "slide" && Scenes.sliders.TryGetValue(argument, out Action<float> slide)
                && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) && value >= 0 && value <= 10) {
            slide(value);
            Frame(new Touch[0], KeyCode.None);
        }
        else if (words.Length == 1 && words[0] == "show") {
            Show();
        }
        else if (words.Length > 0) {
            Console.WriteLine("unknown: " + command.Trim());
        }
    }

    void Frame(Touch[] touches, KeyCode key) {
        Engine.Step(frameSeconds, touches, key);
        runSeconds += frameSeconds;
    }

    // Each active object with its position, its rotation and what its parts show.
    void Show() {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.00} s, time scale {2}", SceneManager.GetActiveScene().name, Time.time, Time.timeScale));
        foreach (GameObject gameObject in Engine.sceneObjects) {
            if (!gameObject.activeInHierarchy) {
                continue;
            }
            Vector3 position = gameObject.transform.position;
            List<string> parts = new List<string> { string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", position.x, position.y) };
            if (gameObject.transform.rotation.eulerAngles.z != 0) {
                parts.Add("rotation " + gameObject.transform.rotation.eulerAngles.z);
            }
            if (gameObject.GetComponent<Cube>() != null) {
                parts.Add("arrow " + gameObject.GetComponent<Cube>().GetCubeDirection());
            }
            if (gameObject.GetComponent<TextMeshProUGUI>() != null) {
                parts.Add("text \"" + gameObject.GetComponent<TextMeshProUGUI>().text + "\"");
            }
            if (gameObject.GetComponent<Image>() != null) {
                parts.Add(string.Format(CultureInfo.InvariantCulture, "alpha {0:0.00}", gameObject.GetComponent<Image>().color.a));
            }
            if (gameObject.GetComponent<Slider>() != null) {
                parts.Add("slider " + gameObject.GetComponent<Slider>().value);
            }
            if (gameObject.GetComponent<AudioSource>() != null) {
                parts.Add(string.Format(CultureInfo.InvariantCulture, "volume {0:0.##}", gameObject.GetComponent<AudioSource>().volume));
            }
            if (gameObject.GetComponent<Animator>() != null && gameObject.GetComponent<Animator>().GetBool("ClickedSettings")) {
                parts.Add("settings open");
            }
            if (gameObject.GetComponent<ParticleSystem>() != null && gameObject.GetComponent<ParticleSystem>().isPlaying) {
                parts.Add("particles");
            }
            Console.WriteLine("  " + gameObject.name + " " + string.Join(", ", parts));
        }
    }
}
