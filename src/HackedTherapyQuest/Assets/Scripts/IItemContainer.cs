// Something outside the player's inventory that holds items (the personal chest, a GeneralItemSlot); CheckItemUtil finds it by its id
public interface IItemContainer
{
    string Id();
    void RemoveItem(int slot);
}
