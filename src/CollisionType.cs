/*
 * Names five collider shapes, from box through capsule to half cube.
 */
using UnityEngine;


public enum CollisionType {
  Box, Cylinder, Sphere, Capsule,Halfcube
}
