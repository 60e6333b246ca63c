// A stand-in for the engine's objects, components and transforms, written from what the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

  public class Object {

    public string name;

    internal bool destroyed;

    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

    public static implicit operator bool(Object o) { return !IsNull(o); }
    public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public override bool Equals(object o) { return ReferenceEquals(this, o); }
    public override int GetHashCode() { return base.GetHashCode(); }

    public static GameObject Instantiate(GameObject original) {
      return Instantiate(original, original.transform.position, original.transform.rotation);
    }

    /// <summary>
    /// Copies the whole tree, then points every copied field that referred inside the original at its
    /// copy. The copy is active and wakes at once.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
      Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
      GameObject copy = Copy(original, null, copies);
      foreach (Object o in copies.Values) {
        for (System.Type t = o.GetType(); o is Component && t != typeof(Component); t = t.BaseType) {
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            if (f.GetValue(o) is Object value && copies.ContainsKey(value)) {
              f.SetValue(o, copies[value]);
            }
          }
        }
      }
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      // Every clone is switched on here, even when the original was inactive, whereas Unity gives
      // the clone the original's active state.
      copy.activeSelf = true;
      Engine.Wake(copy);
      return copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
      GameObject copy = new GameObject(original.name) { layer = original.layer, tag = original.tag, activeSelf = original.activeSelf };
      copies[original] = copy;
      copies[original.transform] = copy.transform;
      copy.transform.SetParent(parent, false);
      copy.transform.localPosition = original.transform.localPosition;
      copy.transform.localRotation = original.transform.localRotation;
      copy.transform.localScale = original.transform.localScale;
      foreach (Component c in original.components) {
        if (!(c is Transform)) {
          // MemberwiseClone copies every field, private ones too, and the clone shares lists and
          // arrays with the original. Unity copies only serialized fields and gives the clone its
          // own collections.
          Component n = (Component)c.MemberwiseClone();
          n.gameObject = copy;
          n.awoken = n.started = false;
          copy.components.Add(n);
          copies[c] = n;
        }
      }
      foreach (Transform child in original.transform.children.ToArray()) {
        Copy(child.gameObject, copy.transform, copies);
      }
      return copy;
    }

    /// <summary>
    /// Takes effect at the end of the step, children included.
    /// </summary>
    public static void Destroy(Object obj) {
      // Only GameObjects can be destroyed in this stub: passing a component throws an invalid
      // cast, where Unity removes just that component.
      Engine.destroying.Add((GameObject)obj);
    }

  }

  public class GameObject : Object {

    public int layer;
    public string tag = "Untagged";

    public bool activeSelf { get; internal set; }

    public Transform transform { get; private set; }

    internal List<Component> components = new List<Component>();

    public GameObject(string name) {
      this.name = name;
      activeSelf = true;
      transform = new Transform();
      transform.gameObject = this;
      components.Add(transform);
      Engine.objects.Add(this);
    }

    public bool activeInHierarchy {
      get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) {
      activeSelf = value;
      Engine.Wake(this);
    }

    public T AddComponent<T>() where T : Component, new() {
      T c = new T();
      c.gameObject = this;
      components.Add(c);
      Engine.Wake(this);
      return c;
    }

    public T GetComponent<T>() {
      foreach (Component c in components) {
        if (c is T t) {
          return t;
        }
      }
      return default(T);
    }

    public T GetComponentInParent<T>() {
      for (Transform t = transform; t != null; t = t.parent) {
        T found = t.gameObject.GetComponent<T>();
        if (found != null) {
          return found;
        }
      }
      return default(T);
    }

    public T GetComponentInChildren<T>() {
      T[] all = GetComponentsInChildren<T>();
      return all.Length > 0 ? all[0] : default(T);
    }

    /// <summary>
    /// Components on inactive children are included here. Unity's GetComponentsInChildren and
    /// GetComponentInChildren, when called without includeInactive, skip inactive GameObjects.
    /// </summary>
    public T[] GetComponentsInChildren<T>() {
      List<T> found = new List<T>();
      foreach (Component c in components) {
        if (c is T t) {
          found.Add(t);
        }
      }
      foreach (Transform child in transform.children) {
        found.AddRange(child.gameObject.GetComponentsInChildren<T>());
      }
      return found.ToArray();
    }

    public static GameObject Find(string name) {
      return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
    }

  }

  public class Component : Object {

    public GameObject gameObject { get; internal set; }

    internal bool awoken, started;

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

  }

  public class Behaviour : Component {

    public bool enabled = true;

  }

  /// <summary>
  /// Messages (Awake, Start, FixedUpdate, Update, OnCollisionEnter, OnTriggerEnter, OnTriggerExit) are
  /// found by name at any access level.
  /// </summary>
  public class MonoBehaviour : Behaviour {

    public Coroutine StartCoroutine(string methodName) {
      return StartCoroutine((IEnumerator)Engine.Call(this, methodName));
    }

    public Coroutine StartCoroutine(string methodName, object value) {
      return StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
    }

    public Coroutine StartCoroutine(IEnumerator routine) {
      Coroutine c = new Coroutine { owner = this, routine = routine };
      Engine.coroutines.Add(c);
      c.Advance();
      return c;
    }

  }

  public class Transform : Component {

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get; private set; }

    internal List<Transform> children = new List<Transform>();

    public void SetParent(Transform newParent) { SetParent(newParent, true); }

    public void SetParent(Transform newParent, bool worldPositionStays) {
      Vector3 p = position;
      Quaternion r = rotation;
      if (parent != null) {
        parent.children.Remove(this);
      }
      parent = newParent;
      if (newParent != null) {
        newParent.children.Add(this);
      }
      // Only world position and rotation are kept here. Unity also changes localScale to keep the
      // world scale.
      if (worldPositionStays) {
        position = p;
        rotation = r;
      }
    }

    public Vector3 position {
      get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
      set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
    }

    public Quaternion rotation {
      get { return parent == null ? localRotation : parent.rotation * localRotation; }
      set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
    }

    public Vector3 eulerAngles {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }

    public Vector3 localEulerAngles {
      get { return localRotation.eulerAngles; }
      set { localRotation = Quaternion.Euler(value); }
    }

    internal Vector3 lossyScale {
      get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
    }

    public Vector3 forward { get { return rotation * Vector3.forward; } }
    public Vector3 up { get { return rotation * Vector3.up; } }
    public Vector3 right { get { return rotation * Vector3.right; } }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
      return parent == null ? local : parent.TransformPoint(local);
    }

    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition);
      return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
    }

    public Vector3 InverseTransformDirection(Vector3 direction) {
      return Quaternion.Inverse(rotation) * direction;
    }

    public void LookAt(Transform target) {
      Vector3 direction = target.position - position;
      if (direction != Vector3.zero) {
        rotation = Quaternion.LookRotation(direction);
      }
    }

    public void Translate(Vector3 translation) {
      position += rotation * translation;
    }

  }

  /// <summary>
  /// In this stub it is a separate component beside the object's Transform, so anchoredPosition
  /// moves nothing. In Unity, RectTransform derives from Transform and takes its place.
  /// </summary>
  public class RectTransform : Component {

    public Vector2 anchoredPosition;

  }

}
