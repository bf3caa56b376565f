using UnityEngine;
using static SceneBuilder;

// Scene 4: the game (town and dungeon).
public static class GameScene
{
    public static void Build()
    {
        Camera();
    }
}
