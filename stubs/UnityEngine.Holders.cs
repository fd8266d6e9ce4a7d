// Engine stand-in (continued): physics, sound, picture and camera types, events and video.
// Not Unity: no physics, sound or pictures are simulated. These types only hold the values the
// game's scripts set; the host reports contacts itself with Collision objects that it makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 angularVelocity;

        /// <summary>No physics runs: the push is not simulated.</summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    /// <summary>Made by the host to report a contact with gameObject at point.</summary>
    public class Collision
    {
        public Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public ContactPoint[] contacts { get; private set; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float duration = 1f;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true once set; Unity's turns false when the system stops emitting.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true once set; Unity's turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class TrailRenderer : Component
    {
        public void Clear() { }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // A disabled Camera component on such an object still counts here; Unity's
                // Camera.main takes only enabled cameras.
                return Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }
    }

    public class Material : Object { }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is dropped; Unity keeps it in the sprite's pivot property.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Straight lines between its keys.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>
        /// Unity instead follows each key's tangents between keys; keys here have none, so values
        /// between two keys are straight blends.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _Listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in _Listeners.ToList())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { _Listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in _Listeners.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>Plays nothing: holds the address and whether it would be playing.</summary>
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isPlaying;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
