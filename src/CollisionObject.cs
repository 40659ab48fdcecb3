using UnityEngine;

/// <summary>
/// The game's own collision volume. It follows its transform and has one of the shapes of
/// CollisionType:
/// - Box: the unit cube scaled by the transform, turned by its rotation (half-extents are
///   lossyScale / 2 along right, up and forward).
/// - Halfcube: the same cube cut along its diagonal from the lower back edge to the upper front
///   edge; the part below the cut is kept, a wedge that rises towards local +z (the slope has the
///   normal of a box turned by Euler(315, 0, 0)).
/// - Cylinder: upright along the local y axis, height and radius in local units (Unity's
///   primitive: height 2, radius 0.5), scaled by scale.y and by the larger of scale.x and scale.z.
/// - Capsule: like the cylinder, with rounded ends; height is the full length from tip to tip.
/// - Sphere: radius in world units, as Floppy and NonoBlock set it; 0 means half the scale.
/// Touching is not overlapping: two volumes collide only when they reach more than
/// touchTolerance into each other.
/// </summary>
public class CollisionObject : MonoBehaviour
{
    public CollisionType type;

    // Only an active and enabled volume collides.
    public bool isActive = true;

    // Set for tiles that never move (Tile.init, the space level cloner): what depends on
    // rotation and scale is taken once by initStatic and kept.
    public bool staticCollider = false;

    // Set by rotating tiles before their tests. The volume is read from the transform at every
    // test, so a rotation made just before a test is already taken into account.
    [HideInInspector]
    public bool rotationSimplificationForCylinder = false;

    // Sphere: world units, 0 means half the largest scale. Capsule and cylinder: local units,
    // 0 means 0.5.
    public float radius = 0f;

    // Capsule and cylinder: full length along the local y axis in local units. The probe's foot
    // is TransformVector(0, -height / 2, 0) from its centre.
    public float height = 2f;

    // Half-extents in world units along the object's own axes, as the last test saw them.
    [HideInInspector]
    public Vector3 boxextends;

    public Transform trans
    {
        get { return transform; }
    }

    private const float touchTolerance = 0.0001f;

    // World axes and sizes, taken from the transform by refresh().
    private Vector3 axisX, axisY, axisZ;
    private float worldRadius;
    // Capsule: half length of the inner segment. Cylinder: half height.
    private float halfLength;
    private float boundingRadius;
    // Boxes and half cubes: corners as offsets from the centre, face normals, edge directions,
    // and the bounding planes (normal, distance from the centre).
    private Vector3[] corners;
    private Vector3[] normals;
    private Vector3[] edges;
    private Vector3[] planeNormals;
    private float[] planeDistances;
    private bool refreshed = false;

    public void initialiseBox()
    {
        if (type != CollisionType.Halfcube)
            type = CollisionType.Box;
        refresh();
    }

    public void initialiseCylinder()
    {
        type = CollisionType.Cylinder;
        refresh();
    }

    public void initialiseCapsule()
    {
        type = CollisionType.Capsule;
        refresh();
    }

    public void initStatic()
    {
        refresh();
    }

    /// <summary>
    /// True when the two volumes overlap now. Positions are read at the time of the call, so a
    /// transform moved for a trial test is seen at once. False when either volume is disabled, sits
    /// on an inactive object or is not isActive.
    /// </summary>
    public bool collisionDetection(CollisionObject other)
    {
        if (other == null || !isActiveAndEnabled || !other.isActiveAndEnabled || !isActive || !other.isActive)
            return false;
        update();
        other.update();
        // The same order for both calling sides keeps the result symmetric.
        if (before(other))
            return overlaps(this, other);
        return overlaps(other, this);
    }

    /// <summary>
    /// The point of the volume nearest to p; p itself when it lies inside.
    /// </summary>
    public Vector3 clampPoint(Vector3 p)
    {
        update();
        return closestPoint(p);
    }

    /// <summary>
    /// The orientation of the surface under p: the rotation that tilts up onto its normal, made of
    /// a tilt about x and one about z, without yaw. Identity for level ground.
    /// </summary>
    public Quaternion GetLocalRotation(Vector3 p)
    {
        update();
        Vector3 n = surfaceNormal(p);
        if (n.sqrMagnitude < 1e-12f)
            return Quaternion.identity;
        n = n.normalized;
        if (n.y >= 1f - 1e-6f)
            return Quaternion.identity;
        // Euler(ax, 0, az) turns up into (-sin az, cos az cos ax, cos az sin ax).
        float az = Mathf.Asin(Mathf.Clamp(-n.x, -1f, 1f)) * 180f / Mathf.PI;
        float ax = Mathf.Atan2(n.z, n.y) * 180f / Mathf.PI;
        return Quaternion.Euler(ax, 0f, az);
    }

