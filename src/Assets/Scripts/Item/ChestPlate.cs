/*
 * Builds a chest-slot item whose health and damage are fixed from its level when it is
 * constructed. Both stats are kept as data-contract members, so they are serialized with the item.
 * The tooltip method reads those stored values together with the level, extra stats, name and
 * description.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[DataContract]
public class ChestPlate  : Item
{
    [DataMember]
    private int Health;
    [DataMember]
    private int Damage;
    public ChestPlate(int lvl, int price , int Rarity)
    {
        extraStat = new ItemExtraStat(Rarity, lvl);
        this.Rarity = Rarity;
        Availability = 2;
        LvL = lvl;
        // Health is double the level and damage equals it, so level 5 gives 10 health and 5
        // damage.
        Health = lvl * 2;
        Damage = lvl ;
        itemType = Item.Itemtype.ChestPlate;
        SetPrice(price);
    }


    public override ToolTipInformation getToolTipInformation()
    {
        var name = GetName();
        var lines = new List<string>();
        lines.Add("LvL: " + getLvL());
        lines.Add("Health: " + Health);
        lines.Add("Dmg: " + Damage);
        lines.Add(extraStat.getStatsString());
        var description = showDescription();

        return new ToolTipInformation(name,lines, description ,Rarity);
    }
    public int GetHealth()
    {
        return Health;
    }
    public int GetDamage()
    {
        return Damage;
    }
}
