// Stand-in for Unity's 2D physics: circle and box colliders (axis-aligned), overlaps checked each
// frame with OnTriggerEnter2D / OnCollisionEnter2D sent to both sides, and Physics2D.Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center
        {
            get { var p = transform.position; var s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); }
        }
        internal bool Live => enabled && !destroyed && go.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half { get { var s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); } }
    }

    public struct ContactPoint2D { public Vector2 point; public Vector2 normal; }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint2D[] contacts;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The contact of a with b: whether they overlap, the point, and the normal pointing from b to a.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 point, out Vector2 normal)
        {
            point = normal = Vector2.zero;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = ca.Center - cb.Center;
                float r = ca.WorldRadius + cb.WorldRadius;
                if (Vector2.Dot(d, d) >= r * r) return false;
                normal = d.magnitude > 1e-6f ? d.normalized : new Vector2(0, 1);
                point = cb.Center + normal * cb.WorldRadius;
                return true;
            }
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Overlap(b, a, out point, out normal);
                normal = normal * -1f;
                return hit;
            }
            if (a is CircleCollider2D c && b is BoxCollider2D box)
            {
                Vector2 bc = box.Center, h = box.Half, cc = c.Center;
                var q = new Vector2(Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y));
                var d = cc - q;
                float r = c.WorldRadius;
                if (Vector2.Dot(d, d) >= r * r) return false;
                point = q;
                if (d.magnitude > 1e-6f) normal = d.normalized;
                else
                {
                    var rel = cc - bc;
                    normal = h.x - Math.Abs(rel.x) < h.y - Math.Abs(rel.y) ? new Vector2(Math.Sign(rel.x), 0) : new Vector2(0, Math.Sign(rel.y) == 0 ? 1 : Math.Sign(rel.y));
                }
                return true;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                var d = ba.Center - bb.Center;
                float ox = ba.Half.x + bb.Half.x - Math.Abs(d.x), oy = ba.Half.y + bb.Half.y - Math.Abs(d.y);
                if (ox <= 0 || oy <= 0) return false;
                normal = ox < oy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
                point = bb.Center + new Vector2(d.x / 2, d.y / 2);
                return true;
            }
            return false;
        }

        internal static void Contacts()
        {
            var live = Host.Colliders.FindAll(c => c.Live);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var events = new List<Action>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // No Rigidbody2D is needed for a contact here, unlike Unity, where two
                    // colliders with no Rigidbody2D between them never collide or trigger.
                    if (a.go == (object)b.go || Ancestor(a.transform, b.transform) || Ancestor(b.transform, a.transform) || !Overlap(a, b, out var p, out var n)) continue;
                    now.Add((a, b));
                    // A pair already touching at the last check gets no message, and no Stay or
                    // Exit message is ever sent, unlike Unity, which also sends OnCollisionStay2D,
                    // OnTriggerExit2D and the like.
                    if (Touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        events.Add(() => Send(a.go, "OnTriggerEnter2D", b));
                        events.Add(() => Send(b.go, "OnTriggerEnter2D", a));
                    }
                    else
                    {
                        var toA = new Collision2D { collider = b, contacts = new[] { new ContactPoint2D { point = p, normal = n } } };
                        var toB = new Collision2D { collider = a, contacts = new[] { new ContactPoint2D { point = p, normal = n * -1f } } };
                        events.Add(() => Send(a.go, "OnCollisionEnter2D", toA));
                        events.Add(() => Send(b.go, "OnCollisionEnter2D", toB));
                    }
                }
            Touching.Clear();
            Touching.UnionWith(now);
            foreach (var e in events) e();
        }

        /// <summary>Whether t is an ancestor of of: the colliders of one body never touch each other.</summary>
        static bool Ancestor(Transform t, Transform of)
        {
            for (var p = of.parent; p != null; p = p.parent) if (p == (object)t) return true;
            return false;
        }

        static void Send(GameObject go, string message, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Host.Message(mb, message, arg);
        }

        /// <summary>The nearest solid (not trigger) collider on the ray.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            var dir = direction.normalized;
            foreach (var c in Host.Colliders)
            {
                // Triggers are always skipped and there is no layer mask or length, unlike Unity,
                // whose Raycast also hits triggers while queriesHitTriggers is on, as it is by
                // default.
                if (!c.Live || c.isTrigger) continue;
                float t = float.MaxValue;
                Vector2 n = Vector2.zero;
                if (c is CircleCollider2D cc)
                {
                    var m = origin - cc.Center;
                    float b = Vector2.Dot(m, dir), k = Vector2.Dot(m, m) - cc.WorldRadius * cc.WorldRadius, disc = b * b - k;
                    if (disc < 0) continue;
                    t = Math.Max(0, -b - (float)Math.Sqrt(disc));
                    if (-b + Math.Sqrt(disc) < 0) continue;
                    n = (origin + dir * t - cc.Center).normalized;
                }
                else if (c is BoxCollider2D bc)
                {
                    Vector2 lo = bc.Center - bc.Half, hi = bc.Center + bc.Half;
                    float tmin = 0, tmax = float.MaxValue;
                    if (!Slab(origin.x, dir.x, lo.x, hi.x, ref tmin, ref tmax) || !Slab(origin.y, dir.y, lo.y, hi.y, ref tmin, ref tmax)) continue;
                    t = tmin;
                    var p = origin + dir * t;
                    n = Math.Abs(p.x - lo.x) < 1e-4f ? new Vector2(-1, 0) : Math.Abs(p.x - hi.x) < 1e-4f ? new Vector2(1, 0)
                        : Math.Abs(p.y - lo.y) < 1e-4f ? new Vector2(0, -1) : new Vector2(0, 1);
                }
                if (t < hit.distance) hit = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t, normal = n };
            }
            if (hit.collider == null) hit.distance = 0;
            return hit;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tmin = Math.Max(tmin, t1);
            tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }
    }
}