    private void update()
    {
        if (!staticCollider || !refreshed)
            refresh();
    }

    private static float abs(float x)
    {
        return x < 0 ? -x : x;
    }

    private void refresh()
    {
        refreshed = true;
        Transform t = transform;
        Vector3 scale = t.lossyScale;
        scale = new Vector3(abs(scale.x), abs(scale.y), abs(scale.z));
        axisX = t.right;
        axisY = t.up;
        axisZ = t.forward;
        if (type == CollisionType.Box || type == CollisionType.Halfcube)
        {
            boxextends = scale / 2f;
            buildPolyhedron();
            boundingRadius = boxextends.magnitude;
        }
        else if (type == CollisionType.Sphere)
        {
            worldRadius = radius > 0f ? radius : 0.5f * Mathf.Max(scale.x, Mathf.Max(scale.y, scale.z));
            halfLength = 0f;
            boxextends = new Vector3(worldRadius, worldRadius, worldRadius);
            boundingRadius = worldRadius;
        }
        else
        {
            float halfHeight = height / 2f * scale.y;
            worldRadius = (radius > 0f ? radius : 0.5f) * Mathf.Max(scale.x, scale.z);
            if (type == CollisionType.Capsule)
            {
                halfLength = Mathf.Max(halfHeight - worldRadius, 0f);
                halfHeight = halfLength + worldRadius;
                boundingRadius = halfHeight;
            }
            else
            {
                halfLength = halfHeight;
                boundingRadius = Mathf.Sqrt(halfHeight * halfHeight + worldRadius * worldRadius);
            }
            boxextends = new Vector3(worldRadius, halfHeight, worldRadius);
        }
    }

    private void buildPolyhedron()
    {
        Vector3 x = axisX * boxextends.x, y = axisY * boxextends.y, z = axisZ * boxextends.z;
        if (type == CollisionType.Box)
        {
            if (corners == null || corners.Length != 8)
            {
                corners = new Vector3[8];
                normals = new Vector3[3];
                edges = new Vector3[3];
                planeNormals = new Vector3[6];
                planeDistances = new float[6];
            }
            for (int i = 0; i < 8; i++)
                corners[i] = ((i & 1) == 0 ? -x : x) + ((i & 2) == 0 ? -y : y) + ((i & 4) == 0 ? -z : z);
            normals[0] = edges[0] = axisX;
            normals[1] = edges[1] = axisY;
            normals[2] = edges[2] = axisZ;
            for (int i = 0; i < 3; i++)
            {
                planeNormals[2 * i] = normals[i];
                planeNormals[2 * i + 1] = -normals[i];
                planeDistances[2 * i] = planeDistances[2 * i + 1] = boxextends[i];
            }
            return;
        }
        // Half cube: the wedge below the plane through the lower back and the upper front edge.
        if (corners == null || corners.Length != 6)
        {
            corners = new Vector3[6];
            normals = new Vector3[4];
            edges = new Vector3[4];
            planeNormals = new Vector3[5];
            planeDistances = new float[5];
        }
        corners[0] = -x - y - z;
        corners[1] = x - y - z;
        corners[2] = -x - y + z;
        corners[3] = x - y + z;
        corners[4] = -x + y + z;
        corners[5] = x + y + z;
        Vector3 slope = axisY * boxextends.z - axisZ * boxextends.y;
        Vector3 rise = y + z;
        slope = slope.sqrMagnitude > 0f ? slope.normalized : axisY;
        rise = rise.sqrMagnitude > 0f ? rise.normalized : axisZ;
        normals[0] = edges[0] = axisX;
        normals[1] = edges[1] = axisY;
        normals[2] = edges[2] = axisZ;
        normals[3] = slope;
        edges[3] = rise;
        planeNormals[0] = axisX;
        planeNormals[1] = -axisX;
        planeNormals[2] = -axisY;
        planeNormals[3] = axisZ;
        planeNormals[4] = slope;
        planeDistances[0] = planeDistances[1] = boxextends.x;
        planeDistances[2] = boxextends.y;
        planeDistances[3] = boxextends.z;
        planeDistances[4] = 0f;
    }

