/*
 * Three containment states: outside, in a buffer area, or fully inside.
 */
using UnityEngine;


public enum InsideStatus {
  outside, inBufferArea, inside
}
