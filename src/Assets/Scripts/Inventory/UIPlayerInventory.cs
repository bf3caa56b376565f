using System.Collections.Generic;
using UnityEngine;

// On the inventory canvas (stays active): Tab opens InventoryPanel, whose SlotsContainer gets one ItemAssets.ItemUiPf slot per
// inventory slot; EquipmentSlots are the head, chest and weapon slots (DragDrop); AbilityInHand shows the weapon's ability.
public class UIPlayerInventory : MonoBehaviour
{
    public PlayerInventory inventory;
    [SerializeField] private Transform InventoryPanel;
    [SerializeField] private Transform SlotsContainer;
    [SerializeField] private List<DragDrop> EquipmentSlots = new List<DragDrop>();
    [SerializeField] private AbilityInHand AbilityInHand;

    private List<DragDrop> itemSlots = new List<DragDrop>();

    public delegate void OnRefreshInventory(bool onLoad);
    public static event OnRefreshInventory onRefresh;

    private void Awake()
    {
        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            EquipmentSlots[i].ComingFromSlot = i;
            EquipmentSlots[i].FromInventory = true;
            EquipmentSlots[i].isEquipment = true;
        }
    }

    private void Start()
    {
        for (int i = 0; i < inventory.slots.Count; i++)
        {
            DragDrop slot = Instantiate(ItemAssets.Instance.ItemUiPf, SlotsContainer).GetComponent<DragDrop>();
            slot.name = "InventorySlot" + i; // unique names, as the host addresses the slots
            slot.ComingFromSlot = i;
            slot.FromInventory = true;
            itemSlots.Add(slot);
        }
        ShowItems();
        InventoryPanel.gameObject.SetActive(inventory.opened);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            inventory.opened = !inventory.opened;
            InventoryPanel.gameObject.SetActive(inventory.opened);
        }
    }

    //shows the inventory again and tells everyone it changed
    public void RefreshInventory(bool onLoad)
    {
        ShowItems();
        onRefresh?.Invoke(onLoad);
    }

    private void ShowItems()
    {
        for (int i = 0; i < itemSlots.Count; i++)
        {
            itemSlots[i].SetItem(inventory.slots[i]);
        }
        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            EquipmentSlots[i].SetItem(inventory.ListOfEquipment[i]);
        }

        //tools have no ability
        Item weapon = inventory.ListOfEquipment[2];
        if (weapon != null && weapon.itemType == Item.Itemtype.Weapon) AbilityInHand.SetItem(weapon);
        else AbilityInHand.EmptyHand();
    }
}