    private bool polyhedron
    {
        get { return type == CollisionType.Box || type == CollisionType.Halfcube; }
    }

    private bool round
    {
        get { return type == CollisionType.Sphere || type == CollisionType.Capsule; }
    }

    private int rank
    {
        get { return round ? 0 : polyhedron ? 1 : 2; }
    }

    private bool before(CollisionObject other)
    {
        if (rank != other.rank)
            return rank < other.rank;
        Vector3 a = transform.position, b = other.transform.position;
        if (a.x != b.x)
            return a.x < b.x;
        if (a.y != b.y)
            return a.y < b.y;
        return a.z <= b.z;
    }

    // a comes first in the order of before().
    private static bool overlaps(CollisionObject a, CollisionObject b)
    {
        Vector3 offset = b.transform.position - a.transform.position;
        float reach = a.boundingRadius + b.boundingRadius;
        if (offset.sqrMagnitude >= reach * reach)
            return false;
        if (a.round && b.round)
        {
            Vector3 a0, a1, b0, b1;
            a.segment(out a0, out a1);
            b.segment(out b0, out b1);
            return segmentSegmentDistance(a0, a1, b0, b1) < a.worldRadius + b.worldRadius - touchTolerance;
        }
        if (a.round)
        {
            Vector3 a0, a1;
            a.segment(out a0, out a1);
            return b.segmentDistance(a0, a1, a.worldRadius - touchTolerance) < a.worldRadius - touchTolerance;
        }
        if (b.polyhedron)
            return separatingAxisOverlap(a, b, offset);
        return gjkOverlap(a, b, offset);
    }

    // Sphere and capsule: the inner segment (a point for the sphere) in world space.
    private void segment(out Vector3 p0, out Vector3 p1)
    {
        Vector3 c = transform.position;
        p0 = c - axisY * halfLength;
        p1 = c + axisY * halfLength;
    }

    private static Vector3 closestOnSegment(Vector3 p, Vector3 s0, Vector3 s1)
    {
        Vector3 d = s1 - s0;
        float len = d.sqrMagnitude;
        if (len <= 0f)
            return s0;
        return s0 + d * Mathf.Clamp(Vector3.Dot(p - s0, d) / len, 0f, 1f);
    }

    // Distance between the segments p0-p1 and q0-q1 (Ericson, Real-Time Collision Detection 5.1.9).
    private static float segmentSegmentDistance(Vector3 p0, Vector3 p1, Vector3 q0, Vector3 q1)
    {
        Vector3 d1 = p1 - p0, d2 = q1 - q0, r = p0 - q0;
        float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
        float s, t;
        if (a <= 1e-12f && e <= 1e-12f)
            return r.magnitude;
        if (a <= 1e-12f)
        {
            s = 0f;
            t = Mathf.Clamp(f / e, 0f, 1f);
        }
        else
        {
            float c = Vector3.Dot(d1, r);
            if (e <= 1e-12f)
            {
                t = 0f;
                s = Mathf.Clamp(-c / a, 0f, 1f);
            }
            else
            {
                float b = Vector3.Dot(d1, d2);
                float denom = a * e - b * b;
                s = denom > 0f ? Mathf.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                t = (b * s + f) / e;
                if (t < 0f)
                {
                    t = 0f;
                    s = Mathf.Clamp(-c / a, 0f, 1f);
                }
                else if (t > 1f)
                {
                    t = 1f;
                    s = Mathf.Clamp((b - c) / a, 0f, 1f);
                }
            }
        }
        return ((p0 + d1 * s) - (q0 + d2 * t)).magnitude;
    }

