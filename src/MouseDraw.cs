/*
 * Records the cursor's positions each frame while drawing and scores how well the latest loop
 * forms a circle. The score is roundness times coverage times closure: how evenly far points lie
 * from their centre, how much of a full turn was swept, and how near the end returns to the start.
 * Any factor near 0 pulls the score down.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the player's cursor and records the path it takes between StartDrawning and
/// StopDrawing. The shape is judged on the ground plane (x and z); height is ignored.
/// </summary>
public class MouseDraw : MonoBehaviour
{
    const int MinimumPoints = 8;

    List<Vector3> Points = new List<Vector3>();
    bool Drawing;

    public void StartDrawning()
    {
        Points.Clear();
        Points.Add(transform.position);
        Drawing = true;
    }

    public void StopDrawing()
    {
        Drawing = false;
    }

    void Update()
    {
        if (Drawing)
        {
            Vector3 position = transform.position;
            // A position is stored only when it differs from the last one, so a still cursor adds
            // nothing. The first point comes from StartDrawning.
            if ((position - Points[Points.Count - 1]).magnitude > 0f)
            {
                Points.Add(position);
            }
        }
    }

    public Vector3 MiddlePoint()
    {
        return Centroid(0);
    }

    /// <summary>
    /// From 0 to 1, how closely the path is one closed circle. Only the last 360 degrees drawn
    /// count, so circling on keeps the value up.
    /// </summary>
    public float CircleGestureSimilarity()
    {
        if (Points.Count < MinimumPoints)
        {
            return 0f;
        }

        // The loop start is found around the centre of all points, and the centre is then
        // recomputed from that loop alone.
        int start = LastLoopStart(Centroid(0));
        if (Points.Count - start < MinimumPoints)
        {
            return 0f;
        }
        Vector3 centre = Centroid(start);

        float meanRadius = 0f;
        for (int i = start; i < Points.Count; i++)
        {
            meanRadius += FlatDistance(Points[i], centre);
        }
        meanRadius /= Points.Count - start;
        if (meanRadius <= 0f)
        {
            return 0f;
        }

        float deviation = 0f;
        for (int i = start; i < Points.Count; i++)
        {
            deviation += Mathf.Abs(FlatDistance(Points[i], centre) - meanRadius);
        }
        deviation /= Points.Count - start;

        // For example, distances of 9, 10 and 11 give a mean radius of 10 and a mean deviation of
        // 0.67, so roundness is 0.93.
        float roundness = Mathf.Clamp(1f - deviation / meanRadius, 0f, 1f);
        float coverage = Mathf.Clamp(Mathf.Abs(SweptAngle(centre, start, Points.Count - 1)) / 360f, 0f, 1f);
        // The gap is the distance from the last point to the loop's first segment, measured in
        // diameters. Touching that segment gives closure 1; a full diameter away gives 0.
        float gap = FlatDistanceToSegment(Points[Points.Count - 1], Points[start], Points[start + 1]) / (2f * meanRadius);
        float closure = Mathf.Clamp(1f - gap, 0f, 1f);

        return roundness * coverage * closure;
    }

    int LastLoopStart(Vector3 centre)
    {
        float swept = 0f;
        // Walks backward, summing signed angle steps until a full turn, so only the most recent
        // revolution is scored. With less than one turn, the whole path counts.
        for (int i = Points.Count - 1; i > 0; i--)
        {
            swept += AngleStep(centre, Points[i - 1], Points[i]);
            if (Mathf.Abs(swept) >= 360f)
            {
                return i - 1;
            }
        }
        return 0;
    }

    float SweptAngle(Vector3 centre, int first, int last)
    {
        float swept = 0f;
        for (int i = first + 1; i <= last; i++)
        {
            swept += AngleStep(centre, Points[i - 1], Points[i]);
        }
        return swept;
    }

    static float AngleStep(Vector3 centre, Vector3 a, Vector3 b)
    {
        float from = Mathf.Atan2(a.z - centre.z, a.x - centre.x) * Mathf.Rad2Deg;
        float to = Mathf.Atan2(b.z - centre.z, b.x - centre.x) * Mathf.Rad2Deg;
        float step = to - from;
        // Wraps each step into −180 to 180, so crossing the atan2 seam is a small turn. From 170
        // to −170 degrees is +20, not −340.
        if (step > 180f)
        {
            step -= 360f;
        }
        else if (step < -180f)
        {
            step += 360f;
        }
        return step;
    }

    static float FlatDistance(Vector3 a, Vector3 b)
    {
        Vector3 difference = a - b;
        difference.y = 0f;
        return difference.magnitude;
    }

    static float FlatDistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
    {
        Vector3 segment = b - a;
        segment.y = 0f;
        Vector3 toPoint = point - a;
        toPoint.y = 0f;
        float lengthSquared = Vector3.Dot(segment, segment);
        // Projects the point onto the segment, clamped to its ends. A zero-length segment uses its
        // start.
        float t = lengthSquared > 0f ? Mathf.Clamp(Vector3.Dot(toPoint, segment) / lengthSquared, 0f, 1f) : 0f;
        return FlatDistance(point, a + segment * t);
    }

    Vector3 Centroid(int start)
    {
        Vector3 sum = Vector3.zero;
        for (int i = start; i < Points.Count; i++)
        {
            sum = sum + Points[i];
        }
        return sum / (Points.Count - start);
    }
}
