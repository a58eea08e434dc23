// Geometry for the physics stand-in (no engine type of its own): collider shapes in world space
// (an oriented box, or a segment with a radius for spheres and capsules), ray and sweep tests,
// distances and overlaps.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only boxes and segment-with-radius shapes exist here, so mesh, terrain and wheel colliders,
    /// which Unity has, cannot be represented by this geometry.
    /// </summary>
    internal enum ShapeKind { Box, Round }

    /// <summary>A ray or sweep test result: Inside means the start already overlaps the shape.</summary>
    internal enum CastResult { Miss, Hit, Inside }

    internal struct Shape
    {
        public ShapeKind Kind;
        public Vector3 Center, X, Y, Z, Extents;   // box: centre, unit axes, half sizes
        public Quaternion Rotation;                // box: the rotation that gives its axes
        public Vector3 P0, P1;                     // round: segment (a sphere has P0 == P1)
        public float Radius;

        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 extents) => new Shape
        {
            Kind = ShapeKind.Box, Center = center, Extents = extents, Rotation = rotation,
            X = rotation * Vector3.right, Y = rotation * Vector3.up, Z = rotation * Vector3.forward,
        };

        public static Shape Round(Vector3 p0, Vector3 p1, float radius)
            => new Shape { Kind = ShapeKind.Round, P0 = p0, P1 = p1, Radius = radius, Center = (p0 + p1) * 0.5f };

        public Vector3 Axis(int i) => i == 0 ? X : i == 1 ? Y : Z;

        public Vector3 ToLocal(Vector3 p) { Vector3 v = p - Center; return new Vector3(Vector3.Dot(v, X), Vector3.Dot(v, Y), Vector3.Dot(v, Z)); }
        public Vector3 ToLocalDir(Vector3 d) => new Vector3(Vector3.Dot(d, X), Vector3.Dot(d, Y), Vector3.Dot(d, Z));
        public Vector3 ToWorld(Vector3 l) => Center + X * l.x + Y * l.y + Z * l.z;

        public Bounds Bounds
        {
            get
            {
                if (Kind == ShapeKind.Round)
                {
                    Vector3 r = Vector3.one * Radius, lo = Vector3.Min(P0, P1) - r, hi = Vector3.Max(P0, P1) + r;
                    return new Bounds((lo + hi) * 0.5f, hi - lo);
                }
                Vector3 e = Extents;
                Vector3 w = new Vector3(
                    Math.Abs(X.x) * e.x + Math.Abs(Y.x) * e.y + Math.Abs(Z.x) * e.z,
                    Math.Abs(X.y) * e.x + Math.Abs(Y.y) * e.y + Math.Abs(Z.y) * e.z,
                    Math.Abs(X.z) * e.x + Math.Abs(Y.z) * e.y + Math.Abs(Z.z) * e.z);
                return new Bounds(Center, w * 2f);
            }
        }

        /// <summary>The box that holds a round shape, along its segment (box casts use it).</summary>
        public Shape AsBox()
        {
            // A box cast therefore meets a sphere or capsule as the box around it and can report
            // hits in that box's empty corners, where Unity sweeps against the true round shape.
            if (Kind == ShapeKind.Box) return this;
            Vector3 axis = P1 - P0;
            float len = axis.magnitude;
            Quaternion q = len > 1e-6f ? Quaternion.FromToRotation(Vector3.up, axis / len) : Quaternion.identity;
            return Box(Center, q, new Vector3(Radius, len * 0.5f + Radius, Radius));
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (Kind == ShapeKind.Box)
            {
                Vector3 l = ToLocal(p);
                return ToWorld(new Vector3(Mathf.Clamp(l.x, -Extents.x, Extents.x), Mathf.Clamp(l.y, -Extents.y, Extents.y), Mathf.Clamp(l.z, -Extents.z, Extents.z)));
            }
            Vector3 c = Geometry.ClosestOnSegment(P0, P1, p), d = p - c;
            float m = d.magnitude;
            return m <= Radius ? p : c + d / m * Radius;
        }
    }

    internal static class Geometry
    {
        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l2 = Vector3.Dot(ab, ab);
            if (l2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
        }

        /// <summary>Minimises a convex function of s in [0, 1] (distances along a segment).</summary>
        static float Minimise(Func<float, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) <= f(m2)) hi = m2; else lo = m1;
            }
            return (lo + hi) * 0.5f;
        }

        /// <summary>The closest points between a segment (p) and a shape's core (q): the box, or the round shape's segment.</summary>
        public static float ClosestCore(in Shape s, Vector3 a, Vector3 b, out Vector3 p, out Vector3 q)
        {
            Shape sh = s;
            Func<Vector3, Vector3> core = sh.Kind == ShapeKind.Box
                ? (Func<Vector3, Vector3>)(x => sh.ClosestPoint(x))
                : (x => ClosestOnSegment(sh.P0, sh.P1, x));
            float t = (a - b).sqrMagnitude < 1e-12f ? 0f : Minimise(u => (Vector3.LerpUnclamped(a, b, u) - core(Vector3.LerpUnclamped(a, b, u))).sqrMagnitude);
            p = Vector3.LerpUnclamped(a, b, t);
            q = core(p);
            return (p - q).magnitude;
        }

        /// <summary>The distance between two segments (the closest points' method for two lines, clamped).</summary>
        public static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) return r.magnitude;
            if (a <= 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        public static bool Overlaps(in Shape a, in Shape b)
        {
            if (a.Kind == ShapeKind.Box && b.Kind == ShapeKind.Box) return BoxesOverlap(a, b);
            if (a.Kind == ShapeKind.Box) return ClosestCore(a, b.P0, b.P1, out _, out _) <= b.Radius;
            if (b.Kind == ShapeKind.Box) return ClosestCore(b, a.P0, a.P1, out _, out _) <= a.Radius;
            return SegmentDistance(a.P0, a.P1, b.P0, b.P1) <= a.Radius + b.Radius;
        }

        static bool BoxesOverlap(in Shape a, in Shape b)
        {
            Vector3 d = b.Center - a.Center;
            for (int i = 0; i < 3; i++)
            {
                if (Separated(a, b, d, a.Axis(i))) return false;
                if (Separated(a, b, d, b.Axis(i))) return false;
            }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(a.Axis(i), b.Axis(j));
                    if (axis.sqrMagnitude > 1e-8f && Separated(a, b, d, axis.normalized)) return false;
                }
            return true;
        }

        static float Project(in Shape s, Vector3 axis)
            => Math.Abs(Vector3.Dot(s.X, axis)) * s.Extents.x + Math.Abs(Vector3.Dot(s.Y, axis)) * s.Extents.y + Math.Abs(Vector3.Dot(s.Z, axis)) * s.Extents.z;

        static bool Separated(in Shape a, in Shape b, Vector3 d, Vector3 axis)
            => Math.Abs(Vector3.Dot(d, axis)) > Project(a, axis) + Project(b, axis);

        // ---------------------------------------------------------------- rays

        /// <summary>
        /// Ray (unit direction) against an oriented box. A start within tol inside a face while
        /// moving inward is a hit at 0; deeper inside is Inside.
        /// </summary>
        public static CastResult RayBox(in Shape s, Vector3 extents, Vector3 o, Vector3 d, float tol, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            Vector3 lo = s.ToLocal(o), ld = s.ToLocalDir(d);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float e = extents[i], p = lo[i], v = ld[i];
                if (Math.Abs(v) < 1e-9f)
                {
                    if (p < -e || p > e) return CastResult.Miss;
                    continue;
                }
                float t1 = (-e - p) / v, t2 = (e - p) / v;
                float enter = Math.Min(t1, t2), exit = Math.Max(t1, t2);
                if (enter > tmin) { tmin = enter; axis = i; sign = v > 0f ? -1f : 1f; }
                if (exit < tmax) tmax = exit;
                if (tmin > tmax) return CastResult.Miss;
            }
            if (axis < 0) return CastResult.Inside;
            if (tmax < 0f) return CastResult.Miss;
            n = s.Axis(axis) * sign;
            if (tmin >= 0f) { t = tmin; return CastResult.Hit; }
            if (-tmin * Math.Abs(ld[axis]) <= tol) return CastResult.Hit;
            return CastResult.Inside;
        }

        /// <summary>Ray (unit direction) against a capsule (segment p0-p1, radius r); a sphere when p0 == p1.</summary>
        public static CastResult RayRound(Vector3 p0, Vector3 p1, float r, Vector3 o, Vector3 d, float tol, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.zero;
            Vector3 c = ClosestOnSegment(p0, p1, o), diff = o - c;
            float dist = diff.magnitude;
            if (dist < r)
            {
                if (r - dist > tol) return CastResult.Inside;
                if (dist > 1e-9f && Vector3.Dot(d, diff) < 0f) { n = diff / dist; return CastResult.Hit; }
                return CastResult.Miss;
            }
            float best = float.PositiveInfinity;
            Vector3 ab = p1 - p0;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 a = ab / len, m = o - p0;
                float md = Vector3.Dot(m, a), dd = Vector3.Dot(d, a);
                Vector3 mp = m - a * md, dp = d - a * dd;
                float A = Vector3.Dot(dp, dp), B = 2f * Vector3.Dot(mp, dp), C = Vector3.Dot(mp, mp) - r * r;
                if (A > 1e-12f)
                {
                    float disc = B * B - 4f * A * C;
                    if (disc >= 0f)
                    {
                        float tc = (-B - (float)Math.Sqrt(disc)) / (2f * A), sc = md + dd * tc;
                        if (tc >= 0f && sc >= 0f && sc <= len) { best = tc; n = (mp + dp * tc) / r; }
                    }
                }
            }
            foreach (Vector3 cap in len > 1e-6f ? new[] { p0, p1 } : new[] { p0 })
            {
                Vector3 oc = o - cap;
                float b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r;
                if (b >= 0f) continue;
                float disc = b * b - cc;
                if (disc < 0f) continue;
                float ts = -b - (float)Math.Sqrt(disc);
                if (ts >= 0f && ts < best) { best = ts; n = (o + d * ts - cap) / r; }
            }
            if (float.IsPositiveInfinity(best)) return CastResult.Miss;
            t = best;
            n = n.normalized;
            return CastResult.Hit;
        }

        /// <summary>
        /// Ray against a box grown by a sphere of radius r (a sphere sweep against the box): the union
        /// of the box grown along each axis and capsules along its twelve edges, which is exact.
        /// </summary>
        public static CastResult RayRoundedBox(in Shape s, float r, Vector3 o, Vector3 d, float tol, out float t, out Vector3 n)
        {
            if (r <= 0f) return RayBox(s, s.Extents, o, d, tol, out t, out n);
            t = 0f; n = Vector3.zero;
            Vector3 q = s.ClosestPoint(o), diff = o - q;
            float dist = diff.magnitude;
            if (dist < r)
            {
                if (r - dist > tol) return CastResult.Inside;
                if (dist > 1e-9f && Vector3.Dot(d, diff) < 0f) { n = diff / dist; return CastResult.Hit; }
                return CastResult.Miss;
            }
            float best = float.PositiveInfinity;
            Vector3 e = s.Extents;
            for (int i = 0; i < 3; i++)
            {
                Vector3 grown = e;
                grown[i] += r;
                if (RayBox(s, grown, o, d, 0f, out float tb, out Vector3 nb) == CastResult.Hit && tb < best) { best = tb; n = nb; }
                int j = (i + 1) % 3, k = (i + 2) % 3;
                for (int sj = -1; sj <= 1; sj += 2)
                    for (int sk = -1; sk <= 1; sk += 2)
                    {
                        Vector3 baseP = s.Center + s.Axis(j) * (sj * e[j]) + s.Axis(k) * (sk * e[k]);
                        Vector3 a = baseP - s.Axis(i) * e[i], b = baseP + s.Axis(i) * e[i];
                        if (RayRound(a, b, r, o, d, 0f, out float tc, out Vector3 nc) == CastResult.Hit && tc < best) { best = tc; n = nc; }
                    }
            }
            if (float.IsPositiveInfinity(best)) return CastResult.Miss;
            t = best;
            return CastResult.Hit;
        }
    }
}
