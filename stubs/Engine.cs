// A stand-in for the engine: the step and its order, coroutines, level loading, input, cameras, audio
// and UI parts, written from what the scripts and the host call. It renders nothing; the host reads
// the objects to show the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  /// <summary>
  /// What the host drives: its level builder, Load and Step.
  /// </summary>
  public static class Engine {

    public static readonly List<GameObject> objects = new List<GameObject>();

    public static Action<string> levelBuilder;

    internal static readonly List<GameObject> destroying = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static string pendingLevel;

    static bool building;

    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    /// <summary>
    /// Every object goes, then the builder makes the level; Awake waits until it has returned.
    /// </summary>
    public static void Load(string name) {
      foreach (GameObject o in objects) {
        o.destroyed = true;
        o.components.ForEach(c => c.destroyed = true);
      }
      objects.Clear();
      coroutines.Clear();
      destroying.Clear();
      pendingLevel = null;
      building = true;
      try {
        levelBuilder(name);
      } finally {
        building = false;
      }
      objects.Where(o => o.transform.parent == null).ToList().ForEach(Wake);
    }

    /// <summary>
    /// One step of Time.fixedDeltaTime: Awake for what is new, Start, FixedUpdate, physics, Update,
    /// coroutines due, destroys and a pending level load.
    /// </summary>
    public static void Step() {
      Time.steps++;
      objects.Where(o => o.transform.parent == null).ToList().ForEach(Wake);
      Send(null);
      Send("FixedUpdate");
      Physics.Simulate();
      // This stub sends Update once per fixed step, unlike Unity, which runs Update once per
      // rendered frame apart from FixedUpdate.
      Send("Update");
      foreach (Coroutine c in coroutines.ToList()) {
        if (!c.owner || !c.owner.gameObject.activeInHierarchy) {
          c.done = true;
        } else if (!c.done && (c.waitFor == null || c.waitFor.done) && Time.time >= c.until) {
          c.Advance();
        }
      }
      coroutines.RemoveAll(c => c.done);
      destroying.ForEach(Remove);
      destroying.Clear();
      if (pendingLevel != null) {
        Load(pendingLevel);
      }
    }

    static void Remove(GameObject o) {
      foreach (GameObject child in o.transform.children.Select(t => t.gameObject).ToList()) {
        Remove(child);
      }
      o.transform.SetParent(null, false);
      o.destroyed = true;
      o.components.ForEach(c => c.destroyed = true);
      objects.Remove(o);
    }

    internal static void Wake(GameObject o) {
      if (building || !o.activeInHierarchy) {
        return;
      }
      foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) {
        b.awoken = true;
        Call(b, "Awake");
      }
      o.transform.children.Select(t => t.gameObject).ToList().ForEach(Wake);
    }

    static void Send(string message) {
      foreach (MonoBehaviour b in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList()) {
        if (b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) {
          if (!b.started) {
            b.started = true;
            if (Call(b, "Start") is IEnumerator routine) {
              b.StartCoroutine(routine);
            }
          }
          if (message != null) {
            Call(b, message);
          }
        }
      }
    }

    internal static void Notify(GameObject o, string message, object argument) {
      o.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, message, argument));
    }

    internal static object Call(object target, string name, params object[] arguments) {
      (Type, string) key = (target.GetType(), name);
      if (!methods.TryGetValue(key, out MethodInfo m)) {
        methods[key] = m = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      }
      return m == null ? null : m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

  }

  public class Coroutine {

    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal Coroutine waitFor;
    internal float until;
    internal bool done;

    internal void Advance() {
      if (!routine.MoveNext()) {
        done = true;
        return;
      }
      waitFor = routine.Current as Coroutine;
      until = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
    }

  }

  public class WaitForSeconds {

    internal float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }

  }

  public static class Time {

    public const float fixedDeltaTime = 0.02f;

    internal static int steps;

    public static float time { get { return steps * fixedDeltaTime; } }

  }

  public static class Application {

    /// <summary>
    /// At the end of the step every object goes and the host's level builder is called with the name.
    /// </summary>
    public static void LoadLevel(string name) {
      Engine.pendingLevel = name;
    }

  }

  /// <summary>
  /// Set by the host.
  /// </summary>
  public static class Input {

    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static readonly HashSet<string> buttons = new HashSet<string>();
    public static Vector3 mousePosition;

    /// <summary>
    /// An axis that was never set gives 0 in this stub, unlike Unity, which throws for an axis not
    /// set up. The stored value is also returned as is, without Unity's keyboard smoothing.
    /// </summary>
    public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0f; }
    public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

  }

  public enum CursorMode { Auto }

  public static class Cursor {

    /// <summary>
    /// Kept so the host can show it.
    /// </summary>
    public static Texture2D texture;

    /// <summary>
    /// The hotspot and mode are ignored in this stub; Unity uses them.
    /// </summary>
    public static void SetCursor(Texture2D cursor, Vector2 hotspot, CursorMode cursorMode) {
      texture = cursor;
    }

  }

  public static class Screen {

    /// <summary>
    /// These are fixed at 800 by 600 here, whereas Unity reports the real screen size.
    /// </summary>
    public static int width = 800;
    public static int height = 600;

  }

  public static class Random {

    static readonly System.Random generator = new System.Random();

    public static float value { get { return (float)generator.NextDouble(); } }

    public static float Range(float min, float max) { return min + (max - min) * value; }

  }

  public class Camera : Behaviour {

    public float fieldOfView = 60f;

    /// <summary>
    /// The camera tagged "MainCamera".
    /// </summary>
    public static Camera main {
      get { return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c); }
    }

    Vector3 Frustum {
      get {
        float t = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        return new Vector3(t * Screen.width / Screen.height, t, 1f);
      }
    }

    public Ray ScreenPointToRay(Vector3 position) {
      Vector3 d = new Vector3(position.x / Screen.width * 2f - 1f, position.y / Screen.height * 2f - 1f, 1f);
      return new Ray(transform.position, transform.rotation * Vector3.Scale(d, Frustum));
    }

    public Vector3 WorldToScreenPoint(Vector3 position) {
      Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
      Vector3 f = Frustum * l.z;
      return new Vector3((l.x / f.x + 1f) * 0.5f * Screen.width, (l.y / f.y + 1f) * 0.5f * Screen.height, l.z);
    }

  }

  public class AudioClip : Object { }

  public class Texture2D : Object { }

  /// <summary>
  /// Plays nothing; it keeps what it was told.
  /// </summary>
  public class AudioSource : Behaviour {

    public AudioClip clip;
    public float pitch = 1f;

    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }

  }

  public class NavMeshAgent : Behaviour { }

  public class Canvas : Behaviour { }

  public class ExecuteInEditMode : Attribute { }

}

namespace UnityEngine.UI {

  public class Graphic : Behaviour {

    public Color color = Color.white;

  }

  public class Text : Graphic {

    public string text = "";

  }

  public class Image : Graphic { }

}
