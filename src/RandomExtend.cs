/*
 * Declares a class RandomExtend with no fields or methods.
 */
using UnityEngine;

public class RandomExtend {
}
