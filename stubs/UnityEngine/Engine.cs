// Stand-in for Unity's engine (time, logging, cameras, renderers, animation, audio, cursor and
// screen). There is no renderer: cameras only hold their view, renderers their colour, animators
// the parameters they were given, and audio sources when they play.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => World.time;
        public static float deltaTime => World.deltaTime;
        public static float timeScale { get => World.timeScale; set => World.timeScale = value; }
    }

    public static class Debug
    {
        public static void Log(object message) =>
            Host.Out.WriteLine("[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + (message ?? "Null"));

        public static void LogException(Exception e)
        {
            Host.Errors.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; in Unity these give the actual size of the screen or window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag here; Unity closes the built application and ignores the call in the
        /// editor.
        /// </summary>
        public static void Quit() => World.quit = true;
    }

    public static class AudioSettings
    {
        public static double dspTime => World.unscaledTime;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        [SerializeField]
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        // Like Unity, the viewport is clamped to the screen.
        public Rect rect
        {
            get => m_Rect;
            set
            {
                float x = Mathf.Clamp01(value.x), y = Mathf.Clamp01(value.y);
                m_Rect = new Rect(x, y, Mathf.Clamp(value.xMax, x, 1f) - x, Mathf.Clamp(value.yMax, y, 1f) - y);
            }
        }

        public Rect pixelRect => new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.Live())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        // A perspective view: the screen point's place on the plane at distance z in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float nx = (position.x - pixels.x) / pixels.width * 2f - 1f;
            float ny = (position.y - pixels.y) / pixels.height * 2f - 1f;
            float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            float halfWidth = halfHeight * pixels.width / pixels.height;
            return transform.position + transform.rotation * new Vector3(nx * halfWidth, ny * halfHeight, position.z);
        }
    }

    [Serializable]
    public class Material
    {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        public Material material = new Material();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        public List<string> bools = new List<string>();

        /// <summary>
        /// Triggers here only pile up in the list; in Unity a trigger is reset once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);

        public void SetBool(string name, bool value)
        {
            bools.Remove(name);
            if (value) bools.Add(name);
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        double startedAt;

        // Plays on the audio clock, which runs on while the game is paused.
        public void Play()
        {
            playing = true;
            startedAt = AudioSettings.dspTime;
        }

        public void Stop() => playing = false;

        public bool isPlaying =>
            playing && clip != null && enabled && gameObject.activeInHierarchy &&
            (loop || AudioSettings.dspTime - startedAt < clip.length);
    }
}
