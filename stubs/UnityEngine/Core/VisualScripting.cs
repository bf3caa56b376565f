// Stand-in of the Unity engine (Unity.VisualScripting.ComponentHolderProtocol): the `transform.AddComponent<T>()` extension the game's scripts use.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        static GameObject Holder(UnityEngine.Object o) => o as GameObject ?? ((Component)o).gameObject;
        public static T AddComponent<T>(this UnityEngine.Object uo) where T : Component => Holder(uo).AddComponent<T>();
        // The loop variable of `foreach (var child in transform)` is an object: src calls GetComponent on it.
        public static T GetComponent<T>(this object o) => o is UnityEngine.Object uo ? Holder(uo).GetComponent<T>() : default;
    }
}
