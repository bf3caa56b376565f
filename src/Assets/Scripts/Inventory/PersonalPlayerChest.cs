/*
 * Holds the chest's items in a list with one entry per slot, null for an empty one, and mirrors
 * them into DragDrop slots made on demand. The slot count starts at StartSlots and grows by the
 * level of each chest mod put in; the mod itself is used up, not stored. Neither the list nor the
 * slot UI ever shrinks. LoadData and SaveData carry the items and the extra slots.
 */
using System.Collections.Generic;
using UnityEngine;

// On the personal chest in the player's cave, a Table (PressETo; UiObject: the chest's ui, with SlotsContainer getting one
// ItemAssets.ItemUiPf slot per chest slot). Keeps its items through resets; a chest modification put into it adds slots.
public class PersonalPlayerChest : Table, IItemContainer, ILoadSave
{
    [SerializeField] private int StartSlots = 10;
    [SerializeField] private Transform SlotsContainer;

    private List<Item> items = new List<Item>();
    private List<DragDrop> itemSlots = new List<DragDrop>();
    private int extraSlots;

    private void Awake()
    {
        ChangeSlotsCount(StartSlots);
    }

    private void Start()
    {
        ShowItems();
    }

    public string Id()
    {
        return "personalChest";
    }

    public void RemoveItem(int slot)
    {
        RemoveItemAtSlot(slot);
    }

    public void RemoveItemAtSlot(int slot)
    {
        items[slot] = null;
        ShowItems();
    }

    public void AddItemAtSlot(Item item, int slot)
    {
        if (item.itemType == Item.Itemtype.ChestMod)
        {
            // Example: StartSlots 10 and a mod of LvL 2 give 12 slots, and the mod takes no slot.
            extraSlots += item.LvL;
            ChangeSlotsCount(StartSlots + extraSlots);
        }
        else
        {
            items[slot] = item;
        }
        ShowItems();
    }

    private void ChangeSlotsCount(int count)
    {
        while (items.Count < count) items.Add(null);
    }

    private void ShowItems()
    {
        // Makes a UI slot for each new list entry, numbered by its index so a drop on it reaches
        // the matching items entry.
        while (itemSlots.Count < items.Count)
        {
            DragDrop slot = Instantiate(ItemAssets.Instance.ItemUiPf, SlotsContainer).GetComponent<DragDrop>();
            slot.ComingFromSlot = itemSlots.Count;
            slot.FromInventory = false;
            itemSlots.Add(slot);
        }
        for (int i = 0; i < itemSlots.Count; i++)
        {
            itemSlots[i].SetItem(items[i]);
        }
    }

    public void LoadData(DataToLoadSave data)
    {
        extraSlots = data.PersonalChestExtraSlots;
        ChangeSlotsCount(StartSlots + extraSlots);
        // Saved items beyond the slot count are ignored, and slots without a saved item keep what
        // they hold.
        for (int i = 0; i < items.Count && i < data.PersonalChestItems.Count; i++)
        {
            items[i] = data.PersonalChestItems[i];
        }
        ShowItems();
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.PersonalChestItems = new List<Item>(items);
        data.PersonalChestExtraSlots = extraSlots;
    }
}
