// A stand-in for the engine's physics, written from what the scripts call: rigidbodies, box and sphere
// colliders, queries, swept contacts and triggers, and the layer matrix. Each moving collider is
// swept as a sphere of its smallest half-size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

  public enum ForceMode { Force, VelocityChange }

  public class Rigidbody : Component {

    public float mass = 1f;
    public float drag;
    public float angularDrag = 0.05f;
    public float maxAngularVelocity = 7f;
    public Vector3 velocity;
    public Vector3 angularVelocity;
    public bool useGravity = true;
    public bool isKinematic;

    internal Vector3 force, torque, lastPosition;
    internal bool tracked;

    public void AddForce(Vector3 f) { force += f; }

    public void AddRelativeForce(Vector3 f) { force += transform.rotation * f; }

    public void AddTorque(Vector3 t) { torque += t; }

    public void AddRelativeTorque(Vector3 t, ForceMode mode) {
      if (mode == ForceMode.VelocityChange) {
        angularVelocity += transform.rotation * t;
      } else {
        torque += transform.rotation * t;
      }
    }

    public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) {
      Vector3 away = transform.position - explosionPosition;
      if (away.magnitude < explosionRadius) {
        AddForce((away + Vector3.up * upwardsModifier).normalized * explosionForce * (1f - away.magnitude / explosionRadius));
      }
    }

    internal void Integrate(float dt) {
      Collider shape = GetComponent<Collider>();
      float extent = shape ? shape.Extent : 1f;
      velocity += (useGravity ? Physics.gravity : Vector3.zero) * dt + force * (dt / mass);
      // Every body turns as a solid sphere with the collider's Extent as radius, boxes included.
      // Unity derives an inertia tensor from the collider shapes.
      angularVelocity += torque * (dt / (0.4f * mass * extent * extent));
      velocity *= Mathf.Clamp01(1f - drag * dt);
      angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
      if (angularVelocity.magnitude > maxAngularVelocity) {
        angularVelocity = angularVelocity.normalized * maxAngularVelocity;
      }
      transform.position += velocity * dt;
      transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }

  }

  public abstract class Collider : Component {

    public bool isTrigger;

    internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

    internal abstract Vector3 Center { get; }

    /// <summary>
    /// The radius a moving collider is swept with.
    /// </summary>
    internal abstract float Radius { get; }

    internal abstract float Extent { get; }

    internal abstract Vector3 ClosestPoint(Vector3 p);

    /// <summary>
    /// Where a ray meets the shape grown by inflate; false when a ray of a query starts inside it.
    /// </summary>
    internal abstract bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal);

  }

  public class BoxCollider : Collider {

    public Vector3 center;
    public Vector3 size = Vector3.one;

    internal override Vector3 Center { get { return transform.TransformPoint(center); } }

    Vector3 Half {
      get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
    }

    internal override float Radius { get { Vector3 h = Half; return MathF.Min(h.x, MathF.Min(h.y, h.z)); } }

    internal override float Extent { get { return Half.magnitude; } }

    Vector3 Local(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - Center); }

    internal override Vector3 ClosestPoint(Vector3 p) {
      Vector3 l = Local(p), h = Half;
      for (int i = 0; i < 3; i++) {
        l[i] = Mathf.Clamp(l[i], -h[i], h[i]);
      }
      return Center + transform.rotation * l;
    }

    internal override bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal) {
      Vector3 o = Local(origin), d = Quaternion.Inverse(transform.rotation) * direction, h = Half + Vector3.one * inflate, n = Vector3.zero;
      float near = float.NegativeInfinity, far = float.PositiveInfinity;
      bool inside = true;
      for (int i = 0; i < 3; i++) {
        inside &= Mathf.Abs(o[i]) <= h[i];
        if (Mathf.Abs(d[i]) < 1e-9f) {
          far = Mathf.Abs(o[i]) > h[i] ? float.NegativeInfinity : far;
          continue;
        }
        float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
        if (MathF.Min(t1, t2) > near) {
          near = MathF.Min(t1, t2);
          n = Vector3.zero;
          n[i] = -MathF.Sign(d[i]);
        }
        far = MathF.Min(far, MathF.Max(t1, t2));
      }
      if (inside && inflate > 0) {
        // A swept body that is already inside is held at the nearest face.
        int face = 0;
        for (int i = 1; i < 3; i++) {
          face = h[i] - Mathf.Abs(o[i]) < h[face] - Mathf.Abs(o[face]) ? i : face;
        }
        n = Vector3.zero;
        n[face] = MathF.Sign(o[face]);
        near = 0;
      }
      distance = near;
      normal = transform.rotation * n;
      return inside ? inflate > 0 && Vector3.Dot(n, d) < 0 : near <= far && near >= 0;
    }

  }

  public class SphereCollider : Collider {

    public float radius = 0.5f;

    internal override Vector3 Center { get { return transform.position; } }

    internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * MathF.Max(Mathf.Abs(s.x), MathF.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }

    internal override float Extent { get { return Radius; } }

    internal override Vector3 ClosestPoint(Vector3 p) {
      Vector3 m = p - Center;
      return m.magnitude <= Radius ? p : Center + m.normalized * Radius;
    }

    internal override bool Cast(Vector3 origin, Vector3 direction, float inflate, out float distance, out Vector3 normal) {
      Vector3 m = origin - Center;
      float r = Radius + inflate, b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - r * r;
      distance = -b - MathF.Sqrt(MathF.Max(0f, b * b - c));
      normal = (m + direction * distance).normalized;
      return c > 0 && b < 0 && b * b >= c;
    }

  }

  public struct Ray {

    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

  }

  public struct RaycastHit {

    public Vector3 point;
    public Transform transform;

  }

  public struct ContactPoint {

    public Vector3 point, normal;

  }

  public class Collision {

    public GameObject gameObject;
    public ContactPoint[] contacts;

  }

  public static class Physics {

    internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

    static readonly bool[,] ignored = new bool[32, 32];

    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(), inside = new HashSet<(Collider, Collider)>();

    public static void IgnoreLayerCollision(int layer1, int layer2) {
      ignored[layer1, layer2] = ignored[layer2, layer1] = true;
    }

    static List<Collider> Colliders(int layerMask) {
      return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.components).OfType<Collider>().ToList();
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
      return Colliders(layerMask).Where(c => (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
    }

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
      return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
    }

    /// <summary>
    /// The nearest hit; a collider that holds the origin is not hit.
    /// </summary>
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
      direction = direction.normalized;
      Collider hit = Nearest(Colliders(layerMask), origin, direction, 0f, ref maxDistance, out _);
      hitInfo = hit ? new RaycastHit { point = origin + direction * maxDistance, transform = hit.transform } : new RaycastHit();
      return hit;
    }

    /// <summary>
    /// The nearest collider, grown by inflate, that a ray meets within distance, which it then holds.
    /// </summary>
    static Collider Nearest(IEnumerable<Collider> colliders, Vector3 origin, Vector3 direction, float inflate, ref float distance, out Vector3 normal) {
      Collider nearest = null;
      normal = Vector3.zero;
      foreach (Collider c in colliders) {
        if (c.Cast(origin, direction, inflate, out float d, out Vector3 n) && d <= distance) {
          distance = d;
          nearest = c;
          normal = n;
        }
      }
      return nearest;
    }

    static bool Meet(Collider a, Collider b) {
      return a.attachedRigidbody != b.attachedRigidbody && !ignored[a.gameObject.layer, b.gameObject.layer];
    }

    /// <summary>
    /// Moves the bodies, sweeps each from where it was to where it is, stops it against a solid
    /// collider with no rigidbody or a kinematic one, and sends the contact and trigger messages.
    /// </summary>
    internal static void Simulate() {
      List<Collider> all = Colliders(-1);
      HashSet<(Collider, Collider)> nowTouching = new HashSet<(Collider, Collider)>(), nowInside = new HashSet<(Collider, Collider)>();
      foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Rigidbody>().ToList()) {
        Vector3 from = body.tracked ? body.lastPosition : body.transform.position;
        if (!body.isKinematic) {
          body.Integrate(Time.fixedDeltaTime);
          foreach (Collider c in all.Where(c => !c.isTrigger && c.attachedRigidbody == body)) {
            Sweep(body, c, from, all.Where(o => !o.isTrigger && Meet(c, o)), nowTouching);
          }
        }
        body.force = body.torque = Vector3.zero;
        body.lastPosition = body.transform.position;
        body.tracked = true;
      }
      foreach (Collider c in all.Where(c => !c.isTrigger && c.attachedRigidbody)) {
        // Overlap is judged from the solid collider's centre and smallest half-size, so a box's
        // corners can reach into a trigger unseen, and a trigger only meets solid colliders that
        // have a rigidbody. Unity tests the full shapes and also reports a trigger with a
        // rigidbody touching a static collider.
        foreach (Collider t in all.Where(t => t.isTrigger && Meet(c, t) && (t.ClosestPoint(c.Center) - c.Center).magnitude <= c.Radius)) {
          nowInside.Add((c, t));
        }
      }
      foreach ((Collider c, Collider t) in nowInside.Except(inside)) {
        Engine.Notify(c.gameObject, "OnTriggerEnter", t);
        Engine.Notify(t.gameObject, "OnTriggerEnter", c);
      }
      foreach ((Collider c, Collider t) in inside.Except(nowInside).Where(p => p.Item1 && p.Item2)) {
        Engine.Notify(c.gameObject, "OnTriggerExit", t);
        Engine.Notify(t.gameObject, "OnTriggerExit", c);
      }
      touching = nowTouching;
      inside = nowInside;
    }

    static void Sweep(Rigidbody body, Collider c, Vector3 from, IEnumerable<Collider> others, HashSet<(Collider, Collider)> nowTouching) {
      Vector3 offset = c.Center - body.transform.position, start = from + offset, path = c.Center - start;
      float length = path.magnitude, nearest = length;
      if (length < 1e-6f) {
        return;
      }
      Collider hit = Nearest(others, start, path / length, c.Radius, ref nearest, out Vector3 normal);
      if (hit == null) {
        return;
      }
      Vector3 point = start + path / length * nearest;
      // A hit on another non-kinematic body sends the message but stops and pushes neither body.
      // Unity resolves contacts between dynamic bodies as well.
      if (!hit.attachedRigidbody || hit.attachedRigidbody.isKinematic) {
        body.transform.position = point + normal * 0.001f - offset;
        // Only the velocity into the surface is removed, with no bounce and no friction, whereas
        // Unity's default material applies friction.
        body.velocity -= normal * MathF.Min(0f, Vector3.Dot(body.velocity, normal));
      }
      nowTouching.Add((c, hit));
      if (!touching.Contains((c, hit))) {
        Vector3 contact = point - normal * c.Radius;
        // Only OnCollisionEnter is sent, once per pair until the pair stops touching. Unity also
        // sends OnCollisionStay and OnCollisionExit.
        Engine.Notify(c.gameObject, "OnCollisionEnter", new Collision { gameObject = hit.gameObject, contacts = new[] { new ContactPoint { point = contact, normal = normal } } });
        Engine.Notify(hit.gameObject, "OnCollisionEnter", new Collision { gameObject = c.gameObject, contacts = new[] { new ContactPoint { point = contact, normal = -normal } } });
      }
    }

  }

}
