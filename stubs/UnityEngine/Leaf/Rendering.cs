// Stand-in of the Unity engine (UnityEngine.Renderer, SpriteRenderer, Animator, UnityEngine.Rendering.Universal.Light2D): plain state where the real ones draw.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        /// <summary>
        /// Unity's isVisible is true only while some camera sees the renderer; this stub gives true
        /// whenever the renderer is enabled and its object is active in the hierarchy.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        [NonSerialized] readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> m_PendingTriggers = new HashSet<string>();
        [NonSerialized] readonly List<string> m_TriggerLog = new List<string>();

        public float speed { get => m_Speed; set => m_Speed = value; }
        public string currentState { get; private set; }               // host-side: the state last given to Play

        /// <summary>
        /// In Unity a transition consumes a trigger, but here a trigger stays set until
        /// ResetTrigger is called.
        /// </summary>
        public void SetTrigger(string name) { m_PendingTriggers.Add(name); m_TriggerLog.Add(name); }
        public void ResetTrigger(string name) => m_PendingTriggers.Remove(name);
        public void SetBool(string name, bool value) => m_Params[name] = value;
        public bool GetBool(string name) => m_Params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => m_Params[name] = value;
        public float GetFloat(string name) => m_Params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => m_Params[name] = value;
        public int GetInteger(string name) => m_Params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void Play(string stateName) => currentState = stateName;

        // host-side: every trigger set so far, in order, and whether one is still set (not reset).
        public IReadOnlyList<string> triggerLog => m_TriggerLog;
        public bool IsTriggerSet(string name) => m_PendingTriggers.Contains(name);
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Light2D : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float pointLightOuterRadius = 1f;
    }
}
