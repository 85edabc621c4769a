// Stand-in for the Unity engine's physics, rendering and sound components, its static services
// (Time, Application, Input, Screen, Debug, PlayerPrefs) and the script attributes. Rendering and
// sound are plain data: nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// Moves the transform at once, where Unity's MovePosition moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rotation) { transform.rotation = rotation; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Center { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }

        /// <summary>How far the two world boxes overlap on each axis; rotation is ignored.</summary>
        internal Vector3 Overlap(BoxCollider other)
        {
            Vector3 d = other.Center - Center;
            Vector3 reach = (Vector3.Scale(transform.lossyScale, size) + Vector3.Scale(other.transform.lossyScale, other.size)) * 0.5f;
            return new Vector3(Math.Abs(reach.x) - Math.Abs(d.x), Math.Abs(reach.y) - Math.Abs(d.y), Math.Abs(reach.z) - Math.Abs(d.z));
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;

        public Collision(GameObject other, Vector3 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { normal = normal } };
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Reading this gives the assigned Material itself, so renderers given one Material share
        /// it; Unity's getter gives each renderer its own copy on first read.
        /// </summary>
        public Material material;
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One Shader a name.</summary>
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on the first call; Unity's Find returns null for a
            // shader it does not know.
            if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public Texture GetTexture(int nameID) { return textures.TryGetValue(nameID, out Texture t) ? t : null; }
        public void SetTexture(int nameID, Texture texture) { textures[nameID] = texture; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }

        /// <summary>The screen is blank: what is read is opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // The source rectangle and destination offsets are ignored, and the whole texture is
            // filled.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(0, 0, 0);
        }

        /// <summary>An 8-bit RGBA PNG, rows top first as PNG keeps them.</summary>
        public byte[] EncodeToPNG()
        {
            var rows = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                rows.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) rows.WriteByte((byte)(Mathf.Clamp01(v) * 255 + 0.5f));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) rows.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
            png.Write(BigEndian(data.Length));
            png.Write(body);
            png.Write(BigEndian((int)~crc));
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { files[fieldName] = contents; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public static class Time
    {
        public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, timeScale = 1;
        public static int frameCount;
        /// <summary>
        /// Unlike Unity's, this ignores timeScale and deltaTime: it is the frame count times
        /// fixedDeltaTime, so frame 50 gives 1.
        /// </summary>
        public static float time { get { return frameCount * fixedDeltaTime; } }
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>Destroys every object not kept by DontDestroyOnLoad; the host then builds the level.</summary>
        public static void LoadLevel(int index)
        {
            // Objects are destroyed at once, whereas Unity finishes a LoadLevel after the current
            // frame.
            foreach (GameObject g in EngineLoop.objects.Where(g => g.transform.parent == null && !g.kept).ToList())
                EngineLoop.DestroyNow(g);
            loadedLevel = index;
        }
    }

    public static class Input
    {
        /// <summary>The device's tilt, set by the host.</summary>
        public static Vector3 acceleration;
    }

    public static class Screen
    {
        public static int width = 320, height = 480, sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>The device's stored preferences, in memory.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }
}
