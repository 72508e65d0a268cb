// A small working replacement for the PathCreation library: a smooth curve through anchor points
// (Catmull-Rom, closed or open), sampled into a vertex path that gives its length, the point, the
// rotation and the half-width at a distance, and the closest distance to a point. Not the library itself.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathCreation
{
    public enum EndOfPathInstruction { Loop, Reverse, Stop }

    public class BezierPath
    {
        internal readonly Vector3[] anchors;
        /// <summary>The track's half-width at each anchor: the x scale of its Transform.</summary>
        internal readonly float[] widths;
        internal readonly bool closed;

        /// <summary>Degrees the normals turn about the path; 90 makes a flat path's normals point up.</summary>
        public float GlobalNormalsAngle;

        public BezierPath(IEnumerable<Transform> points, bool isClosed)
        {
            anchors = points.Select(t => t.position).ToArray();
            widths = points.Select(t => t.lossyScale.x).ToArray();
            closed = isClosed;
        }
    }

    public class PathCreator : MonoBehaviour
    {
        BezierPath bezier;

        public event Action pathUpdated;

        public BezierPath bezierPath
        {
            get => bezier;
            set
            {
                bezier = value;
                path = new VertexPath(value);
                pathUpdated?.Invoke();
            }
        }

        public VertexPath path { get; private set; }
    }

    public class VertexPath
    {
        /// <summary>
        /// A fixed ten samples per segment, whatever the curve's length or bend, unlike the
        /// library's VertexPath, which spaces its samples by an angle error and a minimum distance.
        /// </summary>
        const int StepsPerSegment = 10;
        readonly List<Vector3> points = new List<Vector3>();
        readonly List<float> widths = new List<float>();
        readonly List<float> distances = new List<float>();
        readonly float normalsAngle;

        public float length => distances[distances.Count - 1];

        public VertexPath(BezierPath bezier)
        {
            normalsAngle = bezier.GlobalNormalsAngle;
            Vector3[] a = bezier.anchors;
            int n = a.Length, segments = bezier.closed ? n : n - 1;
            Vector3 At(int i) => bezier.closed ? a[(i % n + n) % n] : a[Math.Clamp(i, 0, n - 1)];
            for (int s = 0; s < segments; s++)
                for (int k = 0; k < StepsPerSegment; k++)
                {
                    float t = (float)k / StepsPerSegment;
                    points.Add(CatmullRom(At(s - 1), At(s), At(s + 1), At(s + 2), t));
                    widths.Add(Mathf.Lerp(bezier.widths[s], bezier.widths[(s + 1) % n], t));
                }
            points.Add(At(segments));
            widths.Add(bezier.widths[segments % n]);
            distances.Add(0);
            for (int i = 1; i < points.Count; i++) distances.Add(distances[i - 1] + Vector3.Distance(points[i - 1], points[i]));
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) =>
            0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));

        /// <summary>The index of the sample before the distance, and how far towards the next one it lies.</summary>
        (int, float) Locate(float distance, EndOfPathInstruction end)
        {
            float total = length;
            if (end == EndOfPathInstruction.Loop) distance = (distance % total + total) % total;
            else if (end == EndOfPathInstruction.Reverse) distance = total - Math.Abs(distance % (2 * total) - total);
            distance = Mathf.Clamp(distance, 0, total);
            int i = Math.Max(0, distances.BinarySearch(distance) is int found && found >= 0 ? found : ~found - 1);
            i = Math.Min(i, points.Count - 2);
            float span = distances[i + 1] - distances[i];
            return (i, span > 0 ? (distance - distances[i]) / span : 0);
        }

        public Vector3 GetPointAtDistance(float distance, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            var (i, t) = Locate(distance, end);
            return Vector3.Lerp(points[i], points[i + 1], t);
        }

        public float GetWidthAtDistance(float distance, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            var (i, t) = Locate(distance, end);
            return Mathf.Lerp(widths[i], widths[i + 1], t);
        }

        public Quaternion GetRotationAtDistance(float distance, EndOfPathInstruction end = EndOfPathInstruction.Loop)
        {
            var (i, _) = Locate(distance, end);
            Vector3 tangent = (points[i + 1] - points[i]).normalized;
            Vector3 side = Vector3.Cross(Vector3.up, tangent).normalized;
            Vector3 normal = Quaternion.AngleAxis(normalsAngle, tangent) * side;
            return Quaternion.LookRotation(tangent, normal);
        }

        public float GetClosestDistanceAlongPath(Vector3 point)
        {
            float best = float.MaxValue, bestDistance = 0;
            for (int i = 0; i + 1 < points.Count; i++)
            {
                Vector3 segment = points[i + 1] - points[i];
                float lengthSquared = Vector3.Dot(segment, segment);
                float t = lengthSquared > 0 ? Mathf.Clamp01(Vector3.Dot(point - points[i], segment) / lengthSquared) : 0;
                float d = Vector3.Distance(point, points[i] + segment * t);
                if (d < best)
                {
                    best = d;
                    bestDistance = distances[i] + (distances[i + 1] - distances[i]) * t;
                }
            }
            return bestDistance;
        }
    }
}
