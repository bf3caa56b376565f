/*
 * Holds an Item lying in the world. Overlapping a collider tagged "ItemsPickUp" adds it to the
 * player's inventory unless the inventory is full, then destroys this object. Destruction raises
 * the static pickedUp event, which item labels listen for.
 */
using UnityEngine;


public class ItemWorld : MonoBehaviour
{
    private SpriteRenderer sprite;
    private Item item;

    public delegate void OnPickUp(ItemWorld itemWorld);
    public static event OnPickUp pickedUp;

    public string getName()
    {
        return item.GetName();
    }

    /// <summary>
    /// A default Item is created so that getName and getItem work before SetItem is called.
    /// </summary>
    private void Awake() => this.item = new Item();


    public void SetItem(Item item)
    {
        this.item = item;
        this.sprite = GetComponent<SpriteRenderer>();
        this.sprite.sprite = this.item.GetSprite();
    }

    private void OnDestroy()
    {
        // Fires on any destruction, including scene unload, not only after a pickup.
        pickedUp?.Invoke(this);
    }


    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "ItemsPickUp")
        {
            var playerInventory = GameManager.instance.Player.GetComponent<PlayerInventory>();
            if (playerInventory.isFull())
            {
                // When the inventory is full, the item stays in the world and the message appears
                // at the item.
                TextFeedback.Instance.InitFeedback(0, "Inventory full!", transform.gameObject, false, false, Color.red);
                return;
            } 
            
            playerInventory.AddItem(this.item);
            


            Destroy(gameObject);
        }
    }

    public Item getItem()
    {
        return this.item;
    }

}
