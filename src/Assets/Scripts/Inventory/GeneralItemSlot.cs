using UnityEngine;

// On a single item slot outside the inventory, beside its DragDrop; id names the container (IItemContainer).
public class GeneralItemSlot : MonoBehaviour, IItemContainer
{
    [SerializeField] private string id;

    private DragDrop slot;

    private void Awake()
    {
        slot = GetComponent<DragDrop>();
        slot._generalItemSlot = this;
        slot.ComingFromSlot = -1;
        slot.FromInventory = false;
    }

    public string Id()
    {
        return id;
    }

    public void SetItem(Item item)
    {
        slot.SetItem(item);
    }

    public void RemoveItem(int slot)
    {
        this.slot.SetItem(null);
    }
}