    // Distance from the segment p0-p1 to this solid (box, half cube or cylinder). The distance
    // along the segment is convex, so a golden-section search finds its minimum. Stops early
    // once it is below enough.
    private float segmentDistance(Vector3 p0, Vector3 p1, float enough)
    {
        float best = pointDistance(p0);
        if (best < enough || (p1 - p0).sqrMagnitude <= 1e-12f)
            return best;
        best = Mathf.Min(best, pointDistance(p1));
        if (best < enough)
            return best;
        const float g = 0.618034f;
        float lo = 0f, hi = 1f;
        float m1 = hi - g * (hi - lo), m2 = lo + g * (hi - lo);
        float f1 = pointDistance(Vector3.Lerp(p0, p1, m1)), f2 = pointDistance(Vector3.Lerp(p0, p1, m2));
        for (int i = 0; i < 40; i++)
        {
            best = Mathf.Min(best, Mathf.Min(f1, f2));
            if (best < enough)
                return best;
            if (f1 <= f2)
            {
                hi = m2;
                m2 = m1;
                f2 = f1;
                m1 = hi - g * (hi - lo);
                f1 = pointDistance(Vector3.Lerp(p0, p1, m1));
            }
            else
            {
                lo = m1;
                m1 = m2;
                f1 = f2;
                m2 = lo + g * (hi - lo);
                f2 = pointDistance(Vector3.Lerp(p0, p1, m2));
            }
        }
        return Mathf.Min(best, Mathf.Min(f1, f2));
    }

    private float pointDistance(Vector3 p)
    {
        return (p - closestPoint(p)).magnitude;
    }

    private Vector3 closestPoint(Vector3 p)
    {
        Vector3 c = transform.position;
        Vector3 d = p - c;
        if (type == CollisionType.Sphere || type == CollisionType.Capsule)
        {
            Vector3 s0, s1;
            segment(out s0, out s1);
            Vector3 q = closestOnSegment(p, s0, s1);
            Vector3 away = p - q;
            if (away.sqrMagnitude <= worldRadius * worldRadius)
                return p;
            return q + away.normalized * worldRadius;
        }
        if (type == CollisionType.Cylinder)
        {
            float along = Vector3.Dot(d, axisY);
            Vector3 radial = d - axisY * along;
            if (radial.sqrMagnitude > worldRadius * worldRadius)
                radial = radial.normalized * worldRadius;
            return c + axisY * Mathf.Clamp(along, -halfLength, halfLength) + radial;
        }
        float x = Mathf.Clamp(Vector3.Dot(d, axisX), -boxextends.x, boxextends.x);
        float y = Vector3.Dot(d, axisY);
        float z = Vector3.Dot(d, axisZ);
        if (type == CollisionType.Box)
        {
            y = Mathf.Clamp(y, -boxextends.y, boxextends.y);
            z = Mathf.Clamp(z, -boxextends.z, boxextends.z);
        }
        else
        {
            // The wedge's cross-section in (y, z) is the triangle of the lower back, lower front
            // and upper front corners.
            Vector3 q = closestOnTriangle(new Vector3(0f, y, z),
                new Vector3(0f, -boxextends.y, -boxextends.z),
                new Vector3(0f, -boxextends.y, boxextends.z),
                new Vector3(0f, boxextends.y, boxextends.z));
            y = q.y;
            z = q.z;
        }
        return c + axisX * x + axisY * y + axisZ * z;
    }

