// Stand-in of the Unity engine (the player loop, scene loading and the host's calls): plain behaviour for running the game's scripts under .NET.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        static readonly List<(Object obj, float time)> s_Destroy = new List<(Object, float)>();
        static readonly List<KeyCode> s_TapRelease = new List<KeyCode>();
        static int s_Defer, s_PendingLoad = -1;
        internal static int s_Scene = -1;
        static GameObject s_MouseOver, s_MousePressed;
        static bool s_MouseKnown;

        // host-side: raised with every line Debug writes (also written to standard output).
        public static event Action<string> Log;
        // host-side: true once Application.Quit or Engine.Quit ran.
        public static bool HasQuit { get; private set; }

        // host-side: scenes in build order (index = registration order); the build action creates the scene's objects.
        public static void RegisterScene(string name, Action build) => s_Scenes.Add((name, build));

        // host-side (tests): forget registered scenes and every object, time, input and queued work.
        public static void ClearScenes()
        {
            Loop.Run(Loop.Pump); // replies still on their way come back first, so none lands in what comes next
            Loop.Run(() => { foreach (var go in s_Objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go, true); });
            s_Objects.Clear(); s_Behaviours.Clear(); s_Scenes.Clear(); s_Destroy.Clear(); s_TapRelease.Clear();
            Coroutine.Clear(); Physics2D.Clear(); Loop.Clear(); Time.Reset(); Input.Reset();
            s_PendingLoad = -1; s_Scene = -1; s_Defer = 0; s_MouseOver = s_MousePressed = null; s_MouseKnown = false; HasQuit = false;
        }

        // host-side: load a scene now: unload the scene objects, build the new scene, then Awake/OnEnable what it built.
        public static void LoadScene(int index) => Loop.Run(() => LoadNow(index));
        public static void LoadScene(string name) => LoadScene(SceneIndex(name)); // host-side

        // host-side: one frame of dt seconds.
        public static void Step(float dt = 0.02f) => Loop.Run(() => Frame(dt));
        // host-side: frames of dt until that many seconds passed.
        public static void Run(float seconds, float dt = 0.02f) { for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--) Step(dt); }

        // host-side: keys and mouse buttons (KeyCode.Mouse0..2); Tap is down this frame and up the next.
        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key); // host-side
        public static void Tap(KeyCode key) { Input.Press(key); s_TapRelease.Add(key); } // host-side
        // host-side: the mouse at a world position (screen and world are one to one).
        public static void SetMouse(Vector3 world) { Input.mousePosition = world; s_MouseKnown = true; }

        // host-side: set a field (any access, declared in the type or a base type) as Unity's scene loader does.
        public static void SetField(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                          System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, Convert(value, f.FieldType));
                return;
            }
            throw new ArgumentException($"{target.GetType().Name} has no field '{field}'");
        }

        static object Convert(object v, Type to)
        {
            if (v == null || to.IsInstanceOfType(v)) return v;
            if (to.IsArray && v is System.Collections.IEnumerable seq)
            {
                var items = seq.Cast<object>().ToArray();
                var a = Array.CreateInstance(to.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], to.GetElementType()), i);
                return a;
            }
            if (to.IsGenericType && to.GetGenericTypeDefinition() == typeof(List<>) && v is System.Collections.IEnumerable items2)
            {
                var list = (System.Collections.IList)Activator.CreateInstance(to);
                foreach (var x in items2) list.Add(Convert(x, to.GetGenericArguments()[0]));
                return list;
            }
            if (to.IsEnum) return Enum.ToObject(to, v);
            return System.Convert.ChangeType(v, to, System.Globalization.CultureInfo.InvariantCulture);
        }

        // host-side: make go's hierarchy a prefab asset: out of the running scene, no messages; Instantiate clones it.
        public static GameObject MakePrefab(GameObject go)
        {
            if (go.transform.parent != null) go.transform.SetParent(null, false);
            go.m_Asset = true;
            foreach (var b in go.GetComponentsInChildren<Behaviour>(true)) Deactivate(b, true, false);
            return go;
        }

        // host-side: pointer events as the EventSystem sends them to what is under the pointer (bubbling up to a handler).
        public static void PointerEnter(GameObject go) => Loop.Run(() =>
        {
            Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(Pointer(null)));
            SendToObject(go, "OnMouseEnter");
        });
        public static void PointerExit(GameObject go) => Loop.Run(() => // host-side
        {
            Execute<IPointerExitHandler>(go, h => h.OnPointerExit(Pointer(null)));
            SendToObject(go, "OnMouseExit");
        });
        public static void Drop(GameObject from, GameObject to) => Loop.Run(() => // host-side
        {
            var data = Pointer(from);
            // The drag goes out as a single OnBeginDrag and a single OnDrag, with no
            // IInitializePotentialDragHandler call. Unity's EventSystem sends
            // OnInitializePotentialDrag on press and OnDrag on every frame the pointer moves.
            Execute<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            Execute<IDragHandler>(from, h => h.OnDrag(data));
            Execute<IDropHandler>(to, h => h.OnDrop(data));
            Execute<IEndDragHandler>(from, h => h.OnEndDrag(data));
        });
        // host-side: a click on go (Button.onClick and other IPointerClickHandler); false when nothing took it.
        public static bool Click(GameObject go)
        {
            bool taken = false;
            Loop.Run(() => taken = Execute<IPointerClickHandler>(go, h => h.OnPointerClick(Pointer(null))));
            return taken;
        }
        // host-side: type text into the input field on go and press Enter.
        public static void Type(GameObject go, string text) => Loop.Run(() => Guard(() => go.GetComponent<TMPro.TMP_InputField>()?.Submit(text)));

        static PointerEventData Pointer(GameObject drag) =>
            new PointerEventData(EventSystem.current) { pointerDrag = drag, position = Input.mousePosition };

        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (Object.IsNull(go) || IsAsset(go)) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => h is Behaviour b ? b.isActiveAndEnabled : ((Component)(object)h).gameObject.activeInHierarchy).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers) Guard(() => call(h));
                return true;
            }
            return false;
        }

        // host-side: OnApplicationQuit to every behaviour, as when the player quits.
        public static void Quit() => Loop.Run(() =>
        {
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Awoken && !b.m_Destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnApplicationQuit");
            HasQuit = true;
        });

        // host-side: every live GameObject of the running scenes (active or not; prefabs excluded).
        public static IReadOnlyList<GameObject> Objects() => SceneObjects().ToArray();

        internal static IEnumerable<GameObject> SceneObjects() => s_Objects.Where(g => !g.m_Destroyed && !IsAsset(g));
        internal static IEnumerable<T> Live<T>() where T : Component =>
            s_Objects.Where(g => !g.m_Destroyed && g.activeInHierarchy && !IsAsset(g)).SelectMany(g => g.m_Components.OfType<T>()).Where(c => !c.m_Destroyed);
        internal static bool IsAsset(GameObject go) => go.transform.root.gameObject.m_Asset;
        internal static void RaiseLog(string line) => Log?.Invoke(line);
        internal static void RequestLoad(int index) => s_PendingLoad = index;
        internal static int SceneIndex(string name) => s_Scenes.FindIndex(s => s.name == name);
        internal static int SceneCount => s_Scenes.Count;
        internal static string SceneName(int index) => index >= 0 && index < s_Scenes.Count ? s_Scenes[index].name : "";

        // ---- objects, components and their messages

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static Component Attach(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException($"{type} is not a component type");
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is Behaviour b) s_Behaviours.Add(b);
            return c;
        }

        static bool Messaging(GameObject go) => s_Defer == 0 && !go.m_Destroyed && !IsAsset(go);

        internal static void AwakeAdded(Component c)
        {
            if (c is Behaviour b && Messaging(c.gameObject) && c.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; Messages.Send(b, "Awake"); }
            if (b.enabled && !b.m_Live && !b.m_Destroyed && b.gameObject.activeInHierarchy) { b.m_Live = true; Messages.Send(b, "OnEnable"); }
        }

        static void Deactivate(Behaviour b, bool objectInactive, bool send = true)
        {
            if (b.m_Live) { b.m_Live = false; if (send) Messages.Send(b, "OnDisable"); }
            if (objectInactive && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // After an activation or parent change: messages for go and its children as they became active or inactive.
        internal static void Refresh(GameObject go)
        {
            if (!Messaging(go)) return;
            bool active = go.activeInHierarchy;
            foreach (var b in go.m_Components.OfType<Behaviour>().ToArray()) { if (active) Activate(b); else Deactivate(b, true); }
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.gameObject == null || !Messaging(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b, false);
        }

        internal static void BeginDefer() => s_Defer++;
        internal static void EndDefer() => s_Defer--;

        internal static void SendToObject(GameObject go, string message, object arg = null)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy) return;
            foreach (var b in go.m_Components.OfType<Behaviour>().ToArray()) if (b.m_Awoken && !b.m_Destroyed) Messages.Send(b, message, arg);
        }

        static void SendAll(string message)
        {
            foreach (var b in s_Behaviours.ToArray()) if (b.m_Live && b.m_Started) Messages.Send(b, message);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 8; round++)
            {
                var pending = s_Behaviours.Where(b => b.m_Live && !b.m_Started).ToArray();
                if (pending.Length == 0) return;
                foreach (var b in pending) if (b.m_Live && !b.m_Started) { b.m_Started = true; Messages.Send(b, "Start"); }
            }
        }

        // ---- destruction

        internal static void QueueDestroy(Object obj, float time) => s_Destroy.Add((obj, time));

        internal static void DestroyNow(Object obj, bool unloading = false)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (IsAsset(go) && !unloading) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                var behaviours = all.SelectMany(g => g.m_Components.OfType<Behaviour>()).ToArray();
                foreach (var b in behaviours) Deactivate(b, true);
                foreach (var b in behaviours) if (b.m_Awoken) Messages.Send(b, "OnDestroy");
                foreach (var g in all) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
                go.transform.parent?.m_Children.Remove(go.transform);
                s_Objects.RemoveAll(g => g.m_Destroyed);
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Deactivate(b, true);
                    if (b.m_Awoken) Messages.Send(b, "OnDestroy");
                    s_Behaviours.Remove(b);
                }
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 8; round++)
            {
                bool Due((Object obj, float time) d) => d.time <= Time.time + 1e-5f;
                var due = s_Destroy.Where(Due).ToArray();
                if (due.Length == 0) return;
                s_Destroy.RemoveAll(Due);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        // ---- frames and scenes

        static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            // While async operations are outstanding, Pump blocks for up to 10 seconds of real
            // time so their replies run in this frame. Unity's player loop never waits for them
            // and runs continuations in whatever frame they arrive.
            Loop.Pump();
            RunStarts();
            MouseEvents();
            // FixedUpdate, the physics step and fixed-phase coroutines run exactly once per frame
            // with the frame's deltaTime. Unity runs them zero or more times per frame, each with
            // the fixed timestep.
            SendAll("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            Coroutine.Resume(Coroutine.Phase.Fixed);
            RunStarts();
            SendAll("Update");
            AI.NavMeshAgent.MoveAll(Time.deltaTime);
            Coroutine.Resume(Coroutine.Phase.Update);
            SendAll("LateUpdate");
            Coroutine.Resume(Coroutine.Phase.EndOfFrame);
            RunDestroys();
            foreach (var k in s_TapRelease) Input.Release(k);
            s_TapRelease.Clear();
            if (s_PendingLoad >= 0) LoadNow(s_PendingLoad);
        }

        // Unity's OnMouseEnter/Exit/Down/Drag/Up for the collider under the mouse (once the host placed the mouse).
        static void MouseEvents()
        {
            if (!s_MouseKnown) return;
            // Only 2D colliders overlapping the mouse point are checked, and the last one returned
            // is taken. Unity casts a ray from the camera against 3D and 2D colliders and takes
            // the nearest hit.
            var over = Physics2D.OverlapPointAll(Input.mousePosition).LastOrDefault()?.gameObject;
            if (over != s_MouseOver)
            {
                if (s_MouseOver != null) SendToObject(s_MouseOver, "OnMouseExit");
                s_MouseOver = over;
                if (over != null) SendToObject(over, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0) && over != null) { s_MousePressed = over; SendToObject(over, "OnMouseDown"); }
            if (s_MousePressed == null) return;
            if (Input.GetMouseButton(0)) SendToObject(s_MousePressed, "OnMouseDrag");
            else { SendToObject(s_MousePressed, "OnMouseUp"); s_MousePressed = null; }
        }

        static void LoadNow(int index)
        {
            s_PendingLoad = -1;
            if (index < 0 || index >= s_Scenes.Count) { Debug.LogError($"Scene with build index {index} couldn't be loaded: it is not registered"); return; }
            foreach (var go in s_Objects.Where(g => g.transform.parent == null && !g.m_DontDestroy).ToArray()) DestroyNow(go, true);
            s_Scene = index;
            s_Defer++;
            try { s_Scenes[index].build(); }
            finally { s_Defer--; }
            foreach (var go in s_Objects.ToArray())
                if (Messaging(go) && go.activeInHierarchy)
                    foreach (var b in go.m_Components.OfType<Behaviour>().ToArray()) Activate(b);
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
