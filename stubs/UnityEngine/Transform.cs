// Plain stand-in for the Unity engine: Transform, position, rotation and scale along the parent chain.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 localPositionField = Vector3.zero;
        internal Quaternion localRotationField = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        protected Transform() { }

        public Vector3 localPosition
        {
            get { return localPositionField; }
            set { localPositionField = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return localScaleField; }
            set { localScaleField = value; }
        }

        public Vector3 position
        {
            get { return (object)parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
            set { localPositionField = (object)parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentField == null ? localRotationField : parentField.rotation * localRotationField; }
            set { localRotation = (object)parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        /// <summary>
        /// Read-only in this stub; in Unity, Transform.eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationField.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        // The scale of the world matrix with the world rotation taken out (Unity's lossyScale).
        public Vector3 lossyScale
        {
            get
            {
                if ((object)parentField == null) return localScaleField;
                Quaternion inverse = Quaternion.Inverse(rotation);
                return new Vector3(
                    (inverse * TransformVector(Vector3.right)).x,
                    (inverse * TransformVector(Vector3.up)).y,
                    (inverse * TransformVector(Vector3.forward)).z);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        // A new parent keeps the object where it is in the world.
        public Transform parent
        {
            get { return parentField; }
            set { Reparent(value); }
        }

        private void Reparent(Transform parent)
        {
            if (ReferenceEquals(parent, parentField)) return;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldX = TransformVector(Vector3.right);
            Vector3 worldY = TransformVector(Vector3.up);
            Vector3 worldZ = TransformVector(Vector3.forward);

            if ((object)parentField != null) parentField.children.Remove(this);
            parentField = parent;
            if ((object)parent != null) parent.children.Add(this);

            if ((object)parent == null)
            {
                localPositionField = worldPosition;
                localRotation = worldRotation;
            }
            else
            {
                localPositionField = parent.InverseTransformPoint(worldPosition);
                localRotation = Quaternion.Inverse(parent.rotation) * worldRotation;
            }
            // Local scale: the local rotation-scale matrix with the local rotation taken out.
            Quaternion inverse = Quaternion.Inverse(localRotationField);
            localScaleField = new Vector3(
                (inverse * InverseParentVector(worldX)).x,
                (inverse * InverseParentVector(worldY)).y,
                (inverse * InverseParentVector(worldZ)).z);
        }

        private Vector3 InverseParentVector(Vector3 v)
        {
            return (object)parentField == null ? v : parentField.InverseTransformVector(v);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPositionField + localRotationField * Vector3.Scale(localScaleField, position);
            return (object)parentField == null ? p : parentField.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)parentField == null ? position : parentField.InverseTransformPoint(position);
            return DivideByScale(Quaternion.Inverse(localRotationField) * (p - localPositionField));
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = localRotationField * Vector3.Scale(localScaleField, vector);
            return (object)parentField == null ? v : parentField.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = (object)parentField == null ? vector : parentField.InverseTransformVector(vector);
            return DivideByScale(Quaternion.Inverse(localRotationField) * v);
        }

        private Vector3 DivideByScale(Vector3 v)
        {
            return new Vector3(
                localScaleField.x == 0f ? 0f : v.x / localScaleField.x,
                localScaleField.y == 0f ? 0f : v.y / localScaleField.y,
                localScaleField.z == 0f ? 0f : v.z / localScaleField.z);
        }

        // Rotations are about the object's own axes (Space.Self, Unity's default).
        public void Rotate(Vector3 eulers) { localRotation = localRotationField * Quaternion.Euler(eulers); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void Rotate(Vector3 axis, float angle)
        {
            rotation = Quaternion.AngleAxis(angle, rotation * axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(direction, worldUp);
        }
    }
}
