// Stand-in for the Unity engine (see README.md): audio that plays for its clip's length, plain
// renderers and assets, JSON, settings and the other engine services the scripts name. Nothing is
// drawn or heard.
using System;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>
    /// Play on an enabled source with a clip plays it for clip.length seconds of game time (for ever
    /// when loop is set); Stop, disabling the source, or giving it another clip ends it.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing;
        double startTime;
        AudioClip current;

        public AudioClip clip
        {
            get => current;
            set
            {
                playing &= ReferenceEquals(value, current);
                current = value;
            }
        }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying => playing && isActiveAndEnabled && clip && (loop || Time.now - startTime < clip.length);

        public void Play()
        {
            playing = isActiveAndEnabled && clip;
            startTime = Time.now;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Renderer : Component
    {
        Material sharedCopy;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => sharedCopy ??= new Material();
            set => sharedCopy = value;
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }
    }

    public class Texture : Object
    {
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>
    /// Public fields, handed on to System.Text.Json; malformed JSON throws ArgumentException, as
    /// Unity's does.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException(e.Message, e);
            }
        }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// A folder under the temp dir unless the host sets it (the setter is stand-in only).
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Path.GetTempPath(), "unity-stand-in");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }

        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing: there is no renderer.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public class UnassignedReferenceException : SystemException
    {
        public UnassignedReferenceException(string message) : base(message)
        {
        }
    }
}
