/*
 * A floating label that shows an item's name and rarity above it in the world. Each label
 * subscribes to the static ItemWorld.pickedUp event and destroys itself when its own item raises
 * it. The event fires when that item is destroyed. The label unsubscribes in OnDestroy.
 */
using UnityEngine;
using TMPro;


public class ItemDescController : MonoBehaviour
{
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Rarity;

    private ItemWorld thisItem;


    private void Awake()
    {
        ItemWorld.pickedUp += OnPickUp;
        // Expects the name text at child 0/1 and the rarity text at child 0/0.
        this.Name = transform.GetChild(0).GetChild(1).GetComponent<TextMeshProUGUI>();
        this.Rarity = transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>();

    }

    private void OnPickUp(ItemWorld itemWorld)
    {
        // The event is static, so every label receives every item's event; the comparison filters
        // to this label's item.
        if (itemWorld != this.thisItem) return;
        Destroy(gameObject);




    }

    public void InitItemDesc(int rarity, string name, ItemWorld thisItem)
    {
        ColorAssets colorAssets = ColorAssets.Instance;


        this.Name.text = name;
        this.thisItem = thisItem;


        //-1 = ability
        if (rarity == -1)
        {
            // Abilities show only their name, with the rarity line hidden.
            this.Rarity.gameObject.SetActive(false);
            this.transform.position = thisItem.transform.position + (Vector3.up * 0.2f);

            return;
        }

        //setting rarity of item world
        switch (rarity)
        {
            // Common keeps the default colours. Cases 1 to 4 colour both texts from
            // RarityColorList at the same index. Values outside -1 to 4 leave the rarity text
            // unchanged but still position the label.
            case 0:
                this.Rarity.text = "Common";

                break;
            case 1:
                this.Rarity.text = "Uncommon";
          
                this.Rarity.color = colorAssets.RarityColorList[rarity];
                this.Name.color = colorAssets.RarityColorList[rarity];

                break;
            case 2:
                this.Rarity.text = "Rare";

                this.Rarity.color = colorAssets.RarityColorList[rarity];
                this.Name.color = colorAssets.RarityColorList[rarity];

                break;
            case 3:

                this.Rarity.text = "Epic";

                this.Rarity.color = colorAssets.RarityColorList[rarity];
                this.Name.color = colorAssets.RarityColorList[rarity];

                break;
            case 4:
                this.Rarity.text = "Legendary";

                this.Rarity.color = colorAssets.RarityColorList[rarity];
                this.Name.color = colorAssets.RarityColorList[rarity];

                break;


        }

        // The label sits 0.2 world units above the item.
        this.transform.position = thisItem.transform.position + (Vector3.up * 0.2f);
    }

    private void OnDestroy()
    {
        ItemWorld.pickedUp -= OnPickUp;
    }

}
