// Stand-in for the Unity engine: the plain parts (saved data, screen, application, audio, meshes,
// UI, cameras, effects). There is no renderer, sound device or window: each part keeps what it is
// given so that a host can show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Kept in memory, read on first use from PlayerPrefs.txt in the working directory and written there by Save.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Saved data lives in a tab-separated text file rather than Unity's platform store, and
        /// Application.Quit writes it.
        /// </summary>
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FileName))
                    {
                        foreach (var line in File.ReadAllLines(FileName))
                        {
                            var parts = line.Split('\t', 2);
                            if (parts.Length == 2) values[parts[0]] = parts[1];
                        }
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value.ToString();
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var value) && int.TryParse(value, out var result) ? result : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var value) ? value : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1600;
        public static int height { get; private set; } = 900;
        public static bool fullScreen { get; private set; }
        /// <summary>The monitor's resolution.</summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };

        /// <summary>
        /// The new size applies at once, whereas Unity switches resolution only when the current
        /// frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static bool isPlaying { get; set; } = true;

        public static void Quit()
        {
            foreach (var obj in EngineLoop.Objects.ToList()) obj.SendMessage("OnApplicationQuit");
            PlayerPrefs.Save();
            isPlaying = false;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Returns an operation that is already done, unlike Unity, where unloading runs
        /// asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1, isDone = true };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class AudioClip : Object
    {
        public int samples { get; set; }
        public int frequency { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>What PlayOneShot was given, in order.</summary>
        public List<AudioClip> OneShots { get; } = new List<AudioClip>();
        public double ScheduledTime { get; private set; } = -1;

        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
        public void PlayScheduled(double time) => ScheduledTime = time;
    }

    public static class AudioSettings
    {
        /// <summary>Unscaled seconds since start.</summary>
        public static double dspTime => Time.unscaledTime;
    }

    public class AudioLowPassFilter : Behaviour { }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];

        public void Clear(bool keepVertexLayout = true)
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        /// <summary>
        /// Empty body: no normals are computed, unlike Unity.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public class SkinnedMeshRenderer : Component
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var value) ? value : 0;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.Experimental.VFX
{
    public class VisualEffect : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public int Priority { get; set; } = 10;
    }
}
