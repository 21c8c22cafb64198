// Stands in for the Unity engine, which can't be had here: the frame loop, plain 2D physics, time,
// random numbers, input, the screen and saved data, doing plainly what Unity does with them.
// Engine is the stand-in's own: the host's part starts a scene and steps frames through it.
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Coroutine
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal System.Collections.IEnumerator routine;
            internal double resumeTime;
            internal bool stopped;

            internal Coroutine(MonoBehaviour owner, string methodName, System.Collections.IEnumerator routine) {
                this.owner = owner;
                this.methodName = methodName;
                this.routine = routine;
            }
        }

        private const float gravity = 9.81f;

        /// <summary>
        /// The objects of the current scene, in the order they were made.
        /// </summary>
        public static List<GameObject> sceneObjects = new List<GameObject>();
        public static bool hasQuit;
        internal static double time;
        internal static List<(Object obj, double time)> pendingDestroys = new List<(Object obj, double time)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static bool building;

        /// <summary>
        /// Starts a run anew, with the same random numbers every time, and loads its first scene.
        /// </summary>
        public static void Start(string firstScene) {
            time = 0;
            Time.timeScale = 1f;
            Random.generator = new System.Random(0);
            hasQuit = false;
            Load(firstScene);
        }

        /// <summary>
        /// Keeps a built object and its children out of the scene, to be instantiated.
        /// </summary>
        public static void MakePrefab(GameObject prefab) {
            prefab.inScene = false;
            sceneObjects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) {
                MakePrefab(child.gameObject);
            }
        }

        /// <summary>
        /// One frame: this frame's input, physics, Start and Update, coroutines, then the frame's
        /// destroys and a pending scene load.
        /// </summary>
        public static void Step(float deltaTime, Touch[] touches, KeyCode key) {
            Input.touches = touches;
            Input.keyDown = key;
            float scaledTime = deltaTime * Time.timeScale;
            time += scaledTime;
            if (scaledTime > 0) {
                StepPhysics(scaledTime);
            }

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in sceneObjects.ToArray()) {
                if (gameObject.activeInHierarchy) {
                    foreach (Component component in gameObject.components.ToArray()) {
                        if (component is MonoBehaviour behaviour && behaviour.enabled) {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                if (!behaviour.started) {
                    behaviour.started = true;
                    behaviour.SendMessage("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                behaviour.SendMessage("Update");
            }

            // Coroutines end with their behaviour.
            coroutines.RemoveAll(coroutine => coroutine.stopped || coroutine.owner == null);
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (coroutine.resumeTime <= time) {
                    Resume(coroutine);
                }
            }

            foreach ((Object obj, double time) pending in pendingDestroys.ToArray()) {
                if (pending.time <= time) {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.obj);
                }
            }
            if (SceneManager.pendingScene != null) {
                Load(SceneManager.pendingScene);
            }
            Input.touches = new Touch[0];
            Input.keyDown = KeyCode.None;
        }

        // Runs the coroutine up to its next yield, a WaitForSeconds.
        internal static void Resume(Coroutine coroutine) {
            try {
                if (!coroutine.stopped && coroutine.routine.MoveNext()) {
                    coroutine.resumeTime = time + ((WaitForSeconds)coroutine.routine.Current).seconds;
                    if (!coroutines.Contains(coroutine)) {
                        coroutines.Add(coroutine);
                    }
                    return;
                }
            }
            catch (System.Exception exception) {
                System.Console.Error.WriteLine(exception);
            }
            coroutine.stopped = true;
        }

        // Awake runs once for each behaviour, when its object is first active in the scene; while
        // a scene is built it waits for the whole scene.
        internal static void AwakeTree(GameObject gameObject) {
            if (building || !gameObject.inScene || !gameObject.activeInHierarchy) {
                return;
            }
            foreach (Component component in gameObject.components.ToArray()) {
                if (component is MonoBehaviour behaviour && !behaviour.awoken) {
                    behaviour.awoken = true;
                    behaviour.SendMessage("Awake");
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray()) {
                AwakeTree(child.gameObject);
            }
        }

        private static void Load(string sceneName) {
            foreach (GameObject gameObject in sceneObjects.ToArray()) {
                DestroyNow(gameObject);
            }
            pendingDestroys.Clear();
            coroutines.Clear();
            contacts.Clear();
            SceneManager.activeScene = new Scene { name = sceneName };
            SceneManager.pendingScene = null;
            building = true;
            SceneManager.scenes[sceneName]();
            building = false;
            foreach (GameObject gameObject in sceneObjects.ToArray()) {
                AwakeTree(gameObject);
            }
        }

        // Destroying a game object destroys its components and children; destroying a component
        // removes just it.
        private static void DestroyNow(Object obj) {
            if (obj.destroyed) {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject gameObject) {
                foreach (Component component in gameObject.components) {
                    component.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children.ToArray()) {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                sceneObjects.Remove(gameObject);
            }
            else if (obj is Component component) {
                component.gameObject.components.Remove(component);
            }
        }

        // Each rigidbody moves by its velocity, a dynamic one falling under gravity; then each pair
        // of box colliders, one of them with a rigidbody, that begins or ends overlapping tells the
        // behaviours on both sides. Rotation is ignored and there is no collision response.
        private static void StepPhysics(float deltaTime) {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject gameObject in sceneObjects.ToArray()) {
                if (!gameObject.activeInHierarchy) {
                    continue;
                }
                Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
                if (body != null) {
                    if (!body.isKinematic) {
                        body.velocity.y -= gravity * deltaTime;
                    }
                    Vector3 position = gameObject.transform.position;
                    position.x += body.velocity.x * deltaTime;
                    position.y += body.velocity.y * deltaTime;
                    gameObject.transform.position = position;
                }
                Collider2D collider = gameObject.GetComponent<Collider2D>();
                if (collider != null) {
                    colliders.Add(collider);
                }
            }
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) {
                        continue;
                    }
                    bool overlapping = Overlap(a.transform, b.transform);
                    if (overlapping && contacts.Add((a, b))) {
                        Tell(a, b, "OnTriggerEnter2D");
                        Tell(b, a, "OnTriggerEnter2D");
                    }
                    else if (!overlapping && contacts.Remove((a, b))) {
                        Tell(a, b, "OnTriggerExit2D");
                        Tell(b, a, "OnTriggerExit2D");
                    }
                }
            }
        }

        // A box collider is the size of its object's scale at its position.
        private static bool Overlap(Transform a, Transform b) {
            return Mathf.Abs(a.position.x - b.position.x) * 2 < a.localScale.x + b.localScale.x
                && Mathf.Abs(a.position.y - b.position.y) * 2 < a.localScale.y + b.localScale.y;
        }

        // The behaviours on the receiver's object get the message with the other collider.
        private static void Tell(Collider2D receiver, Collider2D other, string message) {
            foreach (MonoBehaviour behaviour in receiver.gameObject.components.FindAll(component => component is MonoBehaviour)) {
                behaviour.SendMessage(message, other);
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Scaled seconds since the run started.
        /// </summary>
        public static float time { get { return (float)Engine.time; } }
        public static float timeScale = 1f;
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random(0);

        // Both ends are included.
        public static float Range(float min, float max) {
            return min + (max - min) * (float)(generator.Next(0x1000001) / (double)0x1000000);
        }

        // The upper end is excluded.
        public static int Range(int min, int max) {
            return generator.Next(min, max);
        }
    }

    /// <summary>
    /// A portrait phone.
    /// </summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum KeyCode
    {
        None, Escape
    }

    public enum TouchPhase
    {
        Began, Moved, Ended, Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    /// <summary>
    /// Holds the touches and the key of the frame that Engine.Step runs.
    /// </summary>
    public static class Input
    {
        public static bool multiTouchEnabled = true;
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode keyDown = KeyCode.None;

        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key) {
            return key == keyDown;
        }
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>
        /// A folder of the game's in the user's config folder, made on first use; the host's part
        /// may point it elsewhere.
        /// </summary>
        public static string persistentDataPath {
            get {
                dataPath ??= Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "arrow-cube-game");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static void Quit() {
            Engine.hasQuit = true;
        }
    }

    /// <summary>
    /// Kept as lines of key=value in playerPrefs.txt in Application.persistentDataPath, written at
    /// once.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerPrefs.txt"); } }

        public static int GetInt(string key, int defaultValue) {
            if (File.Exists(FilePath)) {
                foreach (string line in File.ReadAllLines(FilePath)) {
                    if (line.StartsWith(key + "=")) {
                        return int.Parse(line.Substring(key.Length + 1));
                    }
                }
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value) {
            List<string> lines = File.Exists(FilePath) ? new List<string>(File.ReadAllLines(FilePath)) : new List<string>();
            lines.RemoveAll(line => line.StartsWith(key + "="));
            lines.Add(key + "=" + value);
            File.WriteAllLines(FilePath, lines);
        }
    }
}
