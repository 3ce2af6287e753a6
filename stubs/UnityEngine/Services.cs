// Engine stand-in for Unity (not Unity's code): renderers, sound, animation, prefs, scenes, URLs, logging and attributes.
// Nothing is drawn or heard: each records what it was told.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>Stand-in record of every PlayOneShot clip, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { oneShots.Add(clip); }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in record of the state it was last told to play.</summary>
        public string currentState { get; private set; }
        public void Play(string stateName) { currentState = stateName; }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { currentState = stateName; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { ints[key] = value; }
        /// <summary>Kept in memory, so there is nothing to write.</summary>
        public static void Save() { }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine(url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scenes are not written here: loading one only makes its name the active scene's.</summary>
    public static class SceneManager
    {
        static string active = "";
        public static void LoadScene(string sceneName) { active = sceneName; }
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
