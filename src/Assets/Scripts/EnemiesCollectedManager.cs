/*
 * Builds a bestiary panel with one entry per enemy id from 0 to 13, and reveals entries as enemies
 * are seen or as saved flags load. Awake fills the id list and spawns an EnemyCollected prefab per
 * id, so an entry's list position equals its enemy id. Enemy.enemySeen, LoadData and SaveData all
 * rely on that position. Each entry holds its sprite, tooltip and unlocked flag, and shows a
 * question mark and a placeholder tooltip while locked. Unlock swaps in the real sprite.
 */
using System;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class EnemiesCollectedManager : MonoBehaviour, ILoadSave
{
    [SerializeField] private List<Sprite> allEnemiesList = new List<Sprite>();
    private List<int> enemiesCollected = new List<int>();
    private List<EnemyCollected> EnemyCollecterList = new List<EnemyCollected>();

    [SerializeField] private Transform EnemyHolderPf;
    private void Awake()
    {
        Enemy.enemySeen += CheckUnlocked;
        // These ids drive SetCollectors, and each one also indexes allEnemiesList, so that
        // serialized list needs at least 14 sprites or spawning throws partway.
        enemiesCollected.Add(0);
        enemiesCollected.Add(1);
        enemiesCollected.Add(2);
        enemiesCollected.Add(3);
        enemiesCollected.Add(4);
        enemiesCollected.Add(5);
        enemiesCollected.Add(6);
        enemiesCollected.Add(7);
        enemiesCollected.Add(8);
        enemiesCollected.Add(9);
        enemiesCollected.Add(10);
        enemiesCollected.Add(11);
        enemiesCollected.Add(12);
        enemiesCollected.Add(13);

        // Runs in Awake because CheckUnlocked and LoadData index EnemyCollecterList directly and
        // need all 14 entries to exist.
        SetCollectors();
    }

    private void OnDestroy()
    {
        Enemy.enemySeen -= CheckUnlocked;
    }

    public void CheckUnlocked(int whichEnemy)
    {
        // whichEnemy is used directly as a list index, so an id outside 0 to 13 throws. An entry
        // that is already unlocked is left as it is.
        if (EnemyCollecterList[whichEnemy].getUnlocked()) return;
        EnemyCollecterList[whichEnemy].Unlock();
    }

    private void SetCollectors()
    {
        foreach (int i in enemiesCollected)
        {
            ToolTipInformation tp = null;
            // The tooltip text chosen per id has to line up with the sprite order in
            // allEnemiesList, since both are picked by the same i.
            switch (i)
            {
                case 0:
                    tp = new ToolTipInformation("Skeleton", new List<string> { "good against: Scythe and Pets" }, "one of the most seen entities in the dark side, it is said they once were villagers");
                    break;
                case 1:
                    tp = new ToolTipInformation("Flame Juggler", new List<string> { "good against: Sword, Spear and Whip" }, "The Flame Juggler fuels its power with anima resulting in strong abilities");
                    break;
                case 2:
                    tp = new ToolTipInformation("Syphon", new List<string> { "good against: Hand, Pets and debuffs" }, "Syphons use their modern guns to extract anima out of the mountains");
                    break;
                case 3:
                    tp = new ToolTipInformation("Jumpers", new List<string> { "good against: Hand, Sword and Spear" }, "Jumpers used to be in the overworld, but after some unknown reasons they started attacking the villagers, and we locked them away");
                    break;
                case 4:
                    tp = new ToolTipInformation("Flesh Eye", new List<string> { "good against: Hand and Bow" }, "Nobody knows where they came from, there is a myth about their eyes coming from something way taller...");
                    break;
                case 5:
                    tp = new ToolTipInformation("Vulcanis", new List<string> { "good against: Hand, Staff, Whip, Daggers and Pets" }, "Vulcanis' are very rare occurrences found in the dark side");
                    break;
                case 6:
                    tp = new ToolTipInformation("Spiweb", new List<string> { "good against: Nunchucks and Daggers" }, "Spiwebs are just like normal spiders... in very large and they only eat human flesh");
                    break;
                case 7:
                    tp = new ToolTipInformation("Happy Girl", new List<string> { "good against: Staff, Bow and Pets" }, "Happy Girls are some strange creatures they don't really seem human nor anything else");
                    break;
                case 8:
                    tp = new ToolTipInformation("Red Magnus", new List<string> { "good against: Hand, Staff, Nunchucks and Daggers" }, "Red Magnus' are very Powerful mages with a magical anima source");
                    break;
                case 9:
                    tp = new ToolTipInformation("Necromancer", new List<string> { "good against: Nunchucks, Whip, Scythe and Debuffs" }, "Necromancers were helping the town long times ago as doctors, but anima does a lot of stuff with villagers...");
                    break;
                case 10:
                    tp = new ToolTipInformation("Druide", new List<string> { "good against: Nothing" }, "Druides come from the nature and went to the dark side obtaining abnormal strenght and hatred");
                    break;
                case 11:
                    tp = new ToolTipInformation("Shadow", new List<string> { "good against: Hand, Spear, Whip, Daggers, Scythe and Pets" }, "Shadows lurk down deep in the dark side you never see them coming");
                    break;
                case 12:
                    tp = new ToolTipInformation("Golem", new List<string> { "good against: Staff and Debuffs" }, "Golems are created by Syphons when they extract anima and combine a Vulcanis with a Druide");
                    break;
                case 13:
                    tp = new ToolTipInformation("Blue Magnus", new List<string> { "good against: Staff and Debuffs" }, "Blue Magnus' are the highest rank of Magnus' known to us");
                    break;
            }

            Tuple<Sprite, ToolTipInformation> InfoToGive = new Tuple<Sprite, ToolTipInformation>(allEnemiesList[i], tp);
            // Entries start locked, and because they are appended in id order, the last list
            // element is always the one just spawned.
            EnemyCollecterList.Add(Instantiate(EnemyHolderPf, transform).AddComponent<EnemyCollected>());
            EnemyCollecterList[EnemyCollecterList.Count - 1].SetCollector(InfoToGive, false);
        }
    }

    public void LoadData(DataToLoadSave data)
    {
        int i = 0;
        // Saved flags are matched to entries by position; for example, the third flag unlocks
        // entry 2. A saved list longer than 14 would throw.
        foreach (bool isUnlock in data.EnemiesUnlockedList)
        {
            if (isUnlock)
                EnemyCollecterList[i].Unlock();
            i++;
        }
        // After the flags are applied, the shared list is emptied, so the data object carries no
        // flags until SaveData refills it.
        data.EnemiesUnlockedList.Clear();
    }

    public void SaveData(ref DataToLoadSave data)
    {
        // Clearing first keeps repeated saves from appending a second set of flags, which would
        // shift the positions LoadData reads.
        data.EnemiesUnlockedList.Clear();
        foreach (EnemyCollected item in EnemyCollecterList)
        {
            data.EnemiesUnlockedList.Add(item.getUnlocked());
        }
    }
}

