// Stand-in of the Unity engine (Object.Instantiate): clones a hierarchy and copies serialized fields, pointing references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? at)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneBare();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.BeginDefer();
            try
            {
                root = CloneTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map);

                var t = root.transform;
                if (at is (Vector3, Quaternion) place)
                {
                    if (parent != null) t.SetParent(parent, false);
                    t.position = place.position;
                    t.rotation = place.rotation;
                }
                else if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldSpace) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
                }
                else { t.localPosition = source.transform.position; t.localRotation = source.transform.rotation; }
            }
            finally { Engine.EndDefer(); }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            var (s, t) = (source.transform, go.transform);
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            foreach (var c in source.m_Components)
                if (!c.m_Destroyed && !(c is Transform)) map[c] = Engine.Attach(go, c.GetType());
            foreach (var child in s.m_Children.ToArray())
                if (!child.m_Destroyed) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // Unity's rules: public or [SerializeField], not static, const, readonly or [NonSerialized], of a type Unity serializes.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            // Delegate fields count as serialized in this stub, and Remap copies them with their
            // targets pointed at the clones. Unity does not serialize plain delegate fields, so in
            // Unity a clone keeps the values its initializers give.
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // This stub copies Dictionary fields and lists of lists. Unity serializes neither, so
            // in Unity such a field on a clone keeps its initializer value.
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                return Array.TrueForAll(t.GetGenericArguments(), Serializable);
            if (t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition) return false;
            return t.Assembly == typeof(Object).Assembly && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case string _: return value;
                case Delegate d: return Remap(d, map);
            }
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal) || (t.IsValueType && t.Assembly == typeof(Object).Assembly)) return value;
            if (!t.IsValueType && map.TryGetValue(value, out var done)) return done;

            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (var item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (value is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (DictionaryEntry e in dict) copy[Copy(e.Key, map)] = Copy(e.Value, map);
                return copy;
            }
            // A [Serializable] plain class or struct: a fresh instance (initializer values) with the serialized fields copied.
            var fresh = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || t.IsValueType
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            // Registering the copy in map means two fields that share one plain [Serializable]
            // object also share its copy. Unity serializes such objects inline, so in Unity each
            // field gets its own copy.
            if (!t.IsValueType) map[value] = fresh;
            CopyFields(value, fresh, map);
            return fresh;
        }

        // Listeners wired to components inside the prefab call the clone's components.
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
                result = Delegate.Combine(result, part.Target is Object o && map.TryGetValue(o, out var target)
                    ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part);
            return result;
        }
    }
}
