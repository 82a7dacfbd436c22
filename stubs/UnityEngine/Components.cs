// Stand-in for the Unity engine's built-in components (Camera, colliders and Physics raycasts,
// Rigidbody, renderers, audio, Canvas, Animator) and asset types. Colliders are world boxes.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public RenderTexture targetTexture;
        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.tag == "MainCamera").SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal abstract Vector3 Extents { get; }

        /// <summary>Slab test of the ray against this collider's world box.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            // Only position, center and lossyScale place the box, so rotation is ignored, unlike
            // Unity, whose colliders turn with their object.
            Vector3 c = transform.position + center, e = Vector3.Scale(Extents, transform.lossyScale);
            // Because tmin starts at 0, a ray that begins inside a box hits it at distance 0,
            // whereas Unity's raycasts do not report colliders that contain the ray's origin.
            float tmin = 0f, tmax = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - Math.Abs(e.x), c.y - Math.Abs(e.y), c.z - Math.Abs(e.z) }, hi = { c.x + Math.Abs(e.x), c.y + Math.Abs(e.y), c.z + Math.Abs(e.z) };
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents { get { return size / 2f; } }
    }
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents { get { return new Vector3(radius, radius, radius); } }
    }
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override Vector3 Extents { get { return new Vector3(radius, height / 2f, radius); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var hits = Engine.SceneObjects().Where(g => (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled)
                .Select(c => (c, hit: c.Intersect(ray, out float d), d)).Where(h => h.hit && h.d <= maxDistance)
                .OrderBy(h => h.d).ToList();
            if (hits.Count == 0) return false;
            hitInfo = new RaycastHit { collider = hits[0].c, distance = hits[0].d, point = ray.origin + ray.direction * hits[0].d };
            return true;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
        }
    }

    /// <summary>
    /// Nothing here simulates the body: unlike Unity, a non-kinematic Rigidbody is never moved by
    /// gravity or forces.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    public class Canvas : Behaviour { }
    public class Animator : Behaviour { }
    public class Sprite : Object { }

    public class RenderTexture : Object
    {
        public int width, height;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float playedAt = float.NegativeInfinity;
        /// <summary>True for the clip's length after Play, in unscaled time.</summary>
        public bool isPlaying { get { return clip != null && Time.unscaledTime < playedAt + clip.length; } }
        public void Play() { playedAt = Time.unscaledTime; }
    }
}
