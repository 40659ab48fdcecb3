// Plain stand-in for the Unity engine: Component, a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } }

        public Transform transform { get { return gameObjectField.transform; } }

        internal override string GetObjectName() { return (object)gameObjectField != null ? gameObjectField.name : base.GetObjectName(); }

        internal override void SetObjectName(string value)
        {
            if ((object)gameObjectField != null) gameObjectField.name = value;
            else base.SetObjectName(value);
        }

        internal override bool IsAlive()
        {
            return !destroyed && ((object)gameObjectField == null || !gameObjectField.destroyed);
        }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
    }
}
