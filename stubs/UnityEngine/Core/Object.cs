// Stand-in of the Unity engine (UnityEngine.Object): plain behaviour for running the game's scripts under .NET.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => m_Id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, (position, rotation));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, (position, rotation));
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        internal Object CloneBare() { var c = (Object)MemberwiseClone(); c.m_Id = ++s_NextId; return c; }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, Time.time + Math.Max(0f, t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of the target's hierarchy is marked even when the target is a child, so the
            // whole tree is kept. Unity instead keeps only root objects, or components on root
            // objects, and logs a warning for any other.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.m_Components) if (c is T t && !c.m_Destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }
}
