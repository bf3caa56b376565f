/*
 * Builds scene 3 in code: a ClassSelectManager with its click sound, a hidden playstyle panel, a
 * hidden confirm panel with Yes and No buttons, and four character buttons. Character makes each
 * button, gives it its art, wires hover to initInfo and StopInfo, and stores the button on the
 * manager under the button's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static SceneBuilder;

// Scene 3: the four characters (hover shows the playstyle, a click picks one), then the confirm panel.
public static class ChooseAClassScene
{
    public static void Build()
    {
        Camera();
        var canvas = Obj("Canvas").transform;
        var manager = Obj("ClassSelectManager", canvas);
        manager.AddComponent<Animator>();
        var source = manager.AddComponent<AudioSource>();

        var playstyle = Obj("PlaystyleContainer", canvas, false);
        var className = Text("ClassName", playstyle.transform);
        var info = Text("PlaystyleText", playstyle.transform);

        var sure = Obj("SureTransform", canvas, false);
        Text("SureText", sure.transform, "Are you sure?");
        var select = Add<ClassSelectManager>(manager, "aSource", source, "clip", Sound("Click"), "SureTransform", sure.transform,
            "PlaystyleContainer", playstyle.transform, "textForPlaystyle", info, "ClassName", className);
        Text("LockItText", Button("LockIt", sure.transform, select.LockIt).transform, "Yes");
        Text("RegretText", Button("Regret", sure.transform, select.Regret).transform, "No");

        // field, button method, initInfo number (1 Rogue, 2 Tank, 3 Thornos, 4 Paladin)
        Character(canvas, select, "RogueChar", select.firstChar, 1);
        Character(canvas, select, "TankChar", select.secondChar, 2);
        // The info numbers are not in button order here: the third button passes 4 and the fourth
        // passes 3, as the mapping above lists.
        Character(canvas, select, "PaladingChar", select.thirdChar, 4);
        Character(canvas, select, "ThornosChar", select.fourthChar, 3);
    }

    static void Character(Transform canvas, ClassSelectManager select, string name, UnityEngine.Events.UnityAction choose, int info)
    {
        var button = Button(name, canvas, choose);
        button.image.sprite = Art(name);
        // The lambda captures info, so each button reports its own number on hover.
        On(button.gameObject, EventTriggerType.PointerEnter, () => select.initInfo(info));
        On(button.gameObject, EventTriggerType.PointerExit, select.StopInfo);
        // The button's name is also the member name it is stored under, so each name passed to
        // Character must match one on ClassSelectManager.
        Set(select, name, button.transform);
    }
}
