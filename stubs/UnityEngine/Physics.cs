// Stand-in for Unity's physics: sphere and box colliders, queries (Raycast, SphereCastAll, OverlapSphere,
// triggers included) and a plain step for Rigidbodies: move by velocity in sub-steps, drag, sliding friction
// on the table that turns spin into roll, balls that touch while closing exchange velocity, static
// colliders (cushions) reflect, and the OnCollisionEnter / OnTriggerEnter / OnTriggerStay messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float staticFriction = 0.6f, dynamicFriction = 0.6f, bounciness;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial material = new PhysicMaterial();
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
        internal virtual bool OverlapsSphere(Vector3 c, float r) => false;
        internal virtual Vector3 ClosestPoint(Vector3 p) => transform.position;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        // the world centre and radius, taken again when a transform has moved since
        Vector3 centre;
        float worldRadius;
        int version = -1;
        void Refresh()
        {
            if (version == Transform.Version) return;
            centre = transform.position;
            worldRadius = radius * Math.Max(transform.localScale.x, Math.Max(transform.localScale.y, transform.localScale.z));
            version = Transform.Version;
        }
        internal float WorldRadius { get { Refresh(); return worldRadius; } }
        internal Vector3 Centre { get { Refresh(); return centre; } }
        internal override bool Raycast(Ray ray, out float distance) => RaySphere(ray, Centre, WorldRadius, out distance);
        internal override bool OverlapsSphere(Vector3 c, float r) => (c - Centre).magnitude < r + WorldRadius;
        internal override Vector3 ClosestPoint(Vector3 p) => Centre + (p - Centre).normalized * WorldRadius;

        internal static bool RaySphere(Ray ray, Vector3 center, float r, out float distance)
        {
            Vector3 oc = ray.origin - center;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            distance = 0;
            if (c <= 0) return false; // starts inside: not reported, as in Unity
            float disc = b * b - c;
            if (disc < 0) return false;
            distance = -b - (float)Math.Sqrt(disc);
            return distance >= 0;
        }
    }

    /// <summary>An oriented box: its centre and size in the transform's space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        // the world centre, rotation and half size, taken again when a transform has moved since
        Vector3 worldCentre, half;
        Quaternion rotation, inverse;
        int version = -1;
        void Refresh()
        {
            if (version == Transform.Version) return;
            half = new Vector3(Math.Abs(size.x * transform.localScale.x), Math.Abs(size.y * transform.localScale.y), Math.Abs(size.z * transform.localScale.z)) * 0.5f;
            rotation = transform.rotation;
            inverse = Quaternion.Inverse(rotation);
            worldCentre = transform.TransformPoint(center);
            version = Transform.Version;
        }
        Vector3 Half { get { Refresh(); return half; } }
        Vector3 ToLocal(Vector3 p) { Refresh(); return inverse * (p - worldCentre); }
        Vector3 ToWorld(Vector3 p) { Refresh(); return rotation * p + worldCentre; }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 l = ToLocal(p), h = Half;
            return ToWorld(new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z)));
        }
        internal override bool OverlapsSphere(Vector3 c, float r) => (ClosestPoint(c) - c).magnitude < r;

        internal override bool Raycast(Ray ray, out float distance) => RayBox(ray, 0f, out distance);

        // A ray against the box grown by a radius (a sphere cast against a box, with rounded corners ignored).
        internal bool RayBox(Ray ray, float grow, out float distance)
        {
            Vector3 o = ToLocal(ray.origin), d = inverse * ray.direction, h = half + Vector3.one * grow;
            distance = 0;
            if (Math.Abs(o.x) <= h.x && Math.Abs(o.y) <= h.y && Math.Abs(o.z) <= h.z) return false; // starts inside
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            distance = tmin;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 v;
        public Vector3 angularVelocity;
        public Vector3 velocity
        {
            get => v;
            set { v = value; if (value.sqrMagnitude > 0 && !Time.inFixed) Network.Moved(this); }
        }
        public float maxAngularVelocity = 7f, drag, angularDrag = 0.05f, mass = 1f;
        public bool isKinematic;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public GameObject gameObject;
        public Collider collider;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        /// <summary>The pull of friction on a ball that slides on the table, and the rolling resistance (units/s²).</summary>
        public static float slidingFriction = 6f, rollingResistance = 0.8f;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> inTrigger = new HashSet<(Collider, Collider)>();

        internal static void Reset() { touching.Clear(); inTrigger.Clear(); collidersVersion = -1; }
        internal static void Forget(Component c)
        {
            touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c);
            inTrigger.RemoveWhere(p => p.Item1 == c || p.Item2 == c);
        }

        // the scene's active colliders, gathered again only when the scene changed (the computer player casts millions of rays)
        static Collider[] colliders = new Collider[0];
        static int collidersVersion = -1;
        static Collider[] Colliders()
        {
            if (collidersVersion != UnityStandIn.Runtime.SceneVersion)
            {
                colliders = UnityStandIn.Runtime.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).ToArray();
                collidersVersion = UnityStandIn.Runtime.SceneVersion;
            }
            return colliders;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            bool found = false;
            foreach (var c in Colliders())
                if (c.Raycast(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                    found = true;
                }
            return found;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                float d;
                bool hit = c is SphereCollider s ? SphereCollider.RaySphere(ray, s.Centre, s.WorldRadius + radius, out d)
                    : c is BoxCollider b ? b.RayBox(ray, radius, out d) : c.Raycast(ray, out d);
                if (!hit || d > maxDistance) continue;
                Vector3 centre = ray.GetPoint(d);
                hits.Add(new RaycastHit { collider = c, distance = d, point = c.ClosestPoint(centre) });
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => c.OverlapsSphere(position, radius)).ToArray();

        /// <summary>One fixed step of the plain physics.</summary>
        internal static void Step(float dt)
        {
            var bodies = UnityStandIn.Runtime.Objects.Where(g => g.activeInHierarchy)
                .Select(g => g.GetComponent<Rigidbody>()).Where(b => b && !b.isKinematic && b.GetComponent<SphereCollider>()).ToList();
            var all = Colliders().ToList();
            var statics = all.Where(c => !c.isTrigger && !(c.attachedRigidbody is Rigidbody r && bodies.Contains(r))).ToList();
            var triggers = all.Where(c => c.isTrigger).ToList();
            var table = statics.OfType<BoxCollider>().FirstOrDefault(c => c.name == "Losa");
            // a ball under the slate has dropped into a pocket or lies in the tray, where Unity's gravity takes it
            // away; with no gravity here it touches no other ball (else it bounces a falling ball back to the table)
            float under = table != null ? table.ClosestPoint(Vector3.up * 100f).y : float.NegativeInfinity;

            float maxSpeed = bodies.Count == 0 ? 0 : bodies.Max(b => b.velocity.magnitude);
            int steps = Math.Max(1, Math.Min(64, (int)Math.Ceiling(maxSpeed * dt / 0.1f)));
            float h = dt / steps;
            var newContacts = new List<(Collider, Collider, Vector3)>();
            var nowTouching = new HashSet<(Collider, Collider)>();

            foreach (var b in bodies)
            {
                b.velocity *= 1f / (1f + b.drag * dt);
                b.angularVelocity *= 1f / (1f + b.angularDrag * dt);
                if (b.angularVelocity.magnitude > b.maxAngularVelocity) b.angularVelocity = b.angularVelocity.normalized * b.maxAngularVelocity;
                Roll(b, table, dt);
            }

            for (int s = 0; s < steps; s++)
            {
                foreach (var b in bodies)
                {
                    b.transform.position += b.velocity * h;
                    float w = b.angularVelocity.magnitude;
                    if (w > 1e-4f) b.transform.rotation = Quaternion.AngleAxis(w * h * Mathf.Rad2Deg, b.angularVelocity) * b.transform.rotation;
                }
                for (int i = 0; i < bodies.Count; i++)
                {
                    var a = bodies[i].GetComponent<SphereCollider>();
                    if (a.isTrigger) continue;
                    for (int j = i + 1; j < bodies.Count; j++)
                    {
                        var c = bodies[j].GetComponent<SphereCollider>();
                        if (!c.isTrigger && Math.Min(bodies[i].transform.position.y, bodies[j].transform.position.y) >= under) BallBall(bodies[i], a, bodies[j], c, newContacts, nowTouching);
                    }
                    foreach (var st in statics) BallStatic(bodies[i], a, st, newContacts, nowTouching);
                }
            }

            touching.Clear();
            touching.UnionWith(nowTouching);
            foreach (var (x, y, rel) in newContacts)
            {
                UnityStandIn.Runtime.SendPhysics(x.gameObject, "OnCollisionEnter", new Collision { gameObject = y.gameObject, collider = y, relativeVelocity = rel });
                UnityStandIn.Runtime.SendPhysics(y.gameObject, "OnCollisionEnter", new Collision { gameObject = x.gameObject, collider = x, relativeVelocity = rel });
            }
            Triggers(bodies, triggers);
        }

        // Friction between a ball and the cloth: the contact point slides until the ball rolls (this is what
        // turns top and back spin into follow and draw); a rolling ball slows by the rolling resistance.
        static void Roll(Rigidbody b, BoxCollider table, float dt)
        {
            if (table == null) return;
            var sc = b.GetComponent<SphereCollider>();
            float r = sc.WorldRadius;
            Vector3 p = b.transform.position, top = table.ClosestPoint(p + Vector3.up * 100f);
            if (Math.Abs(p.y - r - top.y) > 0.05f || (table.ClosestPoint(p) - new Vector3(p.x, top.y, p.z)).magnitude > 0.01f || b.velocity.y > 0.01f) return;
            Vector3 v = b.velocity, w = b.angularVelocity;
            var slip = new Vector3(v.x + r * w.z, 0, v.z - r * w.x);
            float slipSpeed = slip.magnitude, dv = slidingFriction * dt;
            if (slipSpeed > 1e-4f)
            {
                // impulse per unit mass along the slip, at most what stops the slip (a solid sphere: 2/7 of it)
                float j = Math.Min(dv, slipSpeed * 2f / 7f);
                Vector3 dir = slip / slipSpeed;
                v -= dir * j;
                w += Vector3.Cross(new Vector3(0, -r, 0), -dir * j) * (5f / (2f * r * r));
            }
            else
            {
                float speed = new Vector3(v.x, 0, v.z).magnitude;
                if (speed > 1e-4f)
                {
                    float ns = Math.Max(0, speed - rollingResistance * dt);
                    v = new Vector3(v.x * ns / speed, v.y, v.z * ns / speed);
                    w = new Vector3(v.z / r, w.y, -v.x / r);
                }
            }
            w.y *= Math.Max(0, 1f - 2f * dt);
            b.velocity = v;
            b.angularVelocity = w;
        }

        static void BallBall(Rigidbody ba, SphereCollider a, Rigidbody bb, SphereCollider c, List<(Collider, Collider, Vector3)> contacts, HashSet<(Collider, Collider)> now)
        {
            Vector3 d = bb.transform.position - ba.transform.position;
            float dist = d.magnitude, min = a.WorldRadius + c.WorldRadius;
            if (dist >= min + 0.001f || dist < 1e-6f) return;
            Vector3 n = d / dist;
            now.Add((a, c));
            if (dist < min)
            {
                Vector3 push = n * ((min - dist) * 0.5f);
                ba.transform.position -= push; bb.transform.position += push;
            }
            Vector3 rel = ba.velocity - bb.velocity;
            float closing = Vector3.Dot(rel, n);
            if (closing <= 0) return;
            float e = 0.95f;
            Vector3 impulse = n * (closing * (1 + e) * 0.5f);
            ba.velocity -= impulse; bb.velocity += impulse;
            if (!touching.Contains((a, c)) && !contacts.Any(t => t.Item1 == a && t.Item2 == c)) contacts.Add((a, c, rel));
        }

        static void BallStatic(Rigidbody b, SphereCollider a, Collider st, List<(Collider, Collider, Vector3)> contacts, HashSet<(Collider, Collider)> now)
        {
            Vector3 p = b.transform.position, q = st.ClosestPoint(p), d = p - q;
            float dist = d.magnitude, r = a.WorldRadius;
            if (dist >= r + 0.001f || dist < 1e-6f) return;
            Vector3 n = d / dist;
            now.Add((a, st));
            if (dist < r) b.transform.position += n * (r - dist);
            float into = Vector3.Dot(b.velocity, n);
            if (into >= 0) return;
            Vector3 rel = b.velocity;
            float e = st.material.bounciness > 0 ? st.material.bounciness : 0.8f;
            b.velocity -= n * (into * (1 + e));
            // side spin grips the cushion: the rebound turns with the spin, by the cushion's friction
            float grip = st.material.dynamicFriction * Math.Abs(into) * 0.05f;
            Vector3 tangent = Vector3.Cross(Vector3.up, n).normalized;
            b.velocity += tangent * (-b.angularVelocity.y * a.WorldRadius * Math.Min(grip, 1f));
            if (!touching.Contains((a, st)) && !contacts.Any(t => t.Item1 == a && t.Item2 == st)) contacts.Add((a, st, rel));
        }

        static void Triggers(List<Rigidbody> bodies, List<Collider> triggers)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (var b in bodies)
            {
                var s = b.GetComponent<SphereCollider>();
                foreach (var t in triggers)
                {
                    if (t == s || !t || !s) continue;
                    if (!t.OverlapsSphere(b.transform.position, s.WorldRadius)) continue;
                    now.Add((t, s));
                    string message = inTrigger.Contains((t, s)) ? "OnTriggerStay" : "OnTriggerEnter";
                    UnityStandIn.Runtime.SendPhysics(t.gameObject, message, s);
                    if (s) UnityStandIn.Runtime.SendPhysics(s.gameObject, message, t);
                }
            }
            inTrigger.Clear();
            inTrigger.UnionWith(now);
        }
    }
}
