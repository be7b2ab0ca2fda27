// Stand-in for the game engine (UnityEngine): camera, renderers, particles, animation, audio source, GUI and
// Gizmos. Not the real engine: nothing is drawn or played; each keeps its state for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera; orthographicSize is half the view's height in world units.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        /// <summary>The camera of the active object tagged "MainCamera".</summary>
        public static Camera main { get { var g = GameObject.FindGameObjectWithTag("MainCamera"); return g is null ? null : g.GetComponent<Camera>(); } }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position; float h = Screen.height / 2f;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / h * orthographicSize, c.y + (p.y - h) / h * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position; float h = Screen.height / 2f;
            return new Vector3((w.x - c.x) / orthographicSize * h + Screen.width / 2f, (w.y - c.y) / orthographicSize * h + h, w.z - c.z);
        }
        /// <summary>A ray from the camera's depth along +z through the point.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material mat;
        [NonSerialized] bool own;
        /// <summary>This renderer's own material (a copy of the shared one on first use, as in the engine).</summary>
        public Material material
        {
            get { if (!own) { mat = mat is null ? new Material() : new Material(mat); own = true; } return mat; }
            set { mat = value; own = true; }
        }
        public Material sharedMaterial { get => mat; set => mat = value; }
        /// <summary>A unit box scaled by the object's lossy scale.</summary>
        public Bounds bounds => new Bounds(transform.position, Collider.Abs(transform.lossyScale));
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) { if (index >= points.Length) positionCount = index + 1; points[index] = position; }
        public Vector3 GetPosition(int index) => points[index];
    }

    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation { get; set; } = new Color[5];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    /// <summary>Keeps which clip plays and each state's speed; nothing animates.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public string playing { get; private set; }
        [NonSerialized] readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name }; return s; }
        }
        public void AddClip(AnimationClip clip, string newName) => this[newName].clip = clip;
        public bool Play() { isPlaying = true; playing = clip?.name; return true; }
        public void Stop() { isPlaying = false; playing = null; }
    }

    /// <summary>Records the names of the clips it plays into Engine.Sounds.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; if (!(clip is null)) Engine.Sounds.Add(clip.name); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (!(clip is null)) Engine.Sounds.Add(clip.name); }
    }

    /// <summary>Records each control into Engine.Gui; a button is pressed when the mouse went down inside it
    /// this frame (GUI y counts from the top).</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Engine.Gui.Add("Button \"" + text + "\" " + position);
            var m = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
        }
        public static void Label(Rect position, string text) => Engine.Gui.Add("Label \"" + text + "\" " + position);
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) => Engine.Gui.Add("Label \"" + text + "\"");
        public static string TextField(string text, params GUILayoutOption[] options) { Engine.Gui.Add("TextField \"" + text + "\""); return text; }
        public static GUILayoutOption MaxWidth(float width) => new GUILayoutOption();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
