// Stand-ins for the engine's (Unity's) other parts the game touches: the camera's pinhole
// projection, and plain holders of values for rendering, audio, particles, lights, fonts, gizmos
// and animation; GUILayout records its labels; the Android bridge answers as the phone side of
// the 360 payment SDK does when nothing is paid (see AndroidJavaObject).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Simulation.SceneObjects)
                {
                    if (g.CompareTag("MainCamera") && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                }
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        Vector3 CameraSpace(Vector3 screen, float depth)
        {
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            return new Vector3(nx * TanHalf * Aspect * depth, ny * TanHalf * depth, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * CameraSpace(position, 1f));
        }

        /// <summary>The point at depth z along the camera's view under that screen point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * CameraSpace(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (Math.Abs(p.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            float nx = p.x / (p.z * TanHalf * Aspect), ny = p.y / (p.z * TanHalf);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, p.z);
        }
    }

    public class Texture : Object
    {
        public float mipMapBias { get; set; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.properties) properties[kv.Key] = kv.Value;
        }

        public Color color
        {
            get { return properties.TryGetValue("_Color", out object c) ? (Color)c : Color.white; }
            set { properties["_Color"] = value; }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { properties["_MainTex"] = value; }
        }

        public Texture GetTexture(string name) { return properties.TryGetValue(name, out object t) ? t as Texture : null; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST"] = value; }
    }

    public class Renderer : Component
    {
        Material instance;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>The renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null && sharedMaterial != null) instance = new Material(sharedMaterial);
                return instance;
            }
            set { instance = value; }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
    }

    public class Animator : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public struct CharacterInfo
    {
        public int index;
        public Rect uv;
        public Rect vert;
        public float width;
    }

    public class Font : Object
    {
        public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        /// <summary>The clips PlayOneShot played.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        /// <summary>Sound is only held here, so a delayed play counts as playing at once.</summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { oneShots.Add(c); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Simulation.PlayedClips.Add(clip); }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>A curve through its keys, straight between them and flat outside them; no keys gives 0.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            Keyframe[] k = keys.OrderBy(x => x.time).ToArray();
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float t = (time - k[i - 1].time) / (k[i].time - k[i - 1].time);
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
                }
            }
            return k[k.Length - 1].value;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { Simulation.GuiLabels.Add(text); }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The phone-side methods called, in order, with their arguments.</summary>
        public static readonly List<string> Calls = new List<string>();

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject();
        }

        /// <summary>
        /// The phone side of the 360 payment SDK: it answers by a message to the object holding
        /// the SDK360 script. It never pays (onPayFailed), login fails, quit answers onExitGame and
        /// then closes the app.
        /// The notify address the game passes is never called.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Calls.Add(methodName + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
            string answer;
            switch (methodName)
            {
                case "unityCallSdkFixedPay": answer = "onPayFailed"; break;
                case "unityCallSdkLogin": answer = "onLoginFailed"; break;
                case "unityCallSdkQuit": answer = "onExitGame"; break;
                default: return;
            }
            GameObject sdk = Simulation.SceneObjects.FirstOrDefault(g => g.components.Any(c => c.GetType().Name == "SDK360"));
            if (sdk != null) Simulation.SendMessage(sdk, answer, "");
            if (methodName == "unityCallSdkQuit") Application.Quit();
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
