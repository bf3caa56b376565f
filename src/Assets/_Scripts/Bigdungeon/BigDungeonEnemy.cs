/*
 * Drives a damage-based ritual on a single boss in the big dungeon. Entering the dungeon portal
 * resets the ritual and computes a damage target from the player's progress; each hit raises the
 * loot tier as damage passes fractions of that target, and the tier decides the payout.
 * BigDungeonManager calls PayOut when its timer succeeds, while a player death reported for
 * dungeon 1 ends the ritual with nothing. Both paths respawn the portal and hide the loot icon.
 * Debuff ticks feed damage back through takeDamage, so they also advance the tier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 this enemy is super unique in its existance, the enemy should not have more than 
 one in existance so the bdM is being referenced via inspector, the state the player
 will reach is a ritual, these rituals have their loot state expressed via int,
 the respective value resides in the enum "LootState". the lootState is just an indicater
 of what loot the player will recieve when ending the ritual.

 rituals are being progressed simply by damaging this enemy, the player must deal 
 a set amount of damage to raise it's next rituallevel. if the player dies within the ritual he gets nothing.

 out of the loottable, some is also variable within the loot like the sprites that are taken from ItemAssets .cs.
 */
public class BigDungeonEnemy : MonoBehaviour, IDamageable, IDebuffable
{
    /// <summary>
    /// bdM supplies the portal, the timer end and afterPortLocation, the point around which reward
    /// chests and bags spawn.
    /// </summary>
    [SerializeField] BigDungeonManager bdM;

    [SerializeField] Transform UiLootState;

    /// <summary>
    /// DamageDone accumulates across the ritual and is zeroed only in ResetRitual.
    /// DamageForNextReward is the damage still missing for the next tier and is reported when the
    /// payout is below Anima.
    /// </summary>
    int DamageDone;
    int HighestDamageToReach;
    private LootState thisState;
    private float DamageForNextReward;

    /// <summary>
    /// Subscribes to static events, which OnDestroy must remove; the state starts at Stone before
    /// any ritual runs.
    /// </summary>
    private void Start()
    {
        BigDungeonPortal.onEnter += ResetRitual;
        HealthBar.OnDeath += OnChallengeFailed;
        thisState = LootState.StoneLoot;
    }

    private void ChangeUiIcon()
    {
        UiLootState.GetComponent<Image>().sprite = getIcon();
    }

    private string getIconName()
    {
        switch (thisState)
        {
            case LootState.StoneLoot:
                return "Stone loot";
            case LootState.IronLoot:
                return "Iron loot";
            case LootState.EmeraldLoot:
                return "Emerald loot";
            case LootState.GoldLoot:
                return "Gold loot";
            case LootState.AnimaLoot:
                return "Anima loot";
            default:
                throw new System.Exception("Cant be here! go check stat");
        }
    }

    private Sprite getIcon()
    {
        switch (thisState)
        {
            case LootState.StoneLoot:
                return ItemAssets.Instance.Stone;
            case LootState.IronLoot:
                return ItemAssets.Instance.Iron;
            case LootState.EmeraldLoot:
                return ItemAssets.Instance.Emerald;
            case LootState.GoldLoot:
                return ItemAssets.Instance.GoldOre;
            case LootState.AnimaLoot:
                return ItemAssets.Instance.AnimaCrystal;
            default:
                throw new System.Exception("Cant be here! go check stat");
        }
    }

    /// <summary>
    /// Runs on every portal entry: re-enables the collider so the boss can be hit again, shows the
    /// Stone icon and restarts the damage count.
    /// </summary>
    private void ResetRitual()
    {
        AnimationUi.Instance.InitUiPopUp("Ritual started","good Luck!");
        GetComponent<Collider2D>().enabled = true;
        thisState = LootState.StoneLoot;
        ChangeUiIcon();
        UiLootState.gameObject.SetActive(true);
        DamageDone = 0;
        var Progress = IndividualPlayerProgress.Instance.currentProgress;
        // Worked example: Damage 10, Health 200, Exp 50 and otherStats 2 give 10 + 20 + 50 + 10 =
        // 90, and 90 times 45 is 4050. A result of zero or less falls back to 10000.
        HighestDamageToReach = Progress.Damage + (Progress.Health / 10) + Progress.Exp+ (Progress.otherStats*5);
        HighestDamageToReach *= 45;
        if (HighestDamageToReach <= 0)
        {
            HighestDamageToReach = 10000;
        }
        // Starts the countdown at the Iron threshold, for example 4050 / 2.75, about 1472.7, since
        // DamageDone is 0 here.
        DamageForNextReward = (HighestDamageToReach / 2.75f) - DamageDone;
        Debug.Log(HighestDamageToReach);
    }

