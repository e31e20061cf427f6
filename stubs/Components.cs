// Stand-in for the Unity engine's built-in components: Animator and Animation (they record what
// they are told and play nothing), ParticleSystem, AudioSource (no sound device), SpriteRenderer,
// Rigidbody2D (moved by Engine.Step), the 2D colliders and Collision2D. No contact detection: the
// host delivers contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string played;
        public string trigger;
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => played = stateName;
        public void SetTrigger(string name) => trigger = name;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;
    }

    public class Animation : Behaviour
    {
    }

    public class ParticleSystem : Component
    {
        public bool isEmitting;

        public void Play() => isEmitting = true;
        public void Stop() => isEmitting = false;
    }

    /// <summary>A clip counts as playing for its length, or until stopped when it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        private bool playing;
        private float startedAt;

        public bool isPlaying => playing && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force * (1 / mass) * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds => new Bounds { extents = Size * 0.5f };

        protected virtual Vector2 Size => Vector2.zero;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        protected override Vector2 Size => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>What the host sends to OnCollisionEnter2D: the other collider and where they touch.</summary>
    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public Collision2D(Collider2D other, Vector2 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint2D { point = point } };
        }

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }
}
