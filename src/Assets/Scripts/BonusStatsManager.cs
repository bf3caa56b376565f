/*
 * Keeps running totals of the bonus stats granted by the equipped items' extra stats, and keeps
 * them applied to PlayerStats. Each pass runs on the player's save event or the inventory UI
 * refresh. It takes the old totals out of PlayerStats, rebuilds them from the current equipment,
 * adds them back and raises onRefresh. With forLoad true the totals are only removed, and
 * OnDeloadBonusStatsFinished adds the same amounts back once the save finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BonusStatsManager : MonoBehaviour, IResetable
{
    /// <summary>
    /// Each total equals the sum of its column across ItemInfo, because every pass adds exactly the
    /// value it stores in the row; this lets UpdateStats undo a pass by subtracting the rows.
    /// </summary>
    private int BonusAp = 0;
    private int BonusDmg = 0;
    private int BonusHp = 0;
    private int BonusAttackSpeed = 0;
    private int BonusLuck = 0;
    private int BonusDoubleShot = 0;
    private int BonusCrit = 0;
    private int BonusDefense = 0;
    private int BonusLifeSteal = 0;
    private int BonusThornstat = 0;

    private PlayerInventory playerInv;
    private PlayerStats PlayerStats;
    /// <summary>
    /// One row per non-null equipped item from the last pass: 0 ability power, 1 damage, 2 health,
    /// 3 attack speed, 4 luck, 5 double shot, 6 crit, 7 defense, 8 thorns, 9 life steal, holding
    /// the amounts actually applied after capping.
    /// </summary>
    private List<List<int>> ItemInfo = new List<List<int>>();

    private void Start()
    {
        playerInv = GameManager.instance.Player.GetComponent<PlayerInventory>();
        PlayerStats = playerInv.GetComponent<PlayerStats>();
        PlayerStats.onSave += UpdateStats;
        UIPlayerInventory.onRefresh += UpdateStats;
        PlayerStats.onSaveFinished += OnDeloadBonusStatsFinished;
        UpdateStats(false);
    }
    private void OnDestroy()
    {
        // UIPlayerInventory.onRefresh is static, so without this it would keep calling into the
        // destroyed component.
        PlayerStats.onSave -= UpdateStats;
        UIPlayerInventory.onRefresh -= UpdateStats;
        PlayerStats.onSaveFinished -= OnDeloadBonusStatsFinished;
    }

    /// <summary>
    /// Re-adds the unchanged totals after a save, mirroring the removal at the start of
    /// UpdateStats.
    /// </summary>
    private void OnDeloadBonusStatsFinished(bool h)
    {
        PlayerStats.ChangeAbilityPower(BonusAp);
        PlayerStats.ChangeDmg(BonusDmg);
        PlayerStats.IncreaseMaxHealth(BonusHp);
        PlayerStats.ChangeAttackSpeedMod(BonusAttackSpeed);
        PlayerStats.ChangeDoubleShot(BonusDoubleShot);
        PlayerStats.ChangeLuckPercent(BonusLuck);
        PlayerStats.ChangeCritPercent(BonusCrit);
        PlayerStats.ChangeDefense(BonusDefense);
        PlayerStats.ChangeThornStat(BonusThornstat);
        PlayerStats.ChangeLifeSteal(BonusLifeSteal);
    }

    void UpdateStats(bool forLoad)
    {
        // Removing the old totals first means the cap checks below compare against the player's
        // stats without any item bonus.
        PlayerStats.ChangeAbilityPower(-BonusAp);
        PlayerStats.ChangeDmg(-BonusDmg);
        PlayerStats.IncreaseMaxHealth(-BonusHp);
        PlayerStats.ChangeAttackSpeedMod(-BonusAttackSpeed);
        PlayerStats.ChangeDoubleShot(-BonusDoubleShot);
        PlayerStats.ChangeLuckPercent(-BonusLuck);
        PlayerStats.ChangeCritPercent(-BonusCrit);
        PlayerStats.ChangeDefense(-BonusDefense);
        PlayerStats.ChangeThornStat(-BonusThornstat);
        PlayerStats.ChangeLifeSteal(-BonusLifeSteal);


        // The totals are kept as they are, so OnDeloadBonusStatsFinished can put back exactly what
        // was removed.
        if (forLoad)
        {
            return;
        }
        // Since each total is the sum of its column, subtracting every row brings it to zero
        // before the rebuild.
        foreach (List<int> item in ItemInfo)
        {
            BonusAp -= item[0];
            BonusDmg -= item[1];
            BonusHp -= item[2];
            BonusAttackSpeed -= item[3];
            BonusLuck -= item[4];
            BonusDoubleShot -= item[5];
            BonusCrit -= item[6];
            BonusDefense -= item[7];
            BonusThornstat -= item[8];
            BonusLifeSteal -= item[9];
        }
        ItemInfo.Clear();

        foreach (Item it in playerInv.ListOfEquipment)
        {
            if (it != null)
            {
                ItemExtraStat extra = it.extraStat;
                ItemInfo.Add(extra.GetStats());

                BonusAp += ItemInfo[ItemInfo.Count - 1][0];
                BonusDmg += ItemInfo[ItemInfo.Count - 1][1];
                BonusHp += ItemInfo[ItemInfo.Count - 1][2];
                // The attack speed mod is scaled by 100 to compare in percent, and its total is
                // capped so stat plus bonus stops at 100. Example: mod 0.8 (80), bonus so far 10,
                // item 15 gives 105, so dif is 10, the total becomes 20 and the row stores 10
                // instead of 15.
                if (PlayerStats.getAttackSpeedMod() * 100 + BonusAttackSpeed + ItemInfo[ItemInfo.Count - 1][3] >= 100)
                {
                    float dif = 100 - PlayerStats.getAttackSpeedMod() * 100 - BonusAttackSpeed;
                    BonusAttackSpeed += (int)System.Math.Round(dif);
                    ItemInfo[ItemInfo.Count - 1][3] = (int)System.Math.Round(dif);
                }
                else
                {
                    BonusAttackSpeed += ItemInfo[ItemInfo.Count - 1][3];
                }
                // Same cap for luck: luck 90, bonus so far 5 and item 10 reach 105, so only 5 is
                // added and stored.
                if (PlayerStats.getLuck() + BonusLuck + ItemInfo[ItemInfo.Count - 1][4] >= 100)
                {
                    int dif = 100 - PlayerStats.getLuck() - BonusLuck;
                    BonusLuck += dif;
                    ItemInfo[ItemInfo.Count - 1][4] = dif;
                }
                else
                {
                    BonusLuck += ItemInfo[ItemInfo.Count - 1][4];
                }
                if (PlayerStats.getDoubleShotPercent() + BonusDoubleShot + ItemInfo[ItemInfo.Count - 1][5] >= 100)
                {
                    float dif = 100 - (int)PlayerStats.getDoubleShotPercent() - BonusDoubleShot;
                    BonusDoubleShot += (int)System.Math.Round(dif);
                    ItemInfo[ItemInfo.Count - 1][5] = (int)System.Math.Round(dif);
                }
                else
                {
                    BonusDoubleShot += ItemInfo[ItemInfo.Count - 1][5];
                }
                if (PlayerStats.getCrit() + BonusCrit + ItemInfo[ItemInfo.Count - 1][6] >= 100)
                {
                    float dif = 100 - (int)PlayerStats.getCrit() - BonusCrit;
                    BonusCrit += (int)System.Math.Round(dif);
                    ItemInfo[ItemInfo.Count - 1][6] = (int)System.Math.Round(dif);
                }
                else
                {
                    BonusCrit += ItemInfo[ItemInfo.Count - 1][6];
                }
                BonusDefense += ItemInfo[ItemInfo.Count - 1][7];
                BonusThornstat += ItemInfo[ItemInfo.Count - 1][8];
                BonusLifeSteal += ItemInfo[ItemInfo.Count - 1][9];
            }
        }

        PlayerStats.ChangeAbilityPower(BonusAp);
        PlayerStats.ChangeDmg(BonusDmg);
        PlayerStats.IncreaseMaxHealth(BonusHp);
        PlayerStats.ChangeAttackSpeedMod(BonusAttackSpeed);
        PlayerStats.ChangeDoubleShot(BonusDoubleShot);
        PlayerStats.ChangeLuckPercent(BonusLuck);
        PlayerStats.ChangeCritPercent(BonusCrit);
        PlayerStats.ChangeDefense(BonusDefense);
        PlayerStats.ChangeThornStat(BonusThornstat);
        PlayerStats.ChangeLifeSteal(BonusLifeSteal);

        // Raised only after a full rebuild, not on the forLoad early return.
        onRefresh?.Invoke();
    }

    public void ResetThis()
    {
        UpdateStats(true); // the bonuses step out of the player's stats before they are zeroed
        StandartStats();
    }

    public delegate void OnRefreshInventory();
    public static event OnRefreshInventory onRefresh;

    /// <summary>
    /// Zeroes the totals and rows without touching PlayerStats, so bonuses still applied must be
    /// removed first, as ResetThis does.
    /// </summary>
    public void StandartStats()
    {
        BonusAp = 0;
        BonusDmg = 0;
        BonusHp = 0;
        BonusAttackSpeed = 0;
        BonusLuck = 0;
        BonusDoubleShot = 0;
        BonusCrit = 0;
        BonusDefense = 0;
        BonusLifeSteal = 0;
        BonusThornstat = 0;
        ItemInfo.Clear();
    }
}
