// Stand-in for Unity's engine: blank assets and the rendering, audio, animation and 2D physics components.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }
        // A blank sprite whose bounds.size is size.
        public static Sprite Create(Vector2 size) => new Sprite { bounds = new Bounds(Vector3.zero, size) };
    }

    public class Mesh : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public AudioClip clip;
        /// <summary>
        /// Play and PlayOneShot do nothing in this stub, unlike Unity, which plays the clip.
        /// </summary>
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public float startSpeed;
    }

    public class Animator : Behaviour
    {
        // Name of the last SetTrigger or Play.
        public string state;
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetTrigger(string name) { state = name; values[name] = 1; }
        public void ResetTrigger(string name) => values[name] = 0;
        public void Play(string stateName) => state = stateName;
        public void Play(int stateNameHash) => state = stateNameHash.ToString();
        public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
        public void SetFloat(string name, float value) => values[name] = value;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? v : 0;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collider : Component { }

    public class Rigidbody2D : Component
    {
        // The loop moves the body by it each fixed step.
        public Vector2 velocity;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Collision
    {
        /// <summary>
        /// Never set in this stub, so always null, unlike Unity, which gives the collider that was
        /// hit.
        /// </summary>
        public Collider collider { get; }
    }
}
