using System.Collections.Generic;
using System.Runtime.Serialization;

//Everything the game keeps between sessions, written by SaveLoadManager to the file DataToSave
[DataContract]
public class DataToLoadSave
{
    //Skills
    [DataMember] public int[] AbilityActive = { -1, -1, -1, -1, -1, -1 };
    [DataMember] public List<int> UpgradedCountList = new List<int>();
    [DataMember] public bool openedOnce;

    //Audio
    [DataMember] public float MasterVolume;
    [DataMember] public float EffectVolume;
    [DataMember] public float MusicVolume;

    //Bestiary
    [DataMember] public List<bool> EnemiesUnlockedList = new List<bool>();

    //Shortcuts, one per ShortCutItem id
    [DataMember] public Item.Itemtype[] ItemShortCut = new Item.Itemtype[3];

    //Quests
    [DataMember] public int QuestsDone;
    [DataMember] public List<Quest> questList = new List<Quest>();

    //Class change npc
    [DataMember] public bool playerClassChangeIsActive;

    //Reset npc: how often the player reset
    [DataMember] public int Resets;

    //Inventory: the slots (null where empty) and the equipment (head, chest, weapon)
    [DataMember] public List<Item> InventorySlots = new List<Item>();
    [DataMember] public List<Item> Equipment = new List<Item>();

    //Personal chest: its items and the slots added by chest modifications
    [DataMember] public List<Item> PersonalChestItems = new List<Item>();
    [DataMember] public int PersonalChestExtraSlots;

    //Crafting table: repaired by the hammer, the names of the learned recipes
    [DataMember] public bool craftingTableRepaired;
    [DataMember] public List<string> craftingTableRecipes = new List<string>();

    //Player stats (PlayerStats), without what buffs, bonus stats and weapons add
    [DataMember] public int PlayerLvL;
    [DataMember] public int PlayerExp;
    [DataMember] public int PlayerGold;
    [DataMember] public int PlayerAnima;
    [DataMember] public int PlayerSkillPoints;
    [DataMember] public int PlayerDmg;
    [DataMember] public int PlayerAbilityPower;
    [DataMember] public int PlayerMaxHealth;
    [DataMember] public int PlayerDefense;
    [DataMember] public int PlayerLuck;
    [DataMember] public int PlayerPetDamage;
    [DataMember] public int PlayerGoldMod;
    [DataMember] public int PlayerExpMod;
    [DataMember] public int PlayerAnimaMod;
}
