// Stand-in engine (not Unity): plain parts, written from Unity's documented behaviour. Nothing is
// drawn or heard: cameras map points, audio sources and particle systems only keep their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5.0f;

        /// <summary>The enabled, active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.sObjects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && go.mIsLive && camera.enabled && go.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>Orthographic: the screen point's z is the distance along the camera's forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 inPosition)
        {
            // Always maps as an orthographic camera of half-height orthographicSize; Unity follows
            // the camera's projection, so a perspective camera maps to other points there.
            float x = (inPosition.x / Screen.width - 0.5f) * 2.0f * orthographicSize * aspect;
            float y = (inPosition.y / Screen.height - 0.5f) * 2.0f * orthographicSize;
            return transform.position + transform.right * x + transform.up * y + transform.forward * inPosition.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 inPosition)
        {
            Vector3 d = inPosition - transform.position;
            float x = Vector3.Dot(d, transform.right) / (2.0f * orthographicSize * aspect) + 0.5f;
            float y = Vector3.Dot(d, transform.up) / (2.0f * orthographicSize) + 0.5f;
            return new Vector3(x * Screen.width, y * Screen.height, Vector3.Dot(d, transform.forward));
        }
    }

    /// <summary>Silent: it only knows whether it is playing and at what pitch.</summary>
    public class AudioSource : Behaviour
    {
        [field: SerializeField] public float pitch { get; set; } = 1.0f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // No clip is played, so isPlaying stays true until Stop is called; in Unity it turns
            // false by itself when a non-looping clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string inName)
        {
            // Any name gives a new shader here; Unity's Shader.Find returns null when no shader of
            // that name exists.
            Shader shader = new Shader();
            shader.name = inName;
            return shader;
        }
    }

    /// <summary>Named colours; a copied material is its own.</summary>
    public class Material : Object
    {
        Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        public Material(Shader inShader)
        {
            name = inShader.name;
        }

        public Material(Material inSource)
        {
            name = inSource.name;
            mColors = new Dictionary<string, Color>(inSource.mColors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Color GetColor(string inName)
        {
            Color c;
            return mColors.TryGetValue(inName, out c) ? c : Color.white;
        }

        public void SetColor(string inName, Color inColor)
        {
            mColors[inName] = inColor;
        }

        internal override Object CloneObject()
        {
            return new Material(this);
        }
    }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [SerializeField] Material mSharedMaterial;
        Material mInstance;

        public Material sharedMaterial
        {
            get { return mSharedMaterial; }
            set { mSharedMaterial = value; mInstance = null; }
        }

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (mInstance == null && mSharedMaterial != null)
                {
                    mInstance = (Material)Instantiate(mSharedMaterial);
                    mSharedMaterial = mInstance;
                }
                return mInstance;
            }
            set { mSharedMaterial = value; mInstance = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        [field: SerializeField] public float time { get; set; } = 5.0f;
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        [field: SerializeField] public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            // Returns the shared mesh itself; Unity's mesh getter gives the filter its own copy on
            // first use, so edits here reach every filter sharing it.
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] mVertices = new Vector3[0];
        Vector2[] mUv = new Vector2[0];
        int[] mTriangles = new int[0];

        public Bounds bounds { get; private set; }

        /// <summary>A copy each time, as Unity gives; setting them recalculates the bounds.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])mVertices.Clone(); }
            set
            {
                mVertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])mUv.Clone(); }
            set { mUv = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])mTriangles.Clone(); }
            // Unlike vertices, setting triangles leaves bounds as they were; Unity recalculates
            // the bounds when a triangle array is assigned.
            set { mTriangles = (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return mVertices.Length; }
        }

        void RecalculateBounds()
        {
            Bounds b = new Bounds(mVertices.Length > 0 ? mVertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in mVertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }
    }

    /// <summary>Playing from Play until its duration has passed (scaled time); Simulate restarts it paused.</summary>
    public class ParticleSystem : Component
    {
        [field: SerializeField] public float duration { get; set; } = 5.0f;
        bool mIsPlaying;
        float mElapsed;
        float mStartTime;

        public bool isPlaying
        {
            get { return mIsPlaying && Time.time - mStartTime < duration; }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                mStartTime = Time.time - mElapsed;
                mElapsed = 0.0f;
                mIsPlaying = true;
            }
        }

        /// <summary>
        /// Emits nothing in this stub; Unity's Emit spawns inCount particles at once.
        /// </summary>
        public void Emit(int inCount)
        {
        }

        public void Simulate(float inTime)
        {
            mIsPlaying = false;
            mElapsed = inTime;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float inTime, float inValue)
        {
            time = inTime;
            value = inValue;
        }
    }

    /// <summary>Linear between its keys, held flat beyond the ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] inKeys)
        {
            keys = inKeys;
        }

        public int length
        {
            get { return keys.Length; }
        }

        public float Evaluate(float inTime)
        {
            if (keys.Length == 0)
            {
                return 0.0f;
            }
            if (inTime <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; ++i)
            {
                if (inTime <= keys[i].time)
                {
                    // A straight-line blend between neighbouring keys; Unity evaluates a Hermite
                    // curve from each key's tangents, so values between keys can differ.
                    float t = (inTime - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, t);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>Draws nothing: there is no editor.</summary>
    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 inFrom, Vector3 inTo)
        {
        }

        public static void DrawRay(Vector3 inFrom, Vector3 inDirection)
        {
        }

        public static void DrawSphere(Vector3 inCenter, float inRadius)
        {
        }

        public static void DrawWireSphere(Vector3 inCenter, float inRadius)
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }

    /// <summary>Draws nothing: there is no screen.</summary>
    public static class GUILayout
    {
        public static void Box(string inText, params GUILayoutOption[] inOptions)
        {
        }

        public static bool Button(string inText, params GUILayoutOption[] inOptions)
        {
            // Always false, so no click is ever reported; Unity's Button returns true in the frame
            // it is clicked.
            return false;
        }

        public static GUILayoutOption Width(float inWidth)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float inHeight)
        {
            return new GUILayoutOption();
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values of its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        Dictionary<string, float> mValues = new Dictionary<string, float>();

        public AudioMixer(params string[] inExposedParameters)
        {
            foreach (string parameter in inExposedParameters)
            {
                mValues[parameter] = 0.0f;
            }
        }

        public bool SetFloat(string inName, float inValue)
        {
            if (!mValues.ContainsKey(inName))
            {
                return false;
            }
            mValues[inName] = inValue;
            return true;
        }

        public bool GetFloat(string inName, out float outValue)
        {
            return mValues.TryGetValue(inName, out outValue);
        }
    }
}
