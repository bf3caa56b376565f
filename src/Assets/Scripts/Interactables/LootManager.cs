using System.Collections.Generic;
using UnityEngine;

// On the game manager object: what loot bags and chests hold, spawned into the world with ItemWorldManager.
public class LootManager : MonoBehaviour
{
    public static LootManager instance { get; private set; }

    //the items given as loot and as quest bounties (chest modifications, effects and potion stashes are rolled with SetItem)
    public List<Item> collectableItems = new List<Item>
    {
        new Item { itemType = Item.Itemtype.Healthpot },
        new Item { itemType = Item.Itemtype.DamagePotion },
        new Item { itemType = Item.Itemtype.ShieldPotion },
        new Item { itemType = Item.Itemtype.PotionOfChanging },
        new Item { itemType = Item.Itemtype.LifeStealPotion },
        new Item { itemType = Item.Itemtype.MovementPotion },
        new Item { itemType = Item.Itemtype.ThornPotion },
        new Item { itemType = Item.Itemtype.Mirror },
        new Item { itemType = Item.Itemtype.AnimaCrystal },
        new Item { itemType = Item.Itemtype.AnimaPile },
        new Item { itemType = Item.Itemtype.RitualKey },
        new Item { itemType = Item.Itemtype.ChestMod },
        new Item { itemType = Item.Itemtype.ExtraStatsHolder },
        new Item { itemType = Item.Itemtype.PotionStash },
    };

    private void Awake()
    {
        instance = this;
    }

    //a loot bag of that level: one piece of equipment of a rolled rarity and one collectable item
    public void SpawnLootBagLoot(int lvl, Vector3 position)
    {
        ItemWorldManager.Instance.SpawnItemWorld(GetEquipment(lvl, RollRarity()), position);
        ItemWorldManager.Instance.SpawnItemWorld(GetCollectable(), position);
    }

    //a chest of the ritual (rarity 1 to 19): its equipment gets one rarity better every four chest rarities, and it holds
    //one more collectable item every five
    public void SpawnChestLoot(int rarity, Vector3 position)
    {
        int lvl = GameManager.instance.playerStats.getLvL();
        ItemWorldManager.Instance.SpawnItemWorld(GetEquipment(lvl, Mathf.Min(rarity / 4, 4)), position);
        for (int i = 0; i <= rarity / 5; i++)
        {
            ItemWorldManager.Instance.SpawnItemWorld(GetCollectable(), position);
        }
    }

    //a head, a chest plate or one of the nine weapons
    private Item GetEquipment(int lvl, int rarity)
    {
        int price = lvl * 10;
        switch (Random.Range(0, 3))
        {
            case 0:
                return new Head(lvl, price, rarity);
            case 1:
                return new ChestPlate(lvl, price, rarity);
            default:
                return new Weapon(lvl, price, Random.Range(0, 9), rarity);
        }
    }

    private Item GetCollectable()
    {
        Item item = new Item();
        item.SetItem(collectableItems[Random.Range(0, collectableItems.Count)].itemType);
        return item;
    }

    //the odds of a chest modification's rarity (Item.SetItem)
    private int RollRarity()
    {
        int rarityPercent = Random.Range(0, 100);
        if (rarityPercent > 95) return 4;
        if (rarityPercent > 80) return 3;
        if (rarityPercent > 65) return 2;
        if (rarityPercent > 50) return 1;
        return 0;
    }
}
