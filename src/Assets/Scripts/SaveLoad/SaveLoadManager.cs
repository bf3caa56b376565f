using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

// On the save manager object in the Game scene, made before the other objects: its Start loads the save before theirs run.
public class SaveLoadManager : MonoBehaviour
{
    public static SaveLoadManager Instance { get; private set; }

    private const string dataFileName = "DataToSave";
    private string filePath;
    private DataContractSerializer serializer;

    private void Awake()
    {
        Instance = this;
        filePath = Path.Combine(Application.persistentDataPath, dataFileName);
        // The items and quests are kept as their subclasses (Weapon, Head, Recipe, StartQuest, MiningQuest...)
        IEnumerable<Type> knownTypes = typeof(Item).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(Item)) || t.IsSubclassOf(typeof(Quest)));
        serializer = new DataContractSerializer(typeof(DataToLoadSave), knownTypes);
    }

    private void Start()
    {
        LoadGame();
    }

    private void LoadGame()
    {
        if (!File.Exists(filePath)) return;

        DataToLoadSave data;
        using (FileStream fs = new FileStream(filePath, FileMode.Open))
        {
            data = (DataToLoadSave)serializer.ReadObject(fs);
        }
        foreach (ILoadSave loadSave in FindLoadSaves())
        {
            loadSave.LoadData(data);
        }
    }

    // Buffs and bonus stats step out of the player's stats while they are saved
    public void SaveGame()
    {
        PlayerStats.RaiseOnSave(true);

        DataToLoadSave data = new DataToLoadSave();
        foreach (ILoadSave loadSave in FindLoadSaves())
        {
            loadSave.SaveData(ref data);
        }
        using (FileStream fs = new FileStream(filePath, FileMode.Create))
        {
            serializer.WriteObject(fs, data);
        }

        PlayerStats.RaiseOnSaveFinished(true);
    }

    private List<ILoadSave> FindLoadSaves()
    {
        return FindObjectsOfType<MonoBehaviour>().OfType<ILoadSave>().ToList();
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }
}
