/*
 * Builds the start screen under one canvas: the version text, a shared Transition animator, the
 * name input block and the start button. The same animator goes both to NameInputManager and to
 * StartScreenScript. The script also gets the button, its image, an audio source with a click
 * sound and the NameInputManager. The input field passes its text to NameInputManager.SetName, and
 * a click on the button calls StartGame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static SceneBuilder;

// Scene 2: the start button, the name input and the version text.
public static class StartScreenScene
{
    public static void Build()
    {
        Camera();
        var canvas = Obj("Canvas").transform;
        Add<versionsReader>(Text("VersionText", canvas).gameObject);
        var transition = Obj("Transition", canvas).AddComponent<Animator>();

        var nameInput = Obj("NameInput", canvas);
        Text("NameInputTitle", nameInput.transform, "Choose your name");
        // This object is handed to NameInputManager as its ErrorName field, which shows or hides
        // the message.
        var error = Text("ErrorName", nameInput.transform, "Your name needs 3 to 10 letters and no spaces!");
        var names = Add<NameInputManager>(nameInput, "anim", transition, "ErrorName", error.gameObject);
        var field = Obj("NameField", nameInput.transform).AddComponent<TMPro.TMP_InputField>();
        // onEndEdit fires when editing ends, on submit or when focus is lost, and passes the
        // field's current text to SetName.
        field.onEndEdit.AddListener(names.SetName);

        var start = Obj("StartButton", canvas);
        var img = start.AddComponent<UnityEngine.UI.Image>();
        img.sprite = Art("StartButton");
        var button = start.AddComponent<UnityEngine.UI.Button>();
        Text("StartButtonText", start.transform, "Start");
        var source = start.AddComponent<AudioSource>();
        var script = Add<StartScreenScript>(start, "aSource", source, "clip", Sound("Click"), "but", button, "img", img,
            "NameInputManager", names, "anim", transition);
        // The listener is added here because StartGame only exists once the script has been added
        // on the line above.
        button.onClick.AddListener(script.StartGame);
    }
}
