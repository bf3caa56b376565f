using UnityEngine;
using static SceneBuilder;

// Scene 0: the splash screen; BeforeGameStart asks the update server and moves on.
public static class StartAnimationScene
{
    public static void Build()
    {
        Camera();
        var boot = Obj("StartAnimation");
        boot.AddComponent<AudioSource>();
        Add<BeforeGameStart>(boot, "Wed", Sound("Wed"));
        Add<SpriteRenderer>(boot).sprite = Art("WedontosLogo");
    }
}
