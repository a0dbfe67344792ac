/*
 * Static helpers for distances, floor gaps, angles and line of sight between puppets, NavMesh path
 * lengths, and slot display text. The distance helpers measure from each puppet's Origin transform
 * rather than from its root position.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.AI;

public class HelperFunctions
{
    /// <summary>
    /// Seconds since the Unix epoch, with the fraction dropped by the int cast.
    /// </summary>
    public static int ToUnixTimestamp(DateTime time)
    {
        return (int)(time.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
    }

    public static float DistanceBetween(Puppet a, Vector3 Position)
    {
        return (a.Origin.position - Position).magnitude;
    }
    public static float DistanceBetween(Puppet a, GameObject Object)
    {
        return (a.Origin.position - Object.transform.position).magnitude;
    }
    public static float DistanceBetween(Puppet a, Puppet b)
    {
        return (a.Origin.position - b.Origin.position).magnitude;
    }

    public static int FloorDifference(Puppet a, Puppet b)
    {
        float FloorHeight = MapData.Instance.FloorHeight;
        // Uses root positions, not Origin. A height gap of 1.4 floors rounds to 1, and the result
        // is positive when a is higher than b.
        float difference = (a.transform.position.y - b.transform.position.y) / FloorHeight;
        
        return Mathf.RoundToInt(difference);
    }

    public static float AngleTo(Transform a, Vector3 b)
    {
        // The vector points from b to a, so 0 means a faces directly away from b and 180 means a
        // faces b.
        Vector3 difference = a.position - b;
        return Vector3.Angle(a.forward, difference.normalized);
    }

    public static bool HasLineOfSight(Puppet a, Puppet b, float maxDistance, LayerMask BlockingLayers)
    {
        // The range check comes first, so no linecast is made beyond maxDistance.
        if ((a.Origin.position - b.Origin.position).magnitude > maxDistance)
        {
            return false;
        }

        RaycastHit hit;
        bool collideHit = Physics.Linecast(a.Origin.position, b.Origin.position, out hit, BlockingLayers);

        // If nothing on the blocking layers is hit, sight is clear; otherwise the first hit must
        // be b itself.
        if (collideHit == false)
            return true;

        return hit.collider.gameObject == b.gameObject;
    }

    public static void GizmosDrawString(string text, Vector3 worldPos, Color? colour = null)
    {
    }

    public delegate void NavMeshDistanceCalculation(float length);

    public static float GetPathLength(NavMeshPath path)
    {
        // Returns -1 for an invalid path or one with fewer than two corners; otherwise it sums the
        // straight segments between corners.
        float lng = -1f;

        if (path.status != NavMeshPathStatus.PathInvalid && path.corners.Length > 1)
        {
            lng = 0f;
            for (int i = 1; i < path.corners.Length; ++i)
            {
                lng += Vector3.Distance(path.corners[i - 1], path.corners[i]);
            }
        }

        return lng;
    }

    public static IEnumerator CalculateNavMeshDistanceBetween(Vector3 A, Vector3 B, int AreaMask, NavMeshDistanceCalculation callback)
    {
        NavMeshPath path = new NavMeshPath();
        NavMesh.CalculatePath(A, B, AreaMask, path);
        
        // A partial path only delays the callback by 0.1 seconds; the callback still gets the
        // length of this same path object.
        if (path.status == NavMeshPathStatus.PathPartial){
            yield return new WaitForSeconds(.1f);
        }

        callback(GetPathLength(path));
    }

    /// <summary>
    /// Each phrase starts with a space and uses bold rich-text tags; unlisted slots give an empty
    /// string.
    /// </summary>
    public static string EquipmentSlotToString(EquipmentSlot slot)
    {
        switch (slot)
        {
            case EquipmentSlot.Head:
                return " on <b>head</b>";

            case EquipmentSlot.LeftHand:
                return " in <b>left hand</b>";

            case EquipmentSlot.RightHand:
                return " in <b>right hand</b>";
            
            case EquipmentSlot.Side:
                return " on <b>hip</b>";

            case EquipmentSlot.Feets:
                return " on <b>feets</b>";

            case EquipmentSlot.Tail:
                return " on <b>tail</b>";

            default:
                return string.Empty;
        }
    }
}
