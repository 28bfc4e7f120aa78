// A stand-in for the Unity engine: rendering, camera, 2D physics, audio, particles and assets.
// Rendering is an inert record that the screen read-back shows; sound and particles take their calls and do nothing.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class PhysicsMaterial2D : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes any Camera, unlike Unity, which picks an enabled one tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen pixels into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour { }

    public class Collider2D : Behaviour
    {
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal (Vector3 centre, float halfWidth, float halfHeight) Box()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 centre = transform.position + Vector3.Scale(scale, offset);
            return (centre, System.Math.Abs(size.x * scale.x) / 2, System.Math.Abs(size.y * scale.y) / 2);
        }
        internal bool Contains(Vector2 point)
        {
            var (c, w, h) = Box();
            return System.Math.Abs(point.x - c.x) <= w && System.Math.Abs(point.y - c.y) <= h;
        }
        internal bool Overlaps(Collider2D other)
        {
            var (c1, w1, h1) = Box();
            var (c2, w2, h2) = other.Box();
            return System.Math.Abs(c1.x - c2.x) < w1 + w2 && System.Math.Abs(c1.y - c2.y) < h1 + h2;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point) =>
            Engine.Find<Collider2D>().FirstOrDefault(c => c.enabled && c.Contains(point));
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public struct Burst
        {
            public float time { get; set; }
            public float count { get; set; }
            public int cycleCount { get; set; }
            public float probability { get; set; }
        }

        public struct EmissionModule
        {
            public void SetBursts(Burst[] bursts) { }
        }

        public EmissionModule emission => new EmissionModule();
        public void Play() { }
    }
}
