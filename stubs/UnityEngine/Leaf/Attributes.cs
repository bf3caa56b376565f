// Stand-in of the Unity engine (UnityEngine.SerializeField): the inspector attribute the game's scripts use; Instantiate copies fields marked with it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
