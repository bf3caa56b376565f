// Stand-in of the Unity engine (message sending): Unity's messages (Awake, Update, OnTriggerEnter2D...) found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();

        // The most derived method of that name (any access level) taking no argument, or the message's argument.
        static MethodInfo Find(Type type, string name, Type argType)
        {
            if (s_Cache.TryGetValue((type, name, argType), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType))) { found = m; break; }
                }
            return s_Cache[(type, name, argType)] = found;
        }

        // Calls the message on b if it has it; an exception is logged as Unity does, never thrown.
        internal static void Send(Behaviour b, string name, object arg = null)
        {
            var m = Find(b.GetType(), name, arg?.GetType());
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                if (result is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
