using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The start of the game: each scene built from the project's own classes, as Unity's scene and prefab files would
// build it (objects, components, serialized fields). Art and sound are blank placeholders with a name.
public static class SceneBuilder
{
    // Build order, as the code loads the scenes by name and by index.
    public static void RegisterAll()
    {
        Engine.RegisterScene("StartAnimation", StartAnimationScene.Build);
        Engine.RegisterScene("CantConnectScreen", CantConnectScene.Build);
        Engine.RegisterScene("StartScreen", StartScreenScene.Build);
        Engine.RegisterScene("ChooseAClass", ChooseAClassScene.Build);
        Engine.RegisterScene("Game", GameScene.Build);
    }

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static GameObject Obj(string name, Vector3 position, Transform parent = null)
    {
        var go = Obj(name, parent);
        go.transform.position = position;
        return go;
    }

    // Adds a component and sets its serialized fields from pairs: "field", value, "field", value...
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        Set(c, fields);
        return c;
    }

    public static void Set(object target, params object[] fields)
    {
        for (int i = 0; i + 1 < fields.Length; i += 2) Engine.SetField(target, (string)fields[i], fields[i + 1]);
    }

    public static Sprite Art(string name) => Sprite.Create(name);
    public static AudioClip Sound(string name) => AudioClip.Create(name);

    public static void Camera()
    {
        var cam = Obj("Main Camera", new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Obj(name, parent, active).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null, bool active = true)
    {
        var img = Obj(name, parent, active).AddComponent<Image>();
        img.sprite = sprite;
        return img;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // An EventTrigger entry, as the scene files wire hover and drop to a method.
    public static void On(GameObject go, EventTriggerType type, Action call)
    {
        var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(_ => call());
        trigger.triggers.Add(entry);
    }
}
