using UnityEngine;

// On the game manager object; ItemDescPf (an ItemDescController: name and rarity of the item) is shown in ItemDescHolder,
// a world space canvas, above every item spawned in the world.
public class ItemWorldManager : MonoBehaviour
{
    public static ItemWorldManager Instance { get; private set; }

    [SerializeField] private Transform ItemDescPf;
    [SerializeField] private Transform ItemDescHolder;

    private void Awake()
    {
        Instance = this;
    }

    //the item lies at position until the player picks it up (ItemWorld; its description goes with it, ItemWorld.pickedUp)
    public void SpawnItemWorld(Item item, Vector3 position)
    {
        ItemWorld itemWorld = Instantiate(ItemAssets.Instance.ItemWorldPf, position, Quaternion.identity, transform).GetComponent<ItemWorld>();
        itemWorld.SetItem(item);

        ItemDescController itemDesc = Instantiate(ItemDescPf, ItemDescHolder).GetComponent<ItemDescController>();
        itemDesc.InitItemDesc(item.Rarity, item.GetName(), itemWorld);
    }
}
