/*
 * Builds scene 1 in code: a camera and a canvas holding the screen object, the two status texts
 * and a Retry button. A CantConnectScreen is wired to them under the given member names.
 */
using UnityEngine;
using static SceneBuilder;

// Scene 1: shown when the update server can't be reached or refuses; retry asks again.
public static class CantConnectScene
{
    public static void Build()
    {
        Camera();
        var canvas = Obj("Canvas");
        var screen = Obj("CantConnectScreen", canvas.transform);
        var retrying = Text("RetryingText", canvas.transform, "Retrying...");
        var cantConnect = Text("CantConnectText", canvas.transform, "Can't connect to the server!");
        var retry = Button("RetryButton", canvas.transform, null);
        Text("RetryButtonText", retry.transform, "Retry");
        var script = Add<CantConnectScreen>(screen, "retryingText", retrying.transform, "CantConnectText", cantConnect.transform,
            "RetryButton", retry.transform);
        // Clicking Retry calls checkIfOnline on the screen component that was just added.
        retry.onClick.AddListener(script.checkIfOnline);
    }
}
