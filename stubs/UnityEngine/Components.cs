// Stands in for the Unity engine, which can't be had here: the built-in components that the game's
// scripts use, doing plainly what Unity does with them. There is no renderer and no speaker: a
// sound or an animation writes a line saying what it would play.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking along z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The scene's first active camera.
        /// </summary>
        public static Camera main {
            get {
                GameObject found = Engine.sceneObjects.Find(gameObject => gameObject.activeInHierarchy && gameObject.GetComponent<Camera>() != null);
                return found?.GetComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point) {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 cameraPosition = transform.position;
            return new Vector3(
                cameraPosition.x + (point.x / Screen.width * 2 - 1) * halfWidth,
                cameraPosition.y + (point.y / Screen.height * 2 - 1) * orthographicSize,
                cameraPosition.z + point.z);
        }
    }

    /// <summary>
    /// A silent placeholder with a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public AudioClip clip;

        public void Play() {
            System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound: {0} at volume {1:0.##}, pitch {2:0.##}", gameObject.name, volume, pitch));
        }

        // Nothing sounds on, so there is nothing to cut off.
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name) {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetBool(string name, bool value) {
            bools[name] = value;
            System.Console.WriteLine("animation: " + gameObject.name + " " + name + " = " + value);
        }

        public void SetTrigger(string name) {
            System.Console.WriteLine("animation: " + gameObject.name + " " + name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        // Kept, not applied: colliders ignore rotation.
        public float angularVelocity;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }
}
