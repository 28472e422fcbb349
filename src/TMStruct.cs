/*
 * Holds a local position and a scale together as one value type.
 */
using UnityEngine;

public struct TMStruct {
    public Vector3 localPos;
    public Vector3 scale;
}
