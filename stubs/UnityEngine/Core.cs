// Stand-in for the Unity engine: maths, physics, input, time, cursor, sound and the log.
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        /// <summary>
        /// Unity returns the zero vector for any magnitude up to 1e-5; this stub leaves only a
        /// vector of magnitude exactly 0 unchanged and scales every other one to length one.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            return d == 0 ? 0 : (float)(Math.Acos(Math.Clamp(Dot(from, to) / d, -1f, 1f)) * 180 / Math.PI);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector2
    {
        public static Vector2 zero => new Vector2();
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    // A sphere around its object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);

        // The nearest collider that the ray enters within its length and layer mask.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            hitInfo = default;
            var d = direction.normalized;
            foreach (var c in Engine.Active<Collider>())
            {
                var o = origin - c.transform.position;
                float b = Vector3.Dot(o, d), outside = Vector3.Dot(o, o) - c.radius * c.radius;
                float enter = -b - (float)Math.Sqrt(b * b - outside);
                if ((layerMask & 1 << c.gameObject.layer) != 0 && outside > 0 && enter >= 0 && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        // Stand-in only: the layer names, by number, that the host declares.
        public static readonly List<string> names = new List<string>();
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => names.IndexOf(layerName);
        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, so this stub never yields maxInclusive itself, while Unity's
        /// float Range can return either bound.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1, 1), Range(-1, 1), Range(-1, 1)); while (v.magnitude > 1);
                return v;
            }
        }
    }

    public enum KeyCode { None, Space, I, Escape, Mouse0 }

    public static class Input
    {
        // Stand-in only: what the host presses for one frame, and the buttons' keys that it declares.
        public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// A button name missing from buttons gives false in this stub, where Unity throws an
        /// ArgumentException for a button not set up in the input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.TryGetValue(buttonName, out var key) && down.Contains(key);
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f;
    }

    public enum CursorMode { Auto }
    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static Texture2D texture;
        public static bool visible = true;
        public static CursorLockMode lockState;
        /// <summary>
        /// The hotspot and cursor mode are ignored here, unlike Unity, which uses the hotspot as
        /// the cursor's click point.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        // The locked cursor of a first-person game sits at the screen's centre: the ray goes along the camera's forward.
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position, transform.forward);
    }

    // Each play writes one line, the speaker's stand-in.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, isPlaying;

        public void Play()
        {
            isPlaying = true;
            Debug.Log("audio: " + clip?.name);
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Debug.Log("audio: " + clip?.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Stand-in only: the host ends when the game has quit.
        public static bool hasQuit;
        public static void Quit() => hasQuit = true;
    }

    public class SerializeField : Attribute { }
    public class TextAreaAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // Stand-in only: the host's builder of a scene, by name.
        public static Action<string> build;
        static string loaded, requested;

        public static Scene GetActiveScene() => new Scene { name = loaded };
        public static void LoadScene(string sceneName) => requested = sceneName;

        // At the end of the frame: every object is destroyed and the scene asked for is built.
        internal static void Apply()
        {
            if (requested == null) return;
            foreach (var g in GameObject.scene.ToArray()) Object.Destroy(g);
            loaded = requested;
            requested = null;
            build(loaded);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        /// <summary>
        /// Nothing here sets pathPending, so it stays false, while Unity keeps it true until a
        /// requested path has been computed.
        /// </summary>
        public bool pathPending, isStopped, autoBraking = true;
        public float height = 2f, speed = 3.5f;
        public float remainingDistance => Vector3.Distance(transform.position, destination);

        /// <summary>
        /// Always true here, with no path search; Unity returns false when the destination can't be
        /// requested.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Straight toward the destination at its speed, facing where it goes.
        internal void Move()
        {
            var way = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (!enabled || isStopped || step == 0 || way.magnitude == 0) return;
            transform.localEulerAngles = new Vector3(0, (float)(Math.Atan2(way.x, way.z) * 180 / Math.PI), 0);
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    // The ground plane y = 0 is all navmesh.
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
