// The physics stand-in's world (no engine type of its own): the registry of colliders and bodies,
// the scene queries, the fixed step (bodies under gravity that stop at a contact, trigger
// messages) and CharacterController moves.
// Rules: only enabled colliders on active objects count; layer masks are honoured; triggers are hit
// unless the query says Ignore (the engine's default queriesHitTriggers is true); rays, sphere and
// box casts skip colliders they start inside; results are nearest first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A ray (radius 0), sphere or box sweep.</summary>
    internal struct Sweep
    {
        public Vector3 Origin, Direction, HalfExtents;
        public float Radius;
        public bool IsBox;
        public Quaternion Orientation;

        public Sweep(Vector3 origin, Vector3 direction)
        {
            Origin = origin; Direction = direction.normalized; HalfExtents = Vector3.zero;
            Radius = 0f; IsBox = false; Orientation = Quaternion.identity;
        }
    }

    internal static class PhysicsWorld
    {
        /// <summary>The distance a moved body or controller keeps from what it touches.</summary>
        const float Gap = 0.001f;
        /// <summary>A sweep starting this deep into a surface and going further in is blocked at once.</summary>
        const float Tol = 0.002f;
        const float QueryTol = 0.0001f;
        /// <summary>The controller's step height (the engine's default stepOffset).</summary>
        const float StepOffset = 0.3f;

        static readonly List<Collider> s_Colliders = new List<Collider>();
        static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider, Collider)> s_Touching = new Dictionary<(int, int), (Collider, Collider)>();

        internal static Vector3 Gravity = new Vector3(0f, -9.81f, 0f);

        static PhysicsWorld()
        {
            EngineLoop.OnFixedStep += Step;
            EngineLoop.OnReset += Reset;
        }

        static void Reset()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Ignored.Clear();
            s_Touching.Clear();
            Gravity = new Vector3(0f, -9.81f, 0f);
        }

        internal static void Add(Collider c) { if (!s_Colliders.Contains(c)) s_Colliders.Add(c); }
        internal static void Remove(Collider c) => s_Colliders.Remove(c);
        internal static void Add(Rigidbody rb) { if (!s_Bodies.Contains(rb)) s_Bodies.Add(rb); }
        internal static void Remove(Rigidbody rb) => s_Bodies.Remove(rb);

        internal static bool Usable(Collider c) => c.Live(out _, out _);

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        internal static void IgnorePair(Collider a, Collider b, bool ignore)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return;
            if (ignore) s_Ignored.Add(Key(a, b)); else s_Ignored.Remove(Key(a, b));
        }

        static bool Ignored(Collider a, Collider b) => s_Ignored.Count > 0 && s_Ignored.Contains(Key(a, b));

        // ---------------------------------------------------------------- queries

        /// <summary>The colliders that count, on the mask, whose bounds meet the region (or the sweep, when given).</summary>
        internal static List<(Collider, Shape)> Candidates(Bounds region, int mask, QueryTriggerInteraction qti, Sweep? sweep = null, float length = 0f)
        {
            bool triggers = qti != QueryTriggerInteraction.Ignore;
            Vector3 lo = region.min, hi = region.max, grow = Vector3.zero;
            if (sweep.HasValue)
                grow = sweep.Value.IsBox ? Shape.Box(Vector3.zero, sweep.Value.Orientation, Abs(sweep.Value.HalfExtents)).Bounds.extents : Vector3.one * sweep.Value.Radius;
            List<(Collider, Shape)> found = new List<(Collider, Shape)>();
            foreach (Collider c in s_Colliders)
            {
                if ((mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !triggers)) continue;
                if (!c.Live(out Shape s, out Bounds b)) continue;
                Vector3 bmin = b.center - b.extents, bmax = b.center + b.extents;
                if (bmin.x > hi.x || bmax.x < lo.x || bmin.y > hi.y || bmax.y < lo.y || bmin.z > hi.z || bmax.z < lo.z) continue;
                if (sweep.HasValue && !SegmentMeetsBox(sweep.Value.Origin, sweep.Value.Direction, length, bmin - grow, bmax + grow)) continue;
                found.Add((c, s));
            }
            return found;
        }

        static bool SegmentMeetsBox(Vector3 o, Vector3 d, float length, Vector3 lo, Vector3 hi)
        {
            float tmin = 0f, tmax = length;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Math.Abs(di) < 1e-9f) { if (oi < lo[i] || oi > hi[i]) return false; continue; }
                float t1 = (lo[i] - oi) / di, t2 = (hi[i] - oi) / di;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            return true;
        }

        static Bounds SweepBounds(Sweep q, float maxDistance)
        {
            Vector3 size = q.IsBox ? Shape.Box(q.Origin, q.Orientation, Abs(q.HalfExtents)).Bounds.size : Vector3.one * (2f * q.Radius);
            Bounds b = new Bounds(q.Origin, size);
            Bounds end = b;
            end.center = q.Origin + q.Direction * Math.Min(maxDistance, 1e6f);
            b.Encapsulate(end);
            b.extents += Vector3.one * 0.01f;
            return b;
        }

        static List<(Collider, Shape)> CastCandidates(Sweep q, float maxDistance, int mask, QueryTriggerInteraction qti)
        {
            float length = Math.Min(maxDistance, 1e6f);
            return Candidates(SweepBounds(q, length), mask, qti, q, length + 0.01f);
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        /// <summary>A sweep against one shape: distance, normal and contact point.</summary>
        internal static CastResult Cast(Sweep q, in Shape s, float tol, out float t, out Vector3 n, out Vector3 point)
        {
            Vector3 o = q.Origin, d = q.Direction;
            CastResult r;
            if (!q.IsBox)
            {
                r = s.Kind == ShapeKind.Box
                    ? Geometry.RayRoundedBox(s, q.Radius, o, d, tol, out t, out n)
                    : Geometry.RayRound(s.P0, s.P1, s.Radius + q.Radius, o, d, tol, out t, out n);
                point = o + d * t - n * q.Radius;
                return r;
            }
            Shape b = s.AsBox();
            Vector3 h = Abs(q.HalfExtents);
            Vector3 bx = q.Orientation * Vector3.right, by = q.Orientation * Vector3.up, bz = q.Orientation * Vector3.forward;
            Vector3 sup = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 a = b.Axis(i);
                sup[i] = Math.Abs(Vector3.Dot(a, bx)) * h.x + Math.Abs(Vector3.Dot(a, by)) * h.y + Math.Abs(Vector3.Dot(a, bz)) * h.z;
            }
            r = Geometry.RayBox(b, b.Extents + sup, o, d, tol, out t, out n);
            point = Vector3.zero;
            if (r != CastResult.Hit) return r;
            // The contact point: on the face that was met, at the middle of where the two boxes overlap.
            Vector3 lc = b.ToLocal(o + d * t), lp = Vector3.zero, e = b.Extents;
            int k = 0;
            for (int i = 1; i < 3; i++) if (Math.Abs(Vector3.Dot(n, b.Axis(i))) > Math.Abs(Vector3.Dot(n, b.Axis(k)))) k = i;
            for (int i = 0; i < 3; i++)
            {
                float lo = Math.Max(lc[i] - sup[i], -e[i]), hi = Math.Min(lc[i] + sup[i], e[i]);
                lp[i] = lo <= hi ? (lo + hi) * 0.5f : Mathf.Clamp(lc[i], -e[i], e[i]);
            }
            lp[k] = Vector3.Dot(n, b.Axis(k)) > 0f ? e[k] : -e[k];
            point = b.ToWorld(lp);
            return r;
        }

        internal static bool CastFirst(Sweep q, float maxDistance, int mask, QueryTriggerInteraction qti, out RaycastHit hit)
        {
            hit = default;
            if (q.Direction == Vector3.zero || maxDistance < 0f) return false;
            float best = float.PositiveInfinity;
            foreach (var (c, s) in CastCandidates(q, maxDistance, mask, qti))
            {
                if (Cast(q, s, QueryTol, out float t, out Vector3 n, out Vector3 p) != CastResult.Hit) continue;
                if (t > maxDistance || t >= best) continue;
                best = t;
                hit = new RaycastHit { m_Point = p, m_Normal = n, m_Distance = t, m_Collider = c };
            }
            return hit.m_Collider != null;
        }

        internal static List<RaycastHit> CastAll(Sweep q, float maxDistance, int mask, QueryTriggerInteraction qti)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (q.Direction == Vector3.zero || maxDistance < 0f) return hits;
            bool sweep = q.IsBox || q.Radius > 0f;
            foreach (var (c, s) in CastCandidates(q, maxDistance, mask, qti))
            {
                CastResult r = Cast(q, s, QueryTol, out float t, out Vector3 n, out Vector3 p);
                if (r == CastResult.Hit && t <= maxDistance)
                    hits.Add(new RaycastHit { m_Point = p, m_Normal = n, m_Distance = t, m_Collider = c });
                else if (r == CastResult.Inside && sweep)
                    hits.Add(new RaycastHit { m_Point = Vector3.zero, m_Normal = -q.Direction, m_Distance = 0f, m_Collider = c });
            }
            // Unity documents the order of RaycastAll, SphereCastAll and BoxCastAll results as
            // undefined. Code that relies on this nearest-first sort may behave differently there.
            return hits.OrderBy(h => h.m_Distance).ToList();
        }

        // ---------------------------------------------------------------- blocking sweeps

        /// <summary>Non-trigger colliders in the region that may block a move, with their shapes.</summary>
        static List<(Collider, Shape)> Blockers(Bounds region, Func<Collider, bool> keep)
            => Candidates(region, ~0, QueryTriggerInteraction.Ignore).Where(x => keep(x.Item1)).ToList();

        /// <summary>A capsule (segment a-b, radius r) swept as spheres along its axis; the distance to the first contact.</summary>
        static float SweepRound(Vector3 a, Vector3 b, float r, Vector3 dir, float dist, List<(Collider, Shape)> blockers, out Vector3 normal)
        {
            normal = Vector3.zero;
            float best = float.PositiveInfinity;
            int steps = r > 0f ? Math.Max(1, (int)Math.Ceiling((b - a).magnitude / (r * 0.5f))) : 1;
            if ((b - a).sqrMagnitude < 1e-12f) steps = 0;
            for (int i = 0; i <= steps; i++)
            {
                Sweep q = new Sweep(steps == 0 ? a : Vector3.Lerp(a, b, (float)i / steps), dir) { Radius = r };
                foreach (var (c, s) in blockers)
                    if (Cast(q, s, Tol, out float t, out Vector3 n, out _) == CastResult.Hit && t <= dist && t < best) { best = t; normal = n; }
            }
            return best;
        }

        // ---------------------------------------------------------------- CharacterController

        internal static CollisionFlags MoveController(CharacterController cc, Vector3 motion, bool wasGrounded)
        {
            Transform tr = cc.transform;
            Vector3 pos = tr.position;
            if (!cc.Live(out Shape cap, out _)) return CollisionFlags.None;
            Vector3 ob = cap.P0 - pos, ot = cap.P1 - pos;
            float r = cap.Radius;

            Bounds region = cap.Bounds;
            region.extents += Vector3.one * (motion.magnitude + StepOffset + 0.1f);
            List<(Collider, Shape)> blockers = Blockers(region, c => c != cc && !c.transform.IsChildOf(tr) && !Ignored(cc, c)
                                                              && !(c is CharacterController other && !other.detectCollisions));

            pos = Depenetrate(pos, ob, ot, r, blockers);
            // Walls, floors and ceilings met during this move only set flags. No
            // OnControllerColliderHit is sent, unlike Unity's CharacterController.Move, which
            // sends one for each collider hit.
            CollisionFlags flags = CollisionFlags.None;
            Vector3 side = new Vector3(motion.x, 0f, motion.z);
            float lift = 0f;

            // Up: the upward part of the motion, or the step height to walk over low obstacles.
            float up = motion.y > 0f ? motion.y : (wasGrounded && side.sqrMagnitude > 0f ? StepOffset : 0f);
            if (up > 0f)
            {
                float t = SweepRound(pos + ob, pos + ot, r, Vector3.up, up, blockers, out _);
                float done = t <= up ? Math.Max(0f, t - Gap) : up;
                if (t <= up && motion.y > 0f) flags |= CollisionFlags.Above;
                pos += Vector3.up * done;
                if (motion.y <= 0f) lift = done;
            }

            // Side: stop at a wall, then slide along it with what is left.
            Vector3 rest = side;
            for (int i = 0; i < 4 && rest.sqrMagnitude > 1e-12f; i++)
            {
                float len = rest.magnitude;
                Vector3 dir = rest / len;
                float t = SweepRound(pos + ob, pos + ot, r, dir, len, blockers, out Vector3 n);
                if (t > len) { pos += rest; break; }
                float done = Math.Max(0f, t - Gap);
                pos += dir * done;
                flags |= CollisionFlags.Sides;
                rest = dir * (len - done);
                n.y = 0f;
                if (n.sqrMagnitude < 1e-8f) break;
                n.Normalize();
                rest -= n * Vector3.Dot(rest, n);
                if (Vector3.Dot(rest, side) <= 0f) break;
            }

            // Down: the downward part of the motion plus the step height; touching ground sets Below.
            if (motion.y <= 0f)
            {
                float down = lift - motion.y;
                float t = SweepRound(pos + ob, pos + ot, r, Vector3.down, down + Tol, blockers, out _);
                if (t <= down + Tol)
                {
                    pos += Vector3.down * Math.Min(down, Math.Max(0f, t - Gap));
                    flags |= CollisionFlags.Below;
                }
                else pos += Vector3.down * down;
            }

            tr.position = pos;
            return flags;
        }

        /// <summary>Pushes a capsule out of the shapes it has sunk into (as the engine's overlap recovery).</summary>
        static Vector3 Depenetrate(Vector3 pos, Vector3 ob, Vector3 ot, float r, List<(Collider, Shape)> blockers)
        {
            for (int iter = 0; iter < 4; iter++)
            {
                bool moved = false;
                foreach (var (c, s) in blockers)
                {
                    float need = r + (s.Kind == ShapeKind.Round ? s.Radius : 0f);
                    float d = Geometry.ClosestCore(s, pos + ob, pos + ot, out Vector3 p, out Vector3 q);
                    if (need - d <= Tol) continue;
                    Vector3 push;
                    if (d > 1e-5f) push = (p - q) / d * (need - d + Gap);
                    else if (s.Kind == ShapeKind.Box)
                    {
                        Vector3 l = s.ToLocal(p);
                        int k = 0;
                        for (int i = 1; i < 3; i++) if (s.Extents[i] - Math.Abs(l[i]) < s.Extents[k] - Math.Abs(l[k])) k = i;
                        push = s.Axis(k) * ((l[k] >= 0f ? 1f : -1f) * (s.Extents[k] - Math.Abs(l[k]) + need + Gap));
                    }
                    else push = Vector3.up * (need + Gap);
                    pos += push;
                    moved = true;
                }
                if (!moved) break;
            }
            return pos;
        }

        // ---------------------------------------------------------------- fixed step

        static void Step(float dt)
        {
            // Bodies move one after another in the order they were registered, each swept against
            // the others where they stand at that moment. Unity solves all of a step's contacts
            // together.
            foreach (Rigidbody rb in s_Bodies.ToArray()) Integrate(rb, dt);
            // Only OnTriggerEnter and OnTriggerExit come out of a fixed step here. No
            // OnTriggerStay and no OnCollisionEnter, OnCollisionStay or OnCollisionExit are sent,
            // though Unity sends all of them.
            Triggers();
        }

        static void Integrate(Rigidbody rb, float dt)
        {
            if (rb.m_Destroyed || rb.gameObject == null || !rb.gameObject.activeInHierarchy) return;
            Vector3 force = rb.m_Force, impulse = rb.m_Impulse;
            rb.m_Force = rb.m_Impulse = Vector3.zero;
            if (rb.isKinematic || rb.IsJointed) return;
            float mass = Math.Max(rb.mass, 1e-6f);
            // The velocity gains only impulse, force and gravity. No drag and no angular motion
            // are applied, unlike Unity.
            Vector3 v = rb.m_Velocity + impulse / mass + (force / mass + (rb.useGravity ? Gravity : Vector3.zero)) * dt;
            Vector3 disp = v * dt;
            float dist = disp.magnitude;
            if (dist > 1e-9f)
            {
                Vector3 dir = disp / dist;
                // Every dynamic body is swept along its whole step whatever its
                // collisionDetectionMode, so a Discrete body does not pass through a thin wall
                // here, as it can in Unity.
                float t = SweepBody(rb, dir, dist);
                if (t <= dist)
                {
                    rb.transform.position += dir * Math.Max(0f, t - Gap);
                    // The whole velocity is dropped, including the part along the surface, so a
                    // body landing on a slope stops where Unity's friction and contact solving
                    // could let it slide.
                    v = Vector3.zero;
                }
                else rb.transform.position += disp;
            }
            rb.m_Velocity = v;
        }

        /// <summary>The distance a body's own non-trigger colliders can travel before a contact (infinity if none).</summary>
        static float SweepBody(Rigidbody rb, Vector3 dir, float dist)
        {
            List<(Collider, Shape)> own = new List<(Collider, Shape)>();
            foreach (Collider c in s_Colliders)
                if (!c.isTrigger && c.Live(out Shape s, out _) && c.attachedRigidbody == rb) own.Add((c, s));
            if (own.Count == 0) return float.PositiveInfinity;

            Bounds region = own[0].Item2.Bounds;
            foreach (var (_, s) in own) region.Encapsulate(s.Bounds);
            region.extents += Vector3.one * (dist + 0.1f);
            // Colliders on the body's own children move with it (a ragdoll's bones), so they do not block it.
            List<(Collider, Shape)> blockers = Blockers(region, c => !c.transform.IsChildOf(rb.transform) && !own.Any(o => Ignored(o.Item1, c))
                                                                 && !(c is CharacterController cc && !cc.detectCollisions));
            float best = float.PositiveInfinity;
            foreach (var (_, s) in own)
            {
                float t;
                if (s.Kind == ShapeKind.Round) t = SweepRound(s.P0, s.P1, s.Radius, dir, dist, blockers, out _);
                else
                {
                    t = float.PositiveInfinity;
                    Sweep q = new Sweep(s.Center, dir) { IsBox = true, HalfExtents = s.Extents, Orientation = s.Rotation };
                    foreach (var (_, b) in blockers)
                        if (Cast(q, b, Tol, out float tb, out _, out _) == CastResult.Hit && tb <= dist && tb < t) t = tb;
                }
                best = Math.Min(best, t);
            }
            return best;
        }

        // ---------------------------------------------------------------- triggers

        /// <summary>
        /// OnTriggerEnter / OnTriggerExit for each trigger that starts or stops overlapping another
        /// collider, when one side has a Rigidbody or is a CharacterController. A collider that is
        /// disabled or destroyed drops its pairs without an exit message, as in the engine. Pairs
        /// where neither side has a behaviour that takes these messages are not followed.
        /// </summary>
        static void Triggers()
        {
            var live = new List<(Collider c, Shape s, Bounds b, Rigidbody rb, bool body, bool hears)>();
            bool anyHears = false;
            foreach (Collider c in s_Colliders)
                if (c.Live(out Shape s, out Bounds b))
                {
                    Rigidbody rb = c.attachedRigidbody;
                    bool hears = Hears(c.gameObject) || (rb != null && rb.gameObject != c.gameObject && Hears(rb.gameObject));
                    anyHears |= hears;
                    live.Add((c, s, b, rb, rb != null || c is CharacterController, hears));
                }

            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < live.Count && anyHears; i++)
            {
                var a = live[i];
                if (!a.c.isTrigger) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    var b = live[j];
                    if (j == i || (b.c.isTrigger && j < i)) continue;
                    if ((!a.hears && !b.hears) || (!a.body && !b.body)) continue;
                    if (a.rb != null && a.rb == b.rb) continue;
                    if (Ignored(a.c, b.c) || !a.b.Intersects(b.b) || !Geometry.Overlaps(a.s, b.s)) continue;
                    now[Key(a.c, b.c)] = (a.c, b.c);
                }
            }

            var before = s_Touching;
            s_Touching = now;
            foreach (var pair in now)
                if (!before.ContainsKey(pair.Key)) Send(pair.Value, "OnTriggerEnter");
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key) && Usable(pair.Value.Item1) && Usable(pair.Value.Item2)) Send(pair.Value, "OnTriggerExit");
        }

        static readonly Dictionary<Type, bool> s_Hears = new Dictionary<Type, bool>();

        /// <summary>Whether a behaviour on the object has OnTriggerEnter or OnTriggerExit.</summary>
        static bool Hears(GameObject go)
        {
            foreach (Component comp in go.m_Components)
            {
                if (!(comp is MonoBehaviour mb) || mb.m_Destroyed) continue;
                Type t = mb.GetType();
                if (!s_Hears.TryGetValue(t, out bool h))
                {
                    h = false;
                    for (Type k = t; k != null && k != typeof(MonoBehaviour) && !h; k = k.BaseType)
                        h = k.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                             .Any(m => m.Name == "OnTriggerEnter" || m.Name == "OnTriggerExit");
                    s_Hears[t] = h;
                }
                if (h) return true;
            }
            return false;
        }

        static void Send((Collider, Collider) pair, string message)
        {
            Deliver(pair.Item1, message, pair.Item2);
            Deliver(pair.Item2, message, pair.Item1);
        }

        /// <summary>To every MonoBehaviour on the collider's object, and on its Rigidbody's object if that is another one.</summary>
        static void Deliver(Collider self, string message, Collider other)
        {
            if (self.m_Destroyed || self.gameObject == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            foreach (GameObject target in rb != null && rb.gameObject != go ? new[] { go, rb.gameObject } : new[] { go })
                foreach (Component comp in target.m_Components.ToArray())
                    if (comp is MonoBehaviour mb && !mb.m_Destroyed) EngineLoop.CallMessage(mb, message, other);
        }
    }
}
