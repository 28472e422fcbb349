/*
 * Returns the point that lies distance away from startPoint on the XZ plane, at angle degrees from
 * +X toward +Z, keeping y. With 90 degrees and distance 2 from the origin, this gives about (0, 0,
 * 2).
 */
using UnityEngine;

namespace SolmeRix
{
    public class VectorExtend : SingleClass<VectorExtend>
    {
        public Vector3 getRelativePoint(Vector3 startPoint, float angle, float distance)
        {
            float offsetX = distance * Mathf.Cos(angle * Mathf.PI / 180);
            float offsetZ = distance * Mathf.Sin(angle * Mathf.PI / 180);
            Vector3 point = startPoint + new Vector3(offsetX, 0, offsetZ);
            return point;
        }
    }
}
