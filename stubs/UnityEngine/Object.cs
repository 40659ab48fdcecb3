// Plain stand-in for the Unity engine: Object, the base of every engine object (null checks, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return GetObjectName(); }
            set { SetObjectName(value); }
        }

        internal virtual string GetObjectName() { return objectName; }
        internal virtual void SetObjectName(string value) { objectName = value; }

        // Alive as Unity sees it: not destroyed (a component also dies with its GameObject).
        internal virtual bool IsAlive() { return !destroyed; }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.IsAlive();
        }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)InstantiateInternal(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)InstantiateInternal(original, true, position, rotation);
        }

        // The scripts copy GameObjects and components only.
        private static Object InstantiateInternal(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject sourceObject = original as GameObject;
            // Any other Object, such as a Material or a Mesh, fails this cast and throws here,
            // whereas Unity's Instantiate copies those too.
            if (sourceObject == null)
                sourceObject = ((Component)original).gameObject;

            Transform source = sourceObject.transform;
            Vector3 worldPosition = source.position;
            Quaternion worldRotation = source.rotation;

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = CloneHierarchy(sourceObject, map, pairs);
            foreach (Component[] pair in pairs)
                CopyFields(pair[0], pair[1], map);

            Transform t = copy.transform;
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            else
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
            }

            // Unity runs Awake inside Instantiate, once the whole copy exists.
            foreach (Component[] pair in pairs)
            {
                MonoBehaviour b = pair[1] as MonoBehaviour;
                if (b != null)
                    StandIn.AwakeIfReady(b);
            }

            Object result;
            return map.TryGetValue(original, out result) ? result : copy;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            // The copy keeps the source's name here; Unity adds "(Clone)" to the name of the top
            // object it instantiates.
            GameObject copy = new GameObject(source.name);
            copy.activeSelfField = source.activeSelfField;
            map[source] = copy;

            Transform st = source.transform;
            Transform ct = copy.transform;
            map[st] = ct;
            ct.localPositionField = st.localPositionField;
            ct.localRotationField = st.localRotationField;
            ct.localScaleField = st.localScaleField;

            foreach (Component c in source.components)
            {
                if (c is Transform || !c.IsAlive()) continue;
                Component cc = copy.CreateComponent(c.GetType());
                map[c] = cc;
                pairs.Add(new Component[] { c, cc });
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (!child.gameObject.IsAlive()) continue;
                Transform childCopy = CloneHierarchy(child.gameObject, map, pairs).transform;
                childCopy.parentField = ct;
                ct.children.Add(childCopy);
            }
            return copy;
        }

        private static readonly Dictionary<Type, System.Reflection.FieldInfo[]> fieldCache = new Dictionary<Type, System.Reflection.FieldInfo[]>();

        private static System.Reflection.FieldInfo[] CopiedFields(Type type)
        {
            System.Reflection.FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields)) return fields;
            List<System.Reflection.FieldInfo> list = new List<System.Reflection.FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                // A script's copy takes only its public fields, as a scene file holds them (no script marks a
                // field SerializeField); its other fields keep their initial values. The stand-in's own
                // components copy all of their state.
                bool script = t.Assembly != typeof(Object).Assembly;
                foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
                    | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // Here every public field is copied, whatever its kind: readonly, marked
                    // NonSerialized, or of a type such as Dictionary. Unity's copy skips those
                    // fields, and they keep their initial values.
                    if (!script || f.IsPublic) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null) ((Behaviour)copy).enabledField = sb.enabledField;
            foreach (System.Reflection.FieldInfo f in CopiedFields(source.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        // Arrays and List<T> become new collections; references into the copied hierarchy point at the copies.
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                // The scripts' arrays of references all have one dimension.
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList source = (System.Collections.IList)value;
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type, source.Count);
                foreach (object item in source)
                    list.Add(CopyValue(item, map));
                return list;
            }
            // Other objects, including instances of plain classes, are shared with the original
            // here; Unity gives a field that holds a Serializable class its own copy.
            return value;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = StandIn.FindAll(type);
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])FindObjectsOfType(typeof(T));
        }
    }
}
