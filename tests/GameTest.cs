using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the host does: a fresh save folder, the scenes registered in build order,
// and the log kept for asserts.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder per test instance, so no test reads another's save; Dispose deletes it.
    /// </summary>
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "wedontos-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> Log = new List<string>();

    // The save's serializer as SaveLoadManager makes it: the items and quests kept as their subclasses.
    static readonly DataContractSerializer SaveSerializer = new DataContractSerializer(typeof(DataToLoadSave),
        typeof(Item).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Item)) || t.IsSubclassOf(typeof(Quest))));

    protected GameTest()
    {
        Directory.CreateDirectory(SaveFolder);
        // Set before Restart and StartGame, so the files SaveFile writes land in the folder the
        // game reads.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
        // Engine is static and tests run one at a time; Dispose unsubscribes so an earlier test's
        // list stops collecting.
        Engine.Log += Log.Add;
        Restart();
    }

    // A new start of the game: nothing loaded, the scenes registered in build order.
    protected void Restart()
    {
        Engine.ClearScenes();
        SceneBuilder.RegisterAll();
        // Cleared after registering, so asserts only see lines from this start on.
        Log.Clear();
    }

    // The Game scene, entered as the start screen does once a name and a class are saved.
    protected void StartGame(string classString = "Rogue")
    {
        // Both files are written before the scene loads, since the Game scene reads them on entry.
        File.WriteAllText(SaveFile(GameManager.saveNameFile), "Hero");
        File.WriteAllText(SaveFile(GameManager.whichClassFile), classString);
        Engine.LoadScene("Game");
        Engine.Step();
    }

    /// <summary>
    /// Several objects can share a name; the active one wins, and a missing name throws instead of
    /// returning null.
    /// </summary>
    protected static GameObject Find(string name) =>
        Engine.Objects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
        ?? throw new ArgumentException("no object named " + name);

    protected static bool Shown(string name) => Engine.Objects().Any(g => g.name == name && g.activeInHierarchy);

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected string SaveFile(string name) => Path.Combine(SaveFolder, name);

    // The save file as SaveLoadManager reads it.
    protected DataToLoadSave ReadSave()
    {
        using var fs = File.OpenRead(SaveFile("DataToSave"));
        return (DataToLoadSave)SaveSerializer.ReadObject(fs);
    }

    // A player's earlier session: the save file as SaveLoadManager writes it.
    protected void WriteSave(DataToLoadSave data)
    {
        using var fs = File.Create(SaveFile("DataToSave"));
        SaveSerializer.WriteObject(fs, data);
    }

    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    // A key tapped, then one frame run.
    protected static void Tap(KeyCode key) { Engine.Tap(key); Engine.Step(); }

    protected static Transform Player => GameManager.instance.Player;

    protected static PlayerStats Stats => GameManager.instance.playerStats;

    protected IEnumerable<string> Problems => Log.Where(l => l.StartsWith("Exception") || l.StartsWith("Error"));

    public virtual void Dispose()
    {
        Engine.Log -= Log.Add;
        Engine.ClearScenes();
        // A folder still held open is left in the temp path rather than failing the test.
        try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
    }
}
