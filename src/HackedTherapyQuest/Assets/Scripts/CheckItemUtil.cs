/*
 * Removes a dragged item from wherever it was taken: a chest container looked up by id, the item's
 * own general slot, or the player's equipment or bag slots. A lazily built singleton caches the
 * player's inventory and a copy of the game manager's item container list, so GameManager.instance
 * and its Player must exist before first access.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class CheckItemUtil
{
    PlayerInventory _inventory;

    private static CheckItemUtil instance;
    private CheckItemUtil() 
    {
        StartThis();
    }

    public static CheckItemUtil Instance
    {
        get 
        {
            
            // A destroyed PlayerInventory compares equal to null under Unity's overloaded ==, so a
            // stale cache from an unloaded scene is replaced here.
            if (instance == null || instance._inventory == null) // the Game scene loaded again: its own inventory and containers
            {
                instance = new CheckItemUtil();
            }
            return instance;
        }
    }

    void StartThis()
    {
        _inventory = GameManager.instance.Player.GetComponent<PlayerInventory>();

        // The list is copied, so containers the manager adds later are not seen until the instance
        // is rebuilt.
        itemContainerList = new List<IItemContainer>(GameManager.instance.getIItemContainers());
    }

    List<IItemContainer> itemContainerList;

    /// <summary>
    /// Returns the first container whose Id matches, and throws if none does.
    /// </summary>
    IItemContainer getThisContainer(string contString)
    {
        foreach(IItemContainer container in itemContainerList)
        {
            if (container.Id() == contString)
            {
                return container;
            }
        }
        throw new System.Exception("Cant Find This Container either add it or check if the id string is correct");
    }

    IItemContainer getThisContainer(string contString, GeneralItemSlot itemSlot)
    {
        foreach (IItemContainer container in itemContainerList)
        {
            if (container.Id() == contString &&
                (GeneralItemSlot)container == itemSlot)
            {
                return container;
            }
        }
        throw new System.Exception("Cant Find This Container either add it or check if the id string is correct");
    }


    public void checkAndRemoveItem(DragDrop item) 
    {
        // Items not from the inventory came from a chest slot (index 0 or above) or, with index
        // -1, from a general item slot.
        if (!item.FromInventory)
        {
            if (item.ComingFromSlot != -1)
            {
                getThisContainer("personalChest").RemoveItem(item.ComingFromSlot);                
            }
            else
            {
                // Here ComingFromSlot is always -1, and that value is what the item's own slot
                // receives.
                item._generalItemSlot.RemoveItem(item.ComingFromSlot);                            
            }            
        }
        else if (item.isEquipment)
        {
            _inventory.RemoveItemAtEquipmentSlot(item.ComingFromSlot, true);
        }
        else 
        {
            _inventory.RemoveItemAtSlot(item.ComingFromSlot, true);
        }
    }




}
