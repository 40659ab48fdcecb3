// Plain stand-in for the Unity engine: GameObject, a scene object that holds components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        // The scene this object lives in (StandIn.sceneId), or -1 for a prefab.
        internal int sceneId;
        private readonly Transform transformField;

        public GameObject(string name)
        {
            this.name = name;
            sceneId = StandIn.sceneId;
            StandIn.RegisterObject(this);
            transformField = (Transform)CreateComponent(typeof(Transform));
        }

        public Transform transform { get { return transformField; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; (object)t != null; t = t.parentField)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        [Obsolete("An old name: activeSelf and activeInHierarchy say which is meant.")]
        public bool active
        {
            get { return activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            // Between frames, turning an object on runs no Awake here, whereas Unity runs Awake on
            // the newly active scripts at once inside SetActive.
            if (value && StandIn.inFrame)
                StandIn.AwakeHierarchy(this);
        }

        internal bool InScene { get { return sceneId == StandIn.sceneId && !destroyed; } }

        // Makes a component without running any message (Instantiate and AddComponent use it).
        internal Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            components.Add(c);
            StandIn.RegisterComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            Component c = CreateComponent(typeof(T));
            // During a frame Awake runs at once; components added between frames wait for the next frame,
            // so the host can set their fields first.
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && StandIn.inFrame)
                StandIn.AwakeIfReady(b);
            return (T)c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        // Components on this object and its children that are active in the hierarchy.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(this, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transformField.children)
                CollectInChildren(child.gameObject, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; (object)t != null; t = t.parentField)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }
}