    private void StopRitual()
    {
        GetComponent<Collider2D>().enabled = false;
        UiLootState.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only deaths in dungeon 1 count. EndTimer(false) stops the countdown and hides the UI without
    /// calling PayOut.
    /// </summary>
    public void OnChallengeFailed(int whichDungeon)
    {
        if (whichDungeon != 1)
        {
            return;
        }
        StopRitual();
        bdM.SpawnPortal();
        bdM.EndTimer(false);

        AnimationUi.Instance.InitUiWithoutUnlocked("Challenge Failed!", "You have died within the challenge, you get nothing :(",getIcon());
    }

    /// <summary>
    /// Rewards scale with the player's stored Gold and Exp, each shifted by a random offset of up
    /// to a tenth of Gold either way. For example, Gold 500 and Exp 200 at Iron give 125 and 50,
    /// each plus a value in -50..50. Integer Random.Range excludes its max, so Stone rarity is 1 or
    /// 2 and Gold-tier chests number 2 to 4.
    /// </summary>
    public void PayOut()
    {

        var _player = GameManager.instance.Player.GetComponent<PlayerStats>();
        var GoldToGive = 0;
        var ExpToGive = 0;
        int ChestsToGive = 0;
        int ItemRarity = 1;
        int AnimaToGive = 0;
        var data = IndividualPlayerProgress.Instance.currentProgress;
        float randomlyGoldExp = (data.Gold / 10);
        // Only values 81 to 99 pass, so the extra loot bag has a 19 in 100 chance.
        bool RandomAddLoot = UnityEngine.Random.Range(0, 100) > 80;
        switch (thisState)
        {
            case LootState.StoneLoot:
                GoldToGive = (int)((data.Gold / 5) + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ExpToGive = (int)((data.Exp / 5) + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ItemRarity = UnityEngine.Random.Range(1, 3);
                ChestsToGive = 1;
                break;
            case LootState.IronLoot:
                GoldToGive = (int)(data.Gold / 4 + UnityEngine.Random.Range( - randomlyGoldExp, randomlyGoldExp));
                ExpToGive = (int)(data.Exp / 4 + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ItemRarity = UnityEngine.Random.Range(3, 6);
                ChestsToGive = 2;
                break;
            case LootState.EmeraldLoot:
                GoldToGive = (int)(data.Gold / 3 + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ExpToGive = (int)(data.Exp / 3 + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ItemRarity = UnityEngine.Random.Range(6, 9);
                ChestsToGive = UnityEngine.Random.Range(2, 4);
                break;
            case LootState.GoldLoot:
                GoldToGive = (int)(data.Gold / 2 + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ExpToGive = (int)(data.Exp / 2 + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ItemRarity = UnityEngine.Random.Range(9, 15);
                ChestsToGive = UnityEngine.Random.Range(2, 5);
                break;
            case LootState.AnimaLoot:
                GoldToGive = (int)(data.Gold + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ExpToGive = (int)(data.Exp + UnityEngine.Random.Range(-randomlyGoldExp, randomlyGoldExp));
                ItemRarity = UnityEngine.Random.Range(15, 20);
                ChestsToGive = UnityEngine.Random.Range(2, 6);
                AnimaToGive = 1000;
                break;
            default:
                break;
        }
        // The offset is based on Gold even for Exp, so a small Exp share can drop to zero or
        // below; both rewards are raised to at least 1.
        if (ExpToGive <= 0)
        {
            ExpToGive = 1;
        }
        if (GoldToGive <= 0)
        {
            GoldToGive = 1;
        }
        _player.ChangeExp(ExpToGive);
        _player.ChangeGold(GoldToGive);

        string thisText = "You have earned the " + getIconName() + ","+
            string.Format(" so the old god rewards you with {0} gold and {1} exp,", GoldToGive, ExpToGive) +
            string.Format(" you also recieved {0} chests waiting in town for you! You have dealt {1} overall!", ChestsToGive, DamageDone);
        // Only the Anima tier pays anima; every other tier reports DamageForNextReward as the
        // shortfall to the next tier.
        if (AnimaToGive > 0)
        {
            thisText += string.Format("Since you earned the highest level you get an extra {0} anima!",AnimaToGive);
            _player.ChangeAnima(AnimaToGive, true);
        }
        else
        {
            thisText += string.Format("You have missed the next Loot state by {0} dmg!", (int)DamageForNextReward);
        }

        if (RandomAddLoot)
        {
            thisText += "You have rolled an EXTRA loot bag good luck!";
            ItemWorldManager.Instance.SpawnItemWorld(new Item { itemType = Item.Itemtype.Lootbag },
                GetNavMesh.instance().getOuterCircleNavMesh(bdM.afterPortLocation.position, 0.5f));
        }
        AnimationUi.Instance.InitUiWithoutUnlocked("Challenge Completed!", thisText,getIcon());
        // Each chest, like the extra bag, spawns at the point getOuterCircleNavMesh returns for
        // afterPortLocation with 0.5.
        for (int i = 0; i < ChestsToGive; i++)
        {
            LootManager.instance.SpawnChestLoot(ItemRarity, GetNavMesh.instance().getOuterCircleNavMesh(bdM.afterPortLocation.position,
                0.5f));
        }
        bdM.SpawnPortal();
        StopRitual();
    }

    /// <summary>
    /// Thresholds are checked from highest to lowest and the first match returns, so the state is
    /// the highest tier reached. With a 4050 target, Iron starts at 1472.7, Emerald at 2025, Gold
    /// at about 2892.9 and Anima at 4050. Below Iron the state is left as it is and only the
    /// countdown updates. At Anima, DamageForNextReward keeps its previous value.
    /// </summary>
    public void takeDamage(float dmg, int whichWeapon, IDamageable caller)
    {
        DamageDone+=(int)dmg;
        TextFeedback.Instance.InitFeedback((int)dmg, "Damage Done", gameObject, true, false, Color.green);
        if (DamageDone >= HighestDamageToReach)
        {
            thisState = LootState.AnimaLoot;
            ChangeUiIcon();
            return;
        }
        if(DamageDone >= HighestDamageToReach / 1.4f)
        {
            DamageForNextReward = HighestDamageToReach - DamageDone;
            thisState = LootState.GoldLoot;
            ChangeUiIcon();
            return;
        }
        if (DamageDone >= HighestDamageToReach / 2f)
        {
            DamageForNextReward = (HighestDamageToReach/1.4f) - DamageDone;
            thisState = LootState.EmeraldLoot;
            ChangeUiIcon();
            return;
        }
        if (DamageDone >= HighestDamageToReach / 2.75f)
        {
            DamageForNextReward = (HighestDamageToReach / 2f) - DamageDone;
            thisState = LootState.IronLoot;
            ChangeUiIcon();
            return;
        }
        DamageForNextReward = (HighestDamageToReach / 2.75f) - DamageDone;
    }

    /// <summary>
    /// The boss ignores knockback, reports itself as not a player, and cannot be pulled.
    /// </summary>
    public void takeKnockBack(Vector3 positionOfKnocker, int strength)
    {
    }

    public bool isPlayer()
    {
        return false;
    }

    public System.Tuple<bool, Transform> canBePulledByPlayer()
    {
        return new System.Tuple<bool, Transform>(false, null);
    }

    enum LootState
    {
        StoneLoot,
        IronLoot,
        EmeraldLoot,
        GoldLoot,
        AnimaLoot,
    }



    #region EnemyDebuffs

    public delegate void OnDebuffDecay(int whichDebuff, Transform Enemy);
    public static event OnDebuffDecay onDecay;

    /// <summary>
    /// One slot per debuff type, indexed by whichDebuff; a stored coroutine marks that debuff as
    /// running.
    /// </summary>
    Coroutine[] debuffs = new Coroutine[DebuffsManager.debuffsCount];
    /// <summary>
    /// Reapplying a debuff stops its running timer and starts a fresh one, so durations restart
    /// rather than stack. The length comes from DebuffsManager.GlobalDebuffTimer, not from the time
    /// argument.
    /// </summary>
    public void SetDebuff(int time, int dmg, int whichDebuff)
    {
        if (debuffs[whichDebuff] != null)
        {
            StopCoroutine(debuffs[whichDebuff]);
        }
        DebuffsManager.instance.InitDebuff(transform, whichDebuff);
        debuffs[whichDebuff] = StartCoroutine(SetDebuffTimer(DebuffsManager.GlobalDebuffTimer, dmg, whichDebuff));
    }

    public IEnumerator stunDur()
    {
        yield break;
    }

    /// <summary>
    /// Counts down one second per call by yielding into itself. For example, time 3 and dmg 5 deal
    /// 5 damage three times over three seconds, then clear the slot and raise onDecay. Ticks go
    /// through takeDamage with weapon id -4 and no caller.
    /// </summary>
    public IEnumerator SetDebuffTimer(int time, int dmg, int whichDebuff)
    {
        if (time <= 0)
        {
            debuffs[whichDebuff] = null;
            if (onDecay != null)
            {
                onDecay(whichDebuff, transform);
            }
            yield break;
        }
        yield return new WaitForSeconds(1);
        if (dmg > 0)
        {
            takeDamage(dmg, -4, null);
        }
        yield return SetDebuffTimer(time - 1, dmg, whichDebuff);
    }
    #endregion

    /// <summary>
    /// True while slot 0 holds a debuff timer.
    /// </summary>
    public bool HasFlameDebuff()
    {
        if (debuffs[0] == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The events are static, so these handlers must be removed or the events would keep pointing
    /// at this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        BigDungeonPortal.onEnter -= ResetRitual;
        HealthBar.OnDeath -= OnChallengeFailed;
    }
}