class EnemyCollected : MonoBehaviour
{
    bool isUnlocked;
    Tuple<Sprite, ToolTipInformation> thisInfo;
    Image thisImage;

    Transform toolTip;
    private void Start()
    {
        // Because Unlock also sets isUnlocked, an entry unlocked before Start still ends up with
        // its real sprite here rather than the question mark.
        if (isUnlocked)
        {
            thisImage.sprite = thisInfo.Item1;
        }
        else
        {
            thisImage.sprite = ItemAssets.Instance.QuestionMark;
        }
    }

    public void SetCollector(Tuple<Sprite, ToolTipInformation> info, bool isUnlocked)
    {
        // Caches the Image that Unlock writes to, so Unlock must not be called before
        // SetCollector.
        thisImage = GetComponent<Image>();
        thisInfo = info;
        this.isUnlocked = isUnlocked;
    }

    public bool getUnlocked()
    {
        return isUnlocked;
    }

    public void Unlock()
    {
        thisImage.sprite = thisInfo.Item1;
        isUnlocked = true;
    }

    private void OnMouseEnter()
    {
        ToolTipInformation tp = new ToolTipInformation("Not unlocked yet!", new List<string>(), "Obtain this item to unlock it");
        // Locked entries show a placeholder tooltip instead of the enemy's name and lore.
        if (isUnlocked)
        {
            tp = thisInfo.Item2;
        }
        // The returned tooltip transform is kept so that OnMouseExit closes the same tooltip.
        toolTip = ToolTipManager.Instance.initToolTip(tp);
    }
    private void OnMouseExit()
    {
        // Nothing to close if no tooltip was ever opened.
        if (toolTip == null)
            return;
        ToolTipManager.Instance.stopToolTip(toolTip);
    }
}
