/*
 * Builds a head-slot item whose health and damage are derived from its level and stored as
 * serialized data members. Its tooltip reports them alongside the level, extra stats, name and
 * description.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[DataContract]
public class Head : Item
{
    [DataMember]
    private int Health;
    [DataMember]
    private int Damage;
    public Head(int LvL,int price , int Rarity)
    {
        extraStat = new ItemExtraStat(Rarity, LvL);
        this.Rarity = Rarity;
        this.LvL = LvL;
        // The field is assigned first because both stats read it. Level 5 gives 6 health and 7
        // damage.
        Health = this.LvL + 1;
        Damage = this.LvL + 2;
        itemType = Itemtype.Head;
        Availability = 1;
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

        return new ToolTipInformation(name, lines, description , Rarity);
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
