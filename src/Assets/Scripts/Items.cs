/*
 * Builds and uses the game's items. ItemExtraStat rolls at most one random bonus stat from a
 * rarity and a level. Weapon and Recipe are serializable Item subclasses: weapons carry damage and
 * an equipment code in Availability, and recipes hold ingredient lists. ItemsScript is the single
 * entry point for using an item: it either equips it or applies its effect, then removes it from
 * the inventory or chest it came from. ShortCutItem binds a hotkey to an inventory item and
 * re-resolves it whenever the inventory UI refreshes. Tool and Resource work as a pair: a tool
 * swing damages a matching resource node until the node drops its item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Holds the random bonus an item was rolled with. At most one Bonus field is non-zero, and
/// BonusStatsString records that stat as text for tooltips.
/// </summary>
[DataContract]
public class ItemExtraStat
{
    [DataMember] public int BonusAp;
    [DataMember] public int BonusDmg;
    [DataMember] public int BonusHp;
    [DataMember] public int BonusAttackSpeed;
    [DataMember] public int BonusLuck;
    [DataMember] public int BonusDoubleShot;
    [DataMember] public int BonusCrit;
    [DataMember] public int BonusDefense;
    [DataMember] public int BonusThornmail;
    [DataMember] public int BonusLifesteal;
    /// <summary>
    /// Index 0 to 9 of the rolled stat, in the order the constructor's inner switches use. It is
    /// left at 0 when the roll is skipped by an early return.
    /// </summary>
    [DataMember] private int whichStat;

    [DataMember] private string BonusStatsString = "Extra Stats:" + "\n";

    /// <summary>
    /// One generator shared by every instance, so each new item draws the next values from the same
    /// sequence.
    /// </summary>
    private static System.Random rnd = new System.Random();

    /// <summary>
    /// Rarity 0 to 4 gives a stat with chance 5, 10, 17, 48 or 67 out of 101, since hasStat runs
    /// from 0 to 100. Rarity -1, or a failed chance roll, returns before anything is set, leaving
    /// every bonus at zero.
    /// </summary>
    public ItemExtraStat(int Rarity, int LvL)
    {
        int hasStat = rnd.Next(0, 101);
        // Picks which of the ten stats is raised, 0 through 9, with equal odds.
        int whicStat = rnd.Next(0, 10);
        int HpApDmgMax = 1;
        switch (Rarity)
        {
            case -1:
                //null Item
                return;
            case 0:
                if (hasStat > 4) return;
                // AP, damage, health and defense scale with level, and Next's upper bound is
                // exclusive. For example, LvL 20 gives a max of 4, so the bonus is 1 to 3. Any
                // level below 10 clamps the max to 1, and Next(1, 1) returns 1.
                HpApDmgMax = LvL / 5;
                if (HpApDmgMax <= 1) HpApDmgMax = 1;
                switch (whicStat)
                {
                    case 0:
                        BonusAp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusAp.ToString() + " AbilityPower";
                        break;
                    case 1:
                        BonusDmg = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDmg.ToString() + " Dmg";
                        break;
                    case 2:
                        BonusHp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusHp.ToString() + " Health";
                        break;
                    case 3:
                        // The other stats use fixed ranges that widen with rarity. Here Next(1, 3)
                        // yields 1 or 2.
                        BonusAttackSpeed = rnd.Next(1, 3);
                        BonusStatsString += BonusAttackSpeed.ToString() + " AttackSpeed";
                        break;
                    case 4:
                        BonusLuck = rnd.Next(1, 3);
                        BonusStatsString += BonusLuck.ToString() + " Luck";
                        break;
                    case 5:
                        BonusDoubleShot = rnd.Next(1, 3);
                        BonusStatsString += BonusDoubleShot.ToString() + " DoubleShot";
                        break;
                    case 6:
                        BonusCrit = rnd.Next(1, 3);
                        BonusStatsString += BonusCrit.ToString() + " Crit";
                        break;
                    case 7:
                        BonusDefense = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDefense.ToString() + " Defense";
                        break;
                    case 8:
                        BonusLifesteal = rnd.Next(1, 10);
                        BonusStatsString += BonusLifesteal.ToString() + " LifeSteal";
                        break;
                    case 9:
                        BonusThornmail = rnd.Next(1, 10);
                        BonusStatsString += BonusThornmail.ToString() + " ThornStat";
                        break;
                }
                break;
            case 1:
                if (hasStat > 9) return;
                // Same layout as rarity 0, but the level divisor shrinks and the fixed ranges
                // grow. Rarity 1 divides the level by 4 and caps the speed-type stats at 5.
                HpApDmgMax = LvL / 4;
                if (HpApDmgMax <= 1) HpApDmgMax = 1;
                switch (whicStat)
                {
                    case 0:
                        BonusAp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusAp.ToString() + " AbilityPower";
                        break;
                    case 1:
                        BonusDmg = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDmg.ToString() + " Dmg";
                        break;
                    case 2:
                        BonusHp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusHp.ToString() + " Health";
                        break;
                    case 3:
                        BonusAttackSpeed = rnd.Next(1, 6);
                        BonusStatsString += BonusAttackSpeed.ToString() + " AttackSpeed";
                        break;
                    case 4:
                        BonusLuck = rnd.Next(1, 6);
                        BonusStatsString += BonusLuck.ToString() + " Luck";
                        break;
                    case 5:
                        BonusDoubleShot = rnd.Next(1, 6);
                        BonusStatsString += BonusDoubleShot.ToString() + " DoubleShot";
                        break;
                    case 6:
                        BonusCrit = rnd.Next(1, 6);
                        BonusStatsString += BonusCrit.ToString() + " Crit";
                        break;
                    case 7:
                        BonusDefense = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDefense.ToString() + " Defense";
                        break;
                    case 8:
                        BonusLifesteal = rnd.Next(1, 20);
                        BonusStatsString += BonusLifesteal.ToString() + " LifeSteal";
                        break;
                    case 9:
                        BonusThornmail = rnd.Next(1, 20);
                        BonusStatsString += BonusThornmail.ToString() + " ThornStat";
                        break;
                }
                break;
            case 2:
                if (hasStat > 16) return;
                // Rarity 2: the level divided by 3 bounds the scaling stats, for example LvL 30
                // gives 1 to 9.
                HpApDmgMax = LvL / 3;
                if (HpApDmgMax <= 1) HpApDmgMax = 1;
                switch (whicStat)
                {
                    case 0:
                        BonusAp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusAp.ToString() + " AbilityPower";
                        break;
                    case 1:
                        BonusDmg = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDmg.ToString() + " Dmg";
                        break;
                    case 2:
                        BonusHp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusHp.ToString() + " Health";
                        break;
                    case 3:
                        BonusAttackSpeed = rnd.Next(1, 12);
                        BonusStatsString += BonusAttackSpeed.ToString() + " AttackSpeed";
                        break;
                    case 4:
                        BonusLuck = rnd.Next(1, 12);
                        BonusStatsString += BonusLuck.ToString() + " Luck";
                        break;
                    case 5:
                        BonusDoubleShot = rnd.Next(1, 12);
                        BonusStatsString += BonusDoubleShot.ToString() + " DoubleShot";
                        break;
                    case 6:
                        BonusCrit = rnd.Next(1, 12);
                        BonusStatsString += BonusCrit.ToString() + " Crit";
                        break;
                    case 7:
                        BonusDefense = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDefense.ToString() + " Defense";
                        break;
                    case 8:
                        BonusLifesteal = rnd.Next(1, 30);
                        BonusStatsString += BonusLifesteal.ToString() + " LifeSteal";
                        break;
                    case 9:
                        BonusThornmail = rnd.Next(1, 30);
                        BonusStatsString += BonusThornmail.ToString() + " ThornStat";
                        break;
                }
                break;
            case 3:
                if (hasStat > 47) return;
                // Rarity 3: half the level bounds the scaling stats.
                HpApDmgMax = LvL / 2;
                if (HpApDmgMax <= 1) HpApDmgMax = 1;
                switch (whicStat)
                {
                    case 0:
                        BonusAp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusAp.ToString() + " AbilityPower";
                        break;
                    case 1:
                        BonusDmg = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDmg.ToString() + " Dmg";
                        break;
                    case 2:
                        BonusHp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusHp.ToString() + " Health";
                        break;
                    case 3:
                        BonusAttackSpeed = rnd.Next(1, 15);
                        BonusStatsString += BonusAttackSpeed.ToString() + " AttackSpeed";
                        break;
                    case 4:
                        BonusLuck = rnd.Next(1, 15);
                        BonusStatsString += BonusLuck.ToString() + " Luck";
                        break;
                    case 5:
                        BonusDoubleShot = rnd.Next(1, 15);
                        BonusStatsString += BonusDoubleShot.ToString() + " DoubleShot";
                        break;
                    case 6:
                        BonusCrit = rnd.Next(1, 15);
                        BonusStatsString += BonusCrit.ToString() + " Crit";
                        break;
                    case 7:
                        BonusDefense = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDefense.ToString() + " Defense";
                        break;
                    case 8:
                        BonusLifesteal = rnd.Next(1, 40);
                        BonusStatsString += BonusLifesteal.ToString() + " LifeSteal";
                        break;
                    case 9:
                        BonusThornmail = rnd.Next(1, 40);
                        BonusStatsString += BonusThornmail.ToString() + " ThornStat";
                        break;
                }
                break;
            case 4:
                if (hasStat > 66) return;
                // Rarity 4: the full level is the exclusive upper bound, so LvL 50 gives 1 to 49.
                HpApDmgMax = LvL;
                if (HpApDmgMax <= 1) HpApDmgMax = 1;
                switch (whicStat)
                {
                    case 0:
                        BonusAp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusAp.ToString() + " AbilityPower";
                        break;
                    case 1:
                        BonusDmg = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDmg.ToString() + " Dmg";
                        break;
                    case 2:
                        BonusHp = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusHp.ToString() + " Health";
                        break;
                    case 3:
                        BonusAttackSpeed = rnd.Next(1, 20);
                        BonusStatsString += BonusAttackSpeed.ToString() + " AttackSpeed";
                        break;
                    case 4:
                        BonusLuck = rnd.Next(1, 20);
                        BonusStatsString += BonusLuck.ToString() + " Luck";
                        break;
                    case 5:
                        BonusDoubleShot = rnd.Next(1, 20);
                        BonusStatsString += BonusDoubleShot.ToString() + " DoubleShot";
                        break;
                    case 6:
                        BonusCrit = rnd.Next(1, 20);
                        BonusStatsString += BonusCrit.ToString() + " Crit";
                        break;
                    case 7:
                        BonusDefense = rnd.Next(1, HpApDmgMax);
                        BonusStatsString += BonusDefense.ToString() + " Defense";
                        break;
                    case 8:
                        BonusLifesteal = rnd.Next(1, 50);
                        BonusStatsString += BonusLifesteal.ToString() + " LifeSteal";
                        break;
                    case 9:
                        BonusThornmail = rnd.Next(1, 50);
                        BonusStatsString += BonusThornmail.ToString() + " ThornStat";
                        break;
                }
                break;
        }

        // Reached only when the roll was not cut short. A Rarity outside -1 to 4 also lands here,
        // with no stat set.
        whichStat = whicStat;
    }

    /// <summary>
    /// Returns an empty string when nothing was appended to the header, so tooltips can add this
    /// line without showing an empty "Extra Stats:" label.
    /// </summary>
    public string getStatsString()
    {
        if (BonusStatsString == "Extra Stats:" + "\n") return "";
        return BonusStatsString;
    }

    /// <summary>
    /// Returns exactly ten values in a fixed order. Note that Thornmail comes before Lifesteal
    /// here, the reverse of the constructor's stat indices 8 and 9. Callers that read the list by
    /// position depend on this order.
    /// </summary>
    public List<int> GetStats()
    {
        List<int> statsList = new List<int>();

        statsList.Add(BonusAp);
        statsList.Add(BonusDmg);
        statsList.Add(BonusHp);
        statsList.Add(BonusAttackSpeed);
        statsList.Add(BonusLuck);
        statsList.Add(BonusDoubleShot);
        statsList.Add(BonusCrit);
        statsList.Add(BonusDefense);
        statsList.Add(BonusThornmail);
        statsList.Add(BonusLifesteal);
        return statsList;
    }
}

/// <summary>
/// Scene-wide handler for item use, exposed through Instance. It raises static events for
/// crafting-related items instead of calling crafting code directly.
/// </summary>
public class ItemsScript : MonoBehaviour
{
    private PlayerInventory _inventory;
    private Transform _player;
    private PlayerStats _stats;
    private PersonalPlayerChest _personalPlayerChest;

    [SerializeField] private BuffsManager _buffsManager;

    [SerializeField] private ChangeDungeonLvlManager _changeDungeonLvlManager;

    /// <summary>
    /// Raised when a repair hammer is used. An item with no subscribers is still used up.
    /// </summary>
    public delegate void OnRepairCraftingTable();

    public static event OnRepairCraftingTable repairCraftingTable;
    /// <summary>
    /// Carries a recipe's item list, with the result last, to whoever listens when a recipe item is
    /// used.
    /// </summary>
    public delegate void OnSendRecipe(List<Item> recipe);

    public static event OnSendRecipe recipedAdd;
    
    /// <summary>
    /// Set in Awake to the most recently woken instance. Callers such as ShortCutItem reach item
    /// use through it.
    /// </summary>
    public static ItemsScript Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Caches the player components, so UseItem works only after Start has run and
    /// GameManager.instance has a Player.
    /// </summary>
    private void Start()
    {
        _player = GameManager.instance.Player;
        _stats = _player.GetComponent<PlayerStats>();
        _inventory = _player.GetComponent<PlayerInventory>();
        _personalPlayerChest = GameManager.instance.personalPlayerChest;
    }

    /// <summary>
    /// Equippable items, those with Availability above 0, are only equipped when they come from the
    /// inventory. Everything else goes through the switch. Cases that break apply their effect and
    /// then consume the item. Cases that return, such as materials and unknown types, leave the
    /// item where it is.
    /// </summary>
    public void UseItem(Item item, bool FromInventory, int ComingFromSlot, DragDrop dragDrop)
    {
        int PositionInEquipment;
        if (item.Availability > 0 & FromInventory)
        {
            // Availability 1 maps to equipment slot 0 and 2 maps to slot 1. Every higher code,
            // including weapons (3 to 11) and tools (12 to 14), shares slot 2.
            PositionInEquipment = item.Availability - 1;
            if (PositionInEquipment > 2) PositionInEquipment = 2;
            _inventory.ChangeAtEquipmentSlot(item, PositionInEquipment, ComingFromSlot, false, FromInventory,
                dragDrop);
            // The equipment call handles moving the item, so the removal at the end of the method
            // must not run as well.
            return;
        }

        switch (item.itemType)
        {
            case Item.Itemtype.PotionStash:
                // A stash's level is how many random potions it spawns.
                OpenStash(item.LvL);
                break;
            case Item.Itemtype.PotionOfChanging:
                _changeDungeonLvlManager.ChangePortals();
                break;
            case Item.Itemtype.ThornPotion:
                _buffsManager.InitBuff(BuffType.Thorn, 30);
                break;
            case Item.Itemtype.LifeStealPotion:
                _buffsManager.InitBuff(BuffType.Lifesteal, 30);
                break;
            case Item.Itemtype.MovementPotion:
                _buffsManager.InitBuff(BuffType.Movementspeed, 30);
                break;
            case Item.Itemtype.Stone:
                return;
            case Item.Itemtype.Iron:
                return;
            case Item.Itemtype.Purpur:
                return;
            case Item.Itemtype.GoldOre:
                return;
            case Item.Itemtype.Emerald:
                return;
            case Item.Itemtype.Rawmeat:
                return;
            case Item.Itemtype.Emptybottle:
                return;
            case Item.Itemtype.Mirror:
                _stats.CleanseStun();
                break;
            case Item.Itemtype.Healthpot:
                // Integer division: a max health of 25 heals 12. Cooked meat below heals a
                // quarter.
                _stats.playerHealthBar.Heal(_stats.getMaxHealth() / 2);
                break;
            case Item.Itemtype.CraftingTableRepairHammer:
                repairCraftingTable?.Invoke();
                break;
            case Item.Itemtype.Wood:
                return;
            case Item.Itemtype.Recipe:
                // Only Recipe instances carry the Recipe type, because its constructor sets it, so
                // this cast relies on that pairing.
                Recipe recipe = (Recipe)item;
                recipedAdd?.Invoke(recipe.GetRecipe());
                break;
            case Item.Itemtype.Cookedmeat:
                _stats.playerHealthBar.Heal(_stats.getMaxHealth() / 4);
                break; 
            case Item.Itemtype.Lootbag:
                _inventory.DropLootForLootBag(item.LootBagLvl);
                break;
            case Item.Itemtype.DamagePotion:
                _buffsManager.InitBuff(BuffType.Damage, 30);
                break;
            case Item.Itemtype.ChestMod:
                return;
            case Item.Itemtype.ShieldPotion:
                _stats.ChangeShield(3, _stats.getMaxHealth() / 2);
                break;
            case Item.Itemtype.AnimaCrystal:
                _stats.ChangeAnima(10, true);
                break;
            case Item.Itemtype.AnimaPile:
                _stats.ChangeAnima(100, true);
                break;
            case Item.Itemtype.SkullKey:
                return;
            default:
                return;
        }

        // Reached only by the consuming cases. ComingFromSlot indexes whichever container the item
        // came from.
        if (FromInventory)
            _inventory.RemoveItemAtSlot(ComingFromSlot, true);
        else
            _personalPlayerChest.RemoveItemAtSlot(ComingFromSlot);
    }

    /// <summary>
    /// Spawns howMuch items at the player's position, each picked uniformly from eight potion-type
    /// entries. Zero or a negative count spawns nothing. Range's int overload excludes its upper
    /// bound, so the index stays inside the list.
    /// </summary>
    private void OpenStash(int howMuch)
    {
        List<Item> availableLootForStash = new List<Item>();
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.DamagePotion });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.Healthpot });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.PotionOfChanging });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.ThornPotion });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.LifeStealPotion });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.MovementPotion });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.Emptybottle });
        availableLootForStash.Add(new Item { itemType = Item.Itemtype.ShieldPotion });

        for (int i = 0; i < howMuch; i++)
            ItemWorldManager.Instance.SpawnItemWorld(availableLootForStash[UnityEngine.Random.Range(0, availableLootForStash.Count)],GameManager.instance.Player.position);
    }
}

/// <summary>
/// A serializable item whose list holds ingredients followed by the crafted result as the last
/// element.
/// </summary>
[DataContract]
public class Recipe : Item
{
    [DataMember] private string RecipeName;
    [DataMember]
    private List<Item> thisRecipe = new List<Item>();

    /// <summary>
    /// A null list leaves the recipe empty and skips the Availability assignment, which showToolTip
    /// then rejects by throwing. A list with one item or none throws immediately.
    /// </summary>
    public Recipe(string RecipeName, List<Item> Recipe)
    {
        this.RecipeName = RecipeName;
        this.itemType = Itemtype.Recipe;
        if (Recipe == null) return;

        if (Recipe.Count <= 1) throw new Exception("The Recipe HAS to contain at least 2 Items!");

        // Stores the caller's list itself, so later changes to that list show up in the recipe.
        thisRecipe = Recipe;

        this.Availability = 0;
    }

    /// <summary>
    /// For [A, B, C] this builds "Name\nA + B = C". Every element except the last is joined with "
    /// + ", and the last follows " = ".
    /// </summary>
    private string showToolTip()
    {
        string description = RecipeName + "\n";

        for (int i = 0; i < thisRecipe.Count - 1; i++)
        {
            if (i == thisRecipe.Count - 2)
                description += thisRecipe[i].GetName();
            else
                description += thisRecipe[i].GetName() + " + ";
        }

        if (thisRecipe.Count > 0)
            description += " = " + thisRecipe[thisRecipe.Count - 1].GetName();

        // An empty recipe adds nothing after the name, so building a tooltip for it throws.
        if (description == RecipeName + "\n") throw new Exception("Something went wrong here!");

        return description;
    }

    public override ToolTipInformation getToolTipInformation()
    {
        // Passes -1 where weapons pass their rarity.
        return new ToolTipInformation(RecipeName, new List<string>(), showToolTip(), -1);
    }
    
    /// <summary>
    /// Logs each item's name and returns the internal list, not a copy.
    /// </summary>
    public List<Item> GetRecipe()
    {
        foreach (var item in thisRecipe)
        {
            Debug.Log(item.GetName());
        }
        return thisRecipe;
    }
}

/// <summary>
/// One hotkey slot. It stores an item, shows its sprite in two images, and uses the item on key
/// press. The slot is saved and loaded by item type only and is re-bound to a real item through
/// CheckIfInInventory.
/// </summary>
public class ShortCutItem : MonoBehaviour, IResetable, ILoadSave
{
    Item itemInShortCut;
    Item lastItemInShortCut;
    [SerializeField] KeyCode keyToPressForShortCut;
    /// <summary>
    /// 1-based position of this shortcut in the saved ItemShortCut array.
    /// </summary>
    [SerializeField] int id;

    Image _Image;
    [SerializeField] Image _UiImage;

    [SerializeField] PlayerInventory _inventory;
    /// <summary>
    /// Inventory slot the item was last found in, or -1. Update passes it to UseItem as the slot
    /// the item came from.
    /// </summary>
    int LastSlot;

    [SerializeField] ShortCutSlot _slot;

    private void Awake()
    {
        // Re-checks on every inventory refresh, so the shortcut follows the item when it moves or
        // disappears. OnDestroy removes this subscription.
        UIPlayerInventory.onRefresh += CheckIfInInventory;
        _Image = _slot.transform.GetChild(0).GetComponent<Image>();
    }

    /// <summary>
    /// Looks in the inventory slots first, then in equipment, and clears the shortcut if the item
    /// is in neither. When the item is found only in equipment, LastSlot stays at -1.
    /// </summary>
    void CheckIfInInventory(bool onLoad)
    {
        if (itemInShortCut == null)
        {
            SetImage(false);
            return;
        }

        int TempSlot = _inventory.containsItem(itemInShortCut, new List<int>());
        LastSlot = TempSlot;
        if (TempSlot != -1)
        {
            itemInShortCut = _inventory.slots[TempSlot]; // the item found (a loaded shortcut has only the type; a weapon's sprite needs more)
            SetImage(true);
            return;
        }

        TempSlot = _inventory.containsItemEquip(itemInShortCut);
        if (TempSlot != -1)
        {
            itemInShortCut = _inventory.ListOfEquipment[TempSlot];
            SetImage(true);
            return;
        }

        itemInShortCut = null;
        SetImage(false);
    }

    /// <summary>
    /// Showing needs a non-null itemInShortCut for its sprite. Hiding fetches the slot's child
    /// image again before clearing both sprites.
    /// </summary>
    void SetImage(bool active)
    {
        if (active)
        {
            _Image.sprite = itemInShortCut.GetSprite();
            _UiImage.sprite = itemInShortCut.GetSprite();

            _Image.enabled = active;
            _UiImage.enabled = active;
            return;
        }

        _Image = _slot.transform.GetChild(0).GetComponent<Image>();
        _Image.enabled = active;
        _UiImage.enabled = active;
        _Image.sprite = null;
        _UiImage.sprite = null;
    }

    /// <summary>
    /// After use, the item may be gone or its stack changed, so the re-check runs at once to move
    /// or clear the shortcut.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(keyToPressForShortCut))
        {
            if (itemInShortCut == null)
            {
                SetImage(false);
                return;
            }

            ItemsScript.Instance.UseItem(itemInShortCut, true, LastSlot, null);
            CheckIfInInventory(false);
        }
    }
    public void ResetThis()
    {
        SetImage(false);
        itemInShortCut = null;
    }
    public void StandartStats()
    {
    }
    /// <summary>
    /// Creates an item with only its type set and lets CheckIfInInventory swap it for the matching
    /// real item. A saved ItemNull leaves the current state unchanged.
    /// </summary>
    public void LoadData(DataToLoadSave data)
    {
        if (data.ItemShortCut[id - 1] == Item.Itemtype.ItemNull)
        {
            return;
        }
        itemInShortCut = new Item { itemType = data.ItemShortCut[id - 1] };
        lastItemInShortCut = itemInShortCut;
        CheckIfInInventory(false);
    }
    /// <summary>
    /// Only the type is written. Stats of a weapon or similar item are recovered on load from
    /// whatever matching item the inventory holds.
    /// </summary>
    public void SaveData(ref DataToLoadSave data)
    {
        if (itemInShortCut == null)
        {
            data.ItemShortCut[id - 1] = Item.Itemtype.ItemNull;
            return;
        }
        data.ItemShortCut[id - 1] = itemInShortCut.itemType;
    }
    /// <summary>
    /// Takes any item, then validates it against the inventory and equipment. An item held in
    /// neither is cleared immediately.
    /// </summary>
    public void SetItem(Item item)
    {
        itemInShortCut = item;
        lastItemInShortCut = itemInShortCut;
        CheckIfInInventory(false);
    }

    
    private void OnDestroy()
    {
        UIPlayerInventory.onRefresh -= CheckIfInInventory;
    }
}

/// <summary>
/// Drop target for a shortcut. It forwards the item of the dragged DragDrop to the ShortCutItem it
/// belongs to.
/// </summary>
public class ShortCutSlot : MonoBehaviour, IDropHandler
{
    [SerializeField] ShortCutItem thisShortCut;
    public void OnDrop(PointerEventData eventData)
    {
        thisShortCut.SetItem(eventData.pointerDrag.GetComponent<DragDrop>().getItem());
    }
}

/// <summary>
/// Weapon or tool item. ID 0 to 8 makes a weapon and 9 to 11 makes a tool.
/// </summary>
[DataContract]
public class Weapon : Item
{
    [DataMember] private bool isTool;

    [DataMember] private int Dmg;

    /// <summary>
    /// Weapons get rolled extra stats, damage of twice the level (LvL 7 gives 14) and Availability
    /// equal to whichWeapon + 3. A negative ID throws. An ID of 9 or more is handed to SetTool,
    /// which sets neither Price nor Rarity.
    /// </summary>
    public Weapon(int LvL, int Price, int whichWeapon, int Rarity)
    {
        if (whichWeapon >= 9)
        {
            SetTool(LvL, whichWeapon);
            return;
        }

        extraStat = new ItemExtraStat(Rarity, LvL);

        // Overwritten by the switch below. Every branch that does not throw assigns it again.
        Availability = 3;
        Dmg = LvL * 2;
        this.LvL = LvL;
        itemType = Itemtype.Weapon;
        this.Rarity = Rarity;
        SetPrice(Price);

        switch (whichWeapon)
        {
            case 0:
                Availability = 3;
                break;
            case 1:
                Availability = 4;
                break;
            case 2:
                Availability = 5;
                break;
            case 3:
                Availability = 6;
                break;
            case 4:
                Availability = 7;
                break;
            case 5:
                Availability = 8;
                break;
            case 6:
                Availability = 9;
                break;
            case 7:
                Availability = 10;
                break;
            case 8:
                Availability = 11;
                break;
            default:
                throw new Exception("There is no Weapon with the ID " + whichWeapon +
                                    " or more try to Read the Summary of the Function!");
        }
    }

    /// <summary>
    /// Tools omit the damage line. Their extra-stat line is empty unless changeExtraStat replaced
    /// the rarity -1 roll.
    /// </summary>
    public override ToolTipInformation getToolTipInformation()
    {
        if (isTool)
        {
            string name = GetName();

            List<string> lvlStatString = new List<string>();
            lvlStatString.Add("LvL: " + getLvL());
            lvlStatString.Add(extraStat.getStatsString());

            return new ToolTipInformation(name, lvlStatString, showDescription(), Rarity);
        }

        string weaponName = GetName();

        List<string> lvl_stats = new List<string>();
        lvl_stats.Add("LvL: " + getLvL());
        lvl_stats.Add("Dmg: " + Dmg);
        lvl_stats.Add(extraStat.getStatsString());

        return new ToolTipInformation(weaponName, lvl_stats, showDescription(), Rarity);
    }

    /// <summary>
    /// The rarity -1 roll gives a tool no bonus stat. IDs 9, 10 and 11 map to Pickaxe, Axe and Hoe
    /// with equipment codes 12 to 14. A higher ID leaves itemType and Availability as the caller
    /// had them.
    /// </summary>
    private void SetTool(int LvL, int whichTool)
    {
        extraStat = new ItemExtraStat(-1, LvL);

        this.LvL = LvL;
        isTool = true;
        switch (whichTool)
        {
            //Pickaxe = 9,Axe = 10,Hoe = 11,
            case 9:
                itemType = Itemtype.Pickaxe;
                Availability = 12;
                break;
            case 10:
                itemType = Itemtype.Axe;
                Availability = 13;
                break;
            case 11:
                itemType = Itemtype.Hoe;
                Availability = 14;
                break;
        }
    }

    /// <summary>
    /// Replaces the rolled bonus. Tooltips read it from then on.
    /// </summary>
    public void changeExtraStat(ItemExtraStat stats)
    {
        extraStat = stats;
    }

    public int GetDmg()
    {
        return Dmg;
    }
}

/// <summary>
/// A breakable node that needs six hits from a tool with the same `which`. Its sprite steps down
/// every two hits, and it resets if left alone for 5 seconds. SetResource must run before any hit,
/// because it supplies the renderer and sprites.
/// </summary>
public class Resource : MonoBehaviour
{
    /// <summary>
    /// Counts down from 6 per hit. Even values change the sprite, and 0 means collected.
    /// </summary>
    private int resourceState = resourceStateStart;
    /// <summary>
    /// Index into resourceSprite, starting at 2, so the array needs at least three sprites.
    /// </summary>
    private int spriteState = spriteStateStart;
    private const int resourceStateStart = 6;
    private const int spriteStateStart = 2;
    private Sprite[] resourceSprite;
    private SpriteRenderer thisSprite;
    private bool isCollected = false;
    private Coroutine lastInactive;
    private Item thisItem;
    private int which;

    public Vector2 getPosition()
    {
        return transform.position;
    }

    public void SetResource(int which, Item thisItem, Sprite[] resourceSprite)
    {
        thisSprite = GetComponent<SpriteRenderer>();
        this.which = which;
        this.thisItem = thisItem;
        this.resourceSprite = resourceSprite;
        thisSprite.sprite = this.resourceSprite[spriteState];
    }

    public int getWhich()
    {
        return this.which;
    }

    /// <summary>
    /// Trace from 6: after 5, no change. After 4, sprite 1. After 3, no change. After 2, sprite 0.
    /// After 1, no change. At 0, the item is collected. Returns true only on that final hit. Wrong
    /// tool types and hits after collection are ignored.
    /// </summary>
    public bool GetsHit(int which)
    {
        if (this.which != which) return false;
        if (isCollected) return false;
        // Restarts the 5-second idle timer on every hit, so only a pause between hits triggers the
        // reset.
        if (lastInactive != null) StopCoroutine(lastInactive);
        lastInactive = StartCoroutine(Inactive());
        resourceState--;
        if (resourceState % 2 == 0)
        {
            if (resourceState == 0)
            {
                isCollected = true;
                // Stops the idle timer so a collected node cannot reset its state during the
                // Collect delay.
                if (lastInactive != null) StopCoroutine(lastInactive);
                TextFeedback.Instance.InitFeedback(1, thisItem.GetName(), gameObject, true, false, ColorAssets.Instance.GetItemColor);
                StartCoroutine(Collect());
                return true;
            }

            spriteState--;
            thisSprite.sprite = resourceSprite[spriteState];
        }

        TextFeedback.Instance.InitFeedback(0, "!", gameObject, false, false, Color.red);
        return false;
    }

    /// <summary>
    /// Restores full health and the first sprite after 5 seconds without a hit.
    /// </summary>
    private IEnumerator Inactive()
    {
        yield return new WaitForSeconds(5);
        TextFeedback.Instance.InitFeedback(0, "!", this.gameObject, false, false, Color.green);
        resourceState = resourceStateStart;
        spriteState = spriteStateStart;
        thisSprite.sprite = resourceSprite[spriteState];
    }

    /// <summary>
    /// Gives the item straight away, into the inventory or onto the ground when the inventory is
    /// full. The GameObject is destroyed 5 seconds later.
    /// </summary>
    private IEnumerator Collect()
    {
        PlayerInventory inventory = GameManager.instance.Player.GetComponent<PlayerInventory>();

        if (inventory.isFull())
        {
            ItemWorldManager.Instance.SpawnItemWorld(thisItem, transform.position);
        }
        else
        {
            inventory.AddItem(thisItem);
        }

        yield return new WaitForSeconds(5);
        Destroy(this.gameObject);
    }
}

/// <summary>
/// A tool swing: a 0.3-second hit window and at most one matching Resource hit per swing. The next
/// swing is allowed once more than 2 seconds have passed.
/// </summary>
public class Tool : MonoBehaviour, IWeapon
{
    /// <summary>
    /// Time of the last swing. It is public and has accessors so other weapon code can read or
    /// share the cooldown.
    /// </summary>
    public float lastAttack;

    private float attackSpeed = 2f;

    /// <summary>
    /// Contact buffer reused each frame. At most ten contacts are examined, and it is cleared after
    /// each check so stale colliders are not read next frame.
    /// </summary>
    private BoxCollider2D[] hits = new BoxCollider2D[10];
    private bool canHit = false;

    [SerializeField] int which;
    Animator anim;
    Collider2D col;
    Resource hit;
    [SerializeField] ContactFilter2D filter;

    private void Awake()
    {
        // Allows trigger colliders, such as resource nodes, to be reported as contacts.
        filter.useTriggers = true;
        col = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
    }

    public void ChangeLastAttack(float LastAttack)
    {
        lastAttack = LastAttack;
    }

    public float GetLastAttack()
    {
        return lastAttack;
    }

    /// <summary>
    /// Removes only this component and leaves the GameObject.
    /// </summary>
    public void DestroyThisComponent()
    {
        Destroy(this);
    }

    /// <summary>
    /// Swings only while the mouse is held, the inventory is closed, the cooldown has passed and
    /// GameManager's shoot lock returns true. Contacts are checked only during the hit window.
    /// </summary>
    private void Update()
    {
        if (Input.GetKey(KeyCode.Mouse0) && !GameManager.instance.UiInventory.inventory.opened &&
            Time.time - lastAttack > attackSpeed && GameManager.instance.getShootLock())
        {
            StartCoroutine(Hit());
            lastAttack = Time.time;
        }

        if (!canHit) return;
        col.GetContacts(filter, hits);
        foreach (BoxCollider2D hit in hits)
        {
            if (hit == null) continue;
            if (hit.GetComponent<Resource>() == null) continue;
            Resource resource = hit.GetComponent<Resource>();


            if (resource.getWhich() == this.which)
            {
                this.hit = resource;
                // Ends the window early once a matching resource is found, so a swing hits at most
                // one node.
                canHit = false;
            }
        }

        for (int i = 0; i < hits.Length; i++)
        {
            hits[i] = null;
        }
    }

    /// <summary>
    /// Opens the window while the animation plays. Damage is applied once at the end of the window,
    /// to whatever node was stored, so a node touched at any moment in the window counts.
    /// </summary>
    private IEnumerator Hit()
    {
        canHit = true;
        anim.SetTrigger("Hit");
        yield return new WaitForSeconds(.3f);
        canHit = false;
        if (hit != null)
            hit.GetsHit(this.which);
     
        hit = null;
    }
}