    // Ericson, Real-Time Collision Detection 5.1.5.
    private static Vector3 closestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 ab = b - a, ac = c - a, ap = p - a;
        float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
        if (d1 <= 0f && d2 <= 0f)
            return a;
        Vector3 bp = p - b;
        float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
        if (d3 >= 0f && d4 <= d3)
            return b;
        float vc = d1 * d4 - d3 * d2;
        if (vc <= 0f && d1 >= 0f && d3 <= 0f)
            return a + ab * (d1 / (d1 - d3));
        Vector3 cp = p - c;
        float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
        if (d6 >= 0f && d5 <= d6)
            return c;
        float vb = d5 * d2 - d1 * d6;
        if (vb <= 0f && d2 >= 0f && d6 <= 0f)
            return a + ac * (d2 / (d2 - d6));
        float va = d3 * d6 - d5 * d4;
        if (va <= 0f && (d4 - d3) >= 0f && (d5 - d6) >= 0f)
            return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
        float denom = 1f / (va + vb + vc);
        return a + ab * (vb * denom) + ac * (vc * denom);
    }

    // Boxes and half cubes: overlapping unless some face normal or cross product of two edges
    // separates them, or lets them reach no further than the tolerance into each other.
    private static bool separatingAxisOverlap(CollisionObject a, CollisionObject b, Vector3 offset)
    {
        for (int i = 0; i < a.normals.Length; i++)
            if (separates(a.normals[i], a, b, offset))
                return false;
        for (int i = 0; i < b.normals.Length; i++)
            if (separates(b.normals[i], a, b, offset))
                return false;
        for (int i = 0; i < a.edges.Length; i++)
            for (int j = 0; j < b.edges.Length; j++)
                if (separates(Vector3.Cross(a.edges[i], b.edges[j]), a, b, offset))
                    return false;
        return true;
    }

    private static bool separates(Vector3 axis, CollisionObject a, CollisionObject b, Vector3 offset)
    {
        float len = axis.sqrMagnitude;
        if (len < 1e-6f)
            return false;
        axis = axis / Mathf.Sqrt(len);
        float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
        for (int i = 0; i < a.corners.Length; i++)
        {
            float v = Vector3.Dot(a.corners[i], axis);
            minA = Mathf.Min(minA, v);
            maxA = Mathf.Max(maxA, v);
        }
        float shift = Vector3.Dot(offset, axis);
        for (int i = 0; i < b.corners.Length; i++)
        {
            float v = Vector3.Dot(b.corners[i], axis) + shift;
            minB = Mathf.Min(minB, v);
            maxB = Mathf.Max(maxB, v);
        }
        return Mathf.Min(maxA - minB, maxB - minA) <= touchTolerance;
    }

    // Farthest point of the solid in direction d, as an offset from its centre. The cylinder is
    // shrunk by the tolerance, so that touching does not count as overlapping.
    private Vector3 support(Vector3 d)
    {
        if (type == CollisionType.Cylinder)
        {
            float along = Vector3.Dot(d, axisY);
            Vector3 radial = d - axisY * along;
            Vector3 p = axisY * ((along >= 0f ? 1f : -1f) * Mathf.Max(halfLength - touchTolerance, 0f));
            if (radial.sqrMagnitude > 1e-12f)
                p += radial.normalized * Mathf.Max(worldRadius - touchTolerance, 0f);
            return p;
        }
        Vector3 best = corners[0];
        float bestValue = Vector3.Dot(best, d);
        for (int i = 1; i < corners.Length; i++)
        {
            float v = Vector3.Dot(corners[i], d);
            if (v > bestValue)
            {
                bestValue = v;
                best = corners[i];
            }
        }
        return best;
    }

    // Point of the Minkowski difference b - a in direction d, with a's centre at the origin.
    private static Vector3 support(CollisionObject a, CollisionObject b, Vector3 offset, Vector3 d)
    {
        return offset + b.support(d) - a.support(-d);
    }

    // Cylinders against boxes, half cubes and cylinders: GJK, true when the origin lies inside
    // the Minkowski difference (after Kevin Moran's formulation of Casey Muratori's GJK).
    private static bool gjkOverlap(CollisionObject a, CollisionObject x, Vector3 offset)
    {
        Vector3 dir = offset.sqrMagnitude > 1e-12f ? offset : Vector3.right;
        Vector3 c = support(a, x, offset, dir);
        dir = -c;
        if (dir.sqrMagnitude < 1e-12f)
            return true;
        Vector3 b = support(a, x, offset, dir);
        if (Vector3.Dot(b, dir) < 0f)
            return false;
        dir = Vector3.Cross(Vector3.Cross(c - b, -b), c - b);
        if (dir.sqrMagnitude < 1e-12f)
        {
            dir = Vector3.Cross(c - b, Vector3.right);
            if (dir.sqrMagnitude < 1e-12f)
                dir = Vector3.Cross(c - b, Vector3.forward);
        }
        Vector3 d = Vector3.zero, p;
        int dimension = 2;
        for (int i = 0; i < 64; i++)
        {
            if (dir.sqrMagnitude < 1e-14f)
                return true;
            p = support(a, x, offset, dir);
            if (Vector3.Dot(p, dir) < 0f)
                return false;
            dimension++;
            if (dimension == 3)
            {
                Vector3 n = Vector3.Cross(b - p, c - p);
                dimension = 2;
                if (Vector3.Dot(Vector3.Cross(b - p, n), -p) > 0f)
                {
                    c = p;
                    dir = Vector3.Cross(Vector3.Cross(b - p, -p), b - p);
                }
                else if (Vector3.Dot(Vector3.Cross(n, c - p), -p) > 0f)
                {
                    b = p;
                    dir = Vector3.Cross(Vector3.Cross(c - p, -p), c - p);
                }
                else
                {
                    dimension = 3;
                    if (Vector3.Dot(n, -p) > 0f)
                    {
                        d = c;
                        c = b;
                        b = p;
                        dir = n;
                    }
                    else
                    {
                        d = b;
                        b = p;
                        dir = -n;
                    }
                }
            }
            else
            {
                Vector3 abc = Vector3.Cross(b - p, c - p);
                Vector3 acd = Vector3.Cross(c - p, d - p);
                Vector3 adb = Vector3.Cross(d - p, b - p);
                dimension = 3;
                if (Vector3.Dot(abc, -p) > 0f)
                {
                    d = c;
                    c = b;
                    b = p;
                    dir = abc;
                }
                else if (Vector3.Dot(acd, -p) > 0f)
                {
                    b = p;
                    dir = acd;
                }
                else if (Vector3.Dot(adb, -p) > 0f)
                {
                    c = d;
                    d = b;
                    b = p;
                    dir = adb;
                }
                else
                {
                    return true;
                }
            }
        }
        return false;
    }

    // Outward normal of the surface under p: the face through which a vertical line through p
    // enters the volume from above; when the line misses it, the most upward face that p lies
    // outside of.
    private Vector3 surfaceNormal(Vector3 p)
    {
        Vector3 c = transform.position;
        Vector3 o = p - c;
        if (round)
        {
            Vector3 s0, s1;
            segment(out s0, out s1);
            return p - closestOnSegment(p, s0, s1);
        }
        Vector3 down = Vector3.down;
        float enter = float.MinValue, exit = float.MaxValue;
        Vector3 entryNormal = Vector3.up;
        bool hit = true;
        Vector3 outsideNormal = Vector3.zero;
        float outsideUp = float.MinValue;
        if (polyhedron)
        {
            for (int i = 0; i < planeNormals.Length; i++)
            {
                Vector3 n = planeNormals[i];
                float inside = planeDistances[i] - Vector3.Dot(n, o);
                float rate = Vector3.Dot(n, down);
                if (inside < 0f && n.y > outsideUp)
                {
                    outsideUp = n.y;
                    outsideNormal = n;
                }
                lineThroughPlane(inside, rate, n, ref enter, ref exit, ref entryNormal, ref hit);
            }
        }
        else
        {
            // Cylinder: the two caps as planes, then the curved side.
            float along = Vector3.Dot(o, axisY);
            for (int s = -1; s <= 1; s += 2)
            {
                Vector3 n = axisY * s;
                float inside = halfLength - along * s;
                if (inside < 0f && n.y > outsideUp)
                {
                    outsideUp = n.y;
                    outsideNormal = n;
                }
                lineThroughPlane(inside, Vector3.Dot(n, down), n, ref enter, ref exit, ref entryNormal, ref hit);
            }
            Vector3 w = o - axisY * along;
            Vector3 v = down - axisY * Vector3.Dot(down, axisY);
            if (w.sqrMagnitude > worldRadius * worldRadius && w.normalized.y > outsideUp)
            {
                outsideUp = w.normalized.y;
                outsideNormal = w;
            }
            float a = v.sqrMagnitude;
            if (a < 1e-9f)
            {
                if (w.sqrMagnitude > worldRadius * worldRadius)
                    hit = false;
            }
            else
            {
                float b = Vector3.Dot(w, v);
                float disc = b * b - a * (w.sqrMagnitude - worldRadius * worldRadius);
                if (disc < 0f)
                    hit = false;
                else
                {
                    float root = Mathf.Sqrt(disc);
                    float t0 = (-b - root) / a, t1 = (-b + root) / a;
                    if (t0 > enter)
                    {
                        enter = t0;
                        entryNormal = w + v * t0;
                    }
                    exit = Mathf.Min(exit, t1);
                }
            }
        }
        if (hit && enter <= exit + 1e-5f)
            return entryNormal;
        return outsideNormal.sqrMagnitude > 0f ? outsideNormal : Vector3.up;
    }

    // One bounding plane against the line o + t * down: inside is the distance of o inside the
    // plane, rate how fast the line leaves it.
    private static void lineThroughPlane(float inside, float rate, Vector3 n, ref float enter, ref float exit, ref Vector3 entryNormal, ref bool hit)
    {
        if (abs(rate) < 1e-6f)
        {
            if (inside < 0f)
                hit = false;
        }
        else if (rate > 0f)
        {
            exit = Mathf.Min(exit, inside / rate);
        }
        else if (inside / rate > enter)
        {
            enter = inside / rate;
            entryNormal = n;
        }
    }
}
