using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// On every item slot (inventory, equipment, personal chest, GeneralItemSlot); its child 0 is the Image showing the item.
// The item is dragged onto another slot, used with a right click and shows its tooltip while hovered.
public class DragDrop : MonoBehaviour, IDragHandler, IEndDragHandler, IDropHandler
{
    //the slot this shows: inventory or chest slot index, equipment slot (0 head, 1 chest, 2 weapon), -1 for a GeneralItemSlot
    public int ComingFromSlot = -1;
    //an inventory or equipment slot
    public bool FromInventory;
    public bool isEquipment;
    public GeneralItemSlot _generalItemSlot;

    private Item item;
    private bool mouseHovering;
    private Transform toolTip;

    public Item getItem()
    {
        return item;
    }

    public void SetItem(Item item)
    {
        this.item = item;
        StopToolTip();

        Image icon = transform.GetChild(0).GetComponent<Image>();
        icon.raycastTarget = false;
        icon.sprite = item == null ? null : item.GetSprite();
        icon.enabled = item != null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (item == null) return;
        transform.GetChild(0).position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.GetChild(0).localPosition = Vector3.zero;
    }

    //an item dragged from another slot: removed where it came from (CheckItemUtil) and put here
    public void OnDrop(PointerEventData eventData)
    {
        DragDrop dragged = eventData.pointerDrag.GetComponent<DragDrop>();
        if (dragged == null || dragged == this || dragged.item == null) return;
        PlayerInventory inventory = GameManager.instance.UiInventory.inventory;

        if (isEquipment)
        {
            inventory.ChangeAtEquipmentSlot(dragged.item, ComingFromSlot, dragged.ComingFromSlot, true, dragged.FromInventory, dragged);
            return;
        }
        if (FromInventory && dragged.FromInventory && !dragged.isEquipment)
        {
            inventory.SwapSlots(dragged.ComingFromSlot, ComingFromSlot);
            return;
        }
        if (item != null) return;

        Item movedItem = dragged.item;
        CheckItemUtil.Instance.checkAndRemoveItem(dragged);
        if (FromInventory) inventory.AddItemAtSlot(movedItem, ComingFromSlot);
        else if (_generalItemSlot != null) _generalItemSlot.SetItem(movedItem);
        else GameManager.instance.personalPlayerChest.AddItemAtSlot(movedItem, ComingFromSlot);
    }

    private void Update()
    {
        if (mouseHovering && item != null && _generalItemSlot == null && Input.GetKeyDown(KeyCode.Mouse1))
        {
            ItemsScript.Instance.UseItem(item, FromInventory, ComingFromSlot, this);
        }
    }

    private void OnMouseEnter()
    {
        mouseHovering = true;
        if (item == null) return;
        toolTip = ToolTipManager.Instance.initToolTip(item.getToolTipInformation());
    }

    private void OnMouseExit()
    {
        mouseHovering = false;
        StopToolTip();
    }

    private void OnDisable()
    {
        mouseHovering = false;
        StopToolTip();
    }

    private void StopToolTip()
    {
        if (toolTip == null) return;
        ToolTipManager.Instance.stopToolTip(toolTip);
        toolTip = null;
    }
}
