// Stand-in for the game engine's camera, physics, rendering and animation (not the engine
// itself), with only the members that the farm scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The screen is a fixed 1920x1080 pixels.
        internal const float ScreenWidth = 1920f, ScreenHeight = 1080f;

        public float fieldOfView = 60f;

        public static Camera main => GameObject.Active<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>
        /// A ray from the camera through a screen pixel, for a perspective lens.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3((2f * position.x / ScreenWidth - 1f) * tan * ScreenWidth / ScreenHeight,
                (2f * position.y / ScreenHeight - 1f) * tan, 1f);
            return new Ray(transform.position, (transform.rotation * local).normalized);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider of an active object on a layer in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            bool found = false;
            foreach (var box in GameObject.Active<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // In the box's own space the ray keeps its length scale, so distances stay world distances.
                var origin = box.transform.InverseTransformPoint(ray.origin);
                var direction = box.transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
                float enter = 0f, exit = float.MaxValue;
                bool Slab(float o, float d, float center, float size)
                {
                    float low = center - size / 2f - o, high = center + size / 2f - o;
                    if (MathF.Abs(d) < 1e-8f) return low <= 0f && high >= 0f;
                    enter = MathF.Max(enter, MathF.Min(low / d, high / d));
                    exit = MathF.Min(exit, MathF.Max(low / d, high / d));
                    return enter <= exit;
                }
                if (Slab(origin.x, direction.x, box.center.x, box.size.x) && Slab(origin.y, direction.y, box.center.y, box.size.y)
                    && Slab(origin.z, direction.z, box.center.z, box.size.z) && enter <= nearest)
                {
                    nearest = enter;
                    found = true;
                    hitInfo.point = ray.origin + ray.direction * enter;
                }
            }
            return found;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal bool Contains(Vector3 point)
        {
            var p = transform.InverseTransformPoint(point) - center;
            return MathF.Abs(p.x) <= size.x / 2f && MathF.Abs(p.y) <= size.y / 2f && MathF.Abs(p.z) <= size.z / 2f;
        }
    }

    /// <summary>
    /// A body that walks on the ground plane y = 0.
    /// </summary>
    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            var from = transform.position;
            var to = from + motion;
            isGrounded = to.y <= 0f;
            if (isGrounded) to.y = 0f;
            transform.position = to;
            velocity = (to - from) * (1f / Time.deltaTime);
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        /// <summary>
        /// The first read gives this renderer its own copy, so changing it leaves other renderers alone.
        /// </summary>
        public Material material
        {
            get
            {
                if (_material == null || _material.owner != this)
                    _material = new Material(_material) { owner = this };
                return _material;
            }
        }
    }

    public class Material : Object
    {
        internal Renderer owner;

        public Material(Material source) => mainTexture = source?.mainTexture;

        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// Holds no pixels: the example's art is blank placeholders.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite(Texture2D texture) => this.texture = texture;

        public Texture2D texture { get; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetFloat(int id, float value) => _floats[id] = value;

        public void SetBool(int id, bool value) => _bools[id] = value;

        // With no controller to consume it, a trigger stays set.
        public void SetTrigger(int id) => _bools[id] = true;

        public float GetFloat(string name) => _floats.GetValueOrDefault(StringToHash(name));

        public bool GetBool(string name) => _bools.GetValueOrDefault(StringToHash(name));
    }
}
