// Stand-in for the Unity engine's Instantiate: clones a game object hierarchy with its components and serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Copies a game object's hierarchy, mapping every source object and component to its copy. It
    /// then copies serialized fields, so references into the hierarchy point at the copies and all
    /// other references stay shared. An original that is neither a game object nor a component is
    /// copied field by field instead.
    /// </summary>
    internal static class Cloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 7;
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if ((object)original == null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)sourceGo == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = BuildHierarchy(sourceGo, map, created);
            root.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform)) CopyComponent(src, (Component)pair.Value, map);
            }

            Transform rt = root.transform;
            Transform st = sourceGo.transform;
            if (position.HasValue || worldSpace)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
                if ((object)parent != null) rt.SetParentInternal(parent, true, false);
                if (position.HasValue) rt.position = position.Value;
                if (rotation.HasValue) rt.rotation = rotation.Value;
            }
            else if ((object)parent != null)
            {
                rt.SetParentInternal(parent, false, false);
            }

            foreach (GameObject go in created)
            {
                if (!go.m_Destroyed && go.activeInHierarchy) go.ActivateComponents();
            }
            return map[original];
        }

        private static GameObject BuildHierarchy(GameObject source, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name, true);
            created.Add(go);
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component copy = go.AddComponentSilently(c.GetType());
                map[c] = copy;
                if (c is Transform t) t.CopyTo(copy as Transform);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = BuildHierarchy(child.gameObject, map, created);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                CopyDeclaredFields(t, src, dst, map, 0);
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(object);
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)CreateInstance(original.GetType());
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                // Every instance field is copied shallowly here, private non-serialized ones
                // included, while Unity's Instantiate of an asset copies only its serialized
                // fields.
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (!f.IsLiteral) f.SetValue(copy, f.GetValue(original));
                }
            }
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            bool allFields = t.Assembly == s_EngineAssembly;
            foreach (FieldInfo f in t.GetFields(FieldFlags))
            {
                if (f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!allFields && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                if (TryCopy(f.GetValue(src), f.FieldType, allFields, map, depth, out object value)) f.SetValue(dst, value);
            }
        }

        private static bool TryCopy(object value, Type declared, bool allFields, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            Type type = value?.GetType() ?? declared;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value != null && map.TryGetValue((Object)value, out Object mapped)) result = mapped;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (type.IsValueType) return allFields || type.Assembly == s_EngineAssembly || type.IsSerializable;
            // A null array, list or serializable class field stays null in the clone here, while
            // Unity's serializer cannot store null there and gives the clone an empty array or
            // list or a new instance.
            if (value == null) return allFields || IsSerializableReference(type);
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type element = type.GetElementType();
                if (source.Rank != 1) return allFields;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (!TryCopy(source.GetValue(i), element, allFields, map, depth + 1, out object item)) return allFields;
                    copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            // Lists and one-dimensional arrays are copied even when their elements are lists or
            // arrays; Unity's serializer does not store such nesting, so its Instantiate does not
            // copy them.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    if (!TryCopy(item, element, allFields, map, depth + 1, out object itemCopy)) return allFields;
                    copy.Add(itemCopy);
                }
                result = copy;
                return true;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && depth < MaxDepth && !(value is IDictionary))
            {
                object copy = CreateInstance(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyDeclaredFields(t, value, copy, map, depth + 1);
                }
                result = copy;
                return true;
            }
            return allFields;
        }

        private static bool IsSerializableReference(Type type)
        {
            if (type.IsArray) return true;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return type.IsSerializable && !type.IsInterface && !typeof(IDictionary).IsAssignableFrom(type);
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object x, Object y) => ReferenceEquals(x, y);

            public int GetHashCode(Object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
