using UnityEngine;
using static SceneBuilder;

// Scene 4: the game. Each part is built in its own file; the coordinates of what a player walks to are written at
// the top of each part:
//   GameScene.Core.cs     managers, asset holders, the player (starts at 0,0) and the UI
//   GameScene.Items.cs    items, inventory, shortcuts, weapons and their abilities, world items and loot
//   GameScene.Skills.cs   skill tree, ability slots and the classes' skill prefabs
//   GameScene.Town.cs     the town around (0,0): tables, NPCs, resources, water, portals, the big-dungeon arena
//   GameScene.Dungeon.cs  the dungeon around (60,0): level manager, doors, enemy spawns and prefabs
public static partial class GameScene
{
    // Shared between the parts (set by the core part, which is built first).
    static GameObject Managers;   // the object holding GameManager and the other managers
    static GameObject Player;     // the player object (tag "Player")
    static Transform Canvas;      // the screen UI
    static Transform WorldCanvas; // world-space texts (feedback numbers, item labels)

    public static void Build()
    {
        Camera();
        BuildCore();
        BuildItems();
        BuildSkills();
        BuildTown();
        BuildDungeon();
    }
}
