using System.Collections.Generic;
using UnityEngine;

// On the player object.
public class PlayerInventory : MonoBehaviour, ILoadSave, IResetable
{
    [SerializeField] private int inventorySize = 30;

    public List<Item> slots = new List<Item>();
    //head, chest, weapon
    public List<Item> ListOfEquipment = new List<Item> { null, null, null };
    //the inventory ui is open (no attacks then)
    public bool opened;
    //the weapon a new game starts with, set by the scene: a reset puts it back in hand
    public Item startingWeapon;

    private const int WeaponSlot = 2;
    private bool loaded;

    private void Awake()
    {
        for (int i = 0; i < inventorySize; i++) slots.Add(null);
    }

    //a new game's weapon goes into the hand (a loaded one is handed over by LoadData)
    private void Start()
    {
        if (loaded) return;
        ListOfEquipment[WeaponSlot] = startingWeapon;
        HandOverWeapon();
    }

    public bool isFull()
    {
        return !slots.Contains(null);
    }

    //puts the item into the first free slot, drops it at the player's feet when the inventory is full
    public void AddItem(Item item)
    {
        int freeSlot = slots.IndexOf(null);
        if (freeSlot == -1)
        {
            ItemWorldManager.Instance.SpawnItemWorld(item, transform.position);
            return;
        }
        AddItemAtSlot(item, freeSlot);
    }

    public void AddItemAtSlot(Item item, int slot)
    {
        slots[slot] = item;
        Refresh();
    }

    public void SwapSlots(int from, int to)
    {
        Item item = slots[to];
        slots[to] = slots[from];
        slots[from] = item;
        Refresh();
    }

    //items are matched by their type; returns the first slot not in skip holding one, or -1
    public int containsItem(Item item, List<int> skip)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i] != null && slots[i].itemType == item.itemType && !skip.Contains(i)) return i;
        }
        return -1;
    }

    public int containsItemEquip(Item item)
    {
        return ListOfEquipment.FindIndex(equipped => equipped != null && equipped.itemType == item.itemType);
    }

    public void RemoveItemAtSlot(int slot, bool refresh)
    {
        slots[slot] = null;
        if (refresh) Refresh();
    }

    public void RemoveItemAtEquipmentSlot(int slot, bool refresh)
    {
        ListOfEquipment[slot] = null;
        if (slot == WeaponSlot) HandOverWeapon();
        if (refresh) Refresh();
    }

    //Puts an item on equipmentSlot (0 head, 1 chest, 2 weapon): used (right click, shortcut) or dropped on the slot.
    //An item from the inventory swaps places with the equipped one; using the equipped item itself takes it off.
    public void ChangeAtEquipmentSlot(Item item, int equipmentSlot, int comingFromSlot, bool dropped, bool fromInventory, DragDrop dragDrop)
    {
        if (fromInventory && (comingFromSlot == -1 || (dragDrop != null && dragDrop.isEquipment)))
        {
            if (dropped || isFull()) return;
            Item equipped = ListOfEquipment[equipmentSlot];
            RemoveItemAtEquipmentSlot(equipmentSlot, false);
            AddItem(equipped);
            return;
        }

        //shortcuts match by type, so the slot tells which item it is
        if (fromInventory) item = slots[comingFromSlot];
        if (item.Availability <= 0 || Mathf.Min(item.Availability - 1, WeaponSlot) != equipmentSlot) return;

        Item oldItem = ListOfEquipment[equipmentSlot];
        if (fromInventory) slots[comingFromSlot] = null;
        else CheckItemUtil.Instance.checkAndRemoveItem(dragDrop);

        ListOfEquipment[equipmentSlot] = item;
        if (equipmentSlot == WeaponSlot) HandOverWeapon();

        if (oldItem == null) Refresh();
        else if (fromInventory) AddItemAtSlot(oldItem, comingFromSlot);
        else AddItem(oldItem);
    }

    //the weapon's ability goes to WeaponsAbilityManager, its attack to WeaponParent (-1: empty hand)
    private void HandOverWeapon()
    {
        Item weapon = ListOfEquipment[WeaponSlot];
        int whichWeapon = weapon == null ? -1 : weapon.Availability - 3;
        WeaponsAbilityManager.Instance.ChangeWeaponAbility(whichWeapon);
        GetComponentInChildren<WeaponParent>().ChangeWeapon(whichWeapon);
    }

    public void DropLootForLootBag(int lvl)
    {
        LootManager.instance.SpawnLootBagLoot(lvl, transform.position);
    }

    private void Refresh()
    {
        GameManager.instance.UiInventory.RefreshInventory(false);
    }

    public void LoadData(DataToLoadSave data)
    {
        loaded = true;
        for (int i = 0; i < slots.Count && i < data.InventorySlots.Count; i++)
        {
            slots[i] = data.InventorySlots[i];
        }
        for (int i = 0; i < ListOfEquipment.Count && i < data.Equipment.Count; i++)
        {
            ListOfEquipment[i] = data.Equipment[i];
        }
        HandOverWeapon();
        Refresh();
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.InventorySlots = new List<Item>(slots);
        data.Equipment = new List<Item>(ListOfEquipment);
    }

    //the reset takes everything the player carries and starts him over with a new game's weapon
    public void ResetThis()
    {
        for (int i = 0; i < slots.Count; i++) slots[i] = null;
        for (int i = 0; i < ListOfEquipment.Count; i++) ListOfEquipment[i] = null;
        ListOfEquipment[WeaponSlot] = startingWeapon;
        HandOverWeapon();
        Refresh();
    }

    public void StandartStats()
    {
    }
}
