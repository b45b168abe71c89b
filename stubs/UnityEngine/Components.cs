// Stand-in for the Unity engine (UnityEngine): the built-in components the scripts use. No renderer,
// no physics and no animation engine: Animator keeps parameters and a current state that the host sets
// (playing the controller's part), colliders keep their shapes, Gizmos records what is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int shortNameHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly HashSet<int> triggers = new HashSet<int>();
        AnimatorStateInfo state;

        public float speed { get; set; } = 1f;
        /// <summary>True once the animator has been active, as the engine's is after its first enable.</summary>
        public bool isInitialized => awoken;

        /// <summary>FNV-1a hash of the name.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name) hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public void ResetTrigger(string name) => triggers.Remove(StringToHash(name));
        /// <summary>A trigger reads as a bool, set until reset or consumed.</summary>
        public bool GetBool(string name) => triggers.Contains(StringToHash(name));

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            state = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash, normalizedTime = normalizedTime };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;
        /// <summary>No transitions: the host moves the animator from state to state at once.</summary>
        public bool IsInTransition(int layerIndex) => false;
    }

    /// <summary>Legacy animation: only which clip plays, by name.</summary>
    public class Animation : Behaviour
    {
        string playing;
        public bool IsPlaying(string name) => playing == name;
        public void CrossFade(string animation, float fadeLength = 0.3f) => playing = animation;
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }

        /// <summary>This renderer's own copy of its shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null) instance = sharedMaterial = new Material(sharedMaterial);
                return instance;
            }
            set => instance = sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }

    public class Camera : Behaviour
    {
        public TransparencySortMode transparencySortMode { get; set; }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var o in Object.Live)
                    if (o is Camera c && c.isActiveAndEnabled && c.tag == "MainCamera") return c;
                return null;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (radius * 2f));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class Collision { }

    public class Collision2D { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>Records each draw call with the color and matrix in force, as there is no renderer.</summary>
    public static class Gizmos
    {
        public struct Draw
        {
            public string shape;
            public Color color;
            public Matrix4x4 matrix;
            public Vector3 center;
            public Vector3 size;
            public Mesh mesh;
        }

        public static readonly List<Draw> Drawn = new List<Draw>();

        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        static void Record(string shape, Vector3 center, Vector3 size, Mesh mesh = null) =>
            Drawn.Add(new Draw { shape = shape, color = color, matrix = matrix, center = center, size = size, mesh = mesh });

        public static void DrawCube(Vector3 center, Vector3 size) => Record("Cube", center, size);
        public static void DrawSphere(Vector3 center, float radius) => Record("Sphere", center, Vector3.one * radius);
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) => Record("WireMesh", position, scale, mesh);
    }
}
