using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// On the player object, next to HealthBar (the player's IDamageable).
// Holds the player's stats; buffs, equipment bonus stats and weapon passives add to them and step out around saving (onSave/onSaveFinished)
public class PlayerStats : MonoBehaviour, IDamageable, ILoadSave, IResetable
{
    //Standard values, for a new game and after a reset
    private const int StartLvL = 1;
    private const int StartDmg = 10;
    private const int StartAbilityPower = 0;
    private const int StartMaxHealth = 100;
    private const int StartDefense = 0;
    private const int StartLuck = 0;
    private const int StartPetDamage = 0;
    private const int ThornWeapon = -2; //whichWeapon of the damage reflected by thorn

    //HUD
    [SerializeField] private TextMeshProUGUI goldText;
    [SerializeField] private TextMeshProUGUI animaText;
    [SerializeField] private TextMeshProUGUI lvlText;
    [SerializeField] private TextMeshProUGUI skillPointsText;
    [SerializeField] private Image expBar;

    public delegate void OnSaving(bool forLoad);
    public static event OnSaving onSave; //before saving: buffs and bonus stats take their part out
    public delegate void OnSaveFinish(bool forLoad);
    public static event OnSaveFinish onSaveFinished; //after saving: they put it back
    public delegate void OnDoubleShot(bool isDoubleShot);
    public static event OnDoubleShot DoubleShot; //the double shot roll hit: the weapon attacks again

    public bool apIncreaseForStaffPassiv; //staff passive: +20% on ability power damage

    public HealthBar playerHealthBar => GetComponent<HealthBar>();

    private int lvl = StartLvL;
    private int exp;
    private int gold;
    private int anima;
    private int skillPoints;

    private int dmg = StartDmg;
    private int abilityPower = StartAbilityPower;
    private int maxHealth = StartMaxHealth;
    private int defense = StartDefense;
    private float crit; //percent
    private int luck = StartLuck; //percent
    private float doubleShot; //percent
    private float attackSpeedMod; //1 = +100%
    private float movementSpeed = 0.7f; //units a second
    private int thorn; //percent of the damage taken reflected to the attacker
    private int lifeSteal; //percent of the damage dealt healed
    private int petDamage = StartPetDamage;
    private int shield;
    private bool canDie = true;

    private int goldMod; //percent more gold
    private int expMod; //percent more exp
    private int animaMod; //percent more anima

    //SaveLoadManager raises them around saving
    public static void RaiseOnSave(bool forLoad)
    {
        onSave?.Invoke(forLoad);
    }

    public static void RaiseOnSaveFinished(bool forLoad)
    {
        onSaveFinished?.Invoke(forLoad);
    }

    private void Start()
    {
        RefreshUi();
    }

    #region Getters
    public int getLvL() { return lvl; }
    public int getAnima() { return anima; }
    public int getMaxHealth() { return maxHealth; }
    public float getAttackSpeedMod() { return attackSpeedMod; }
    public int getLuck() { return luck; }
    public float getDoubleShotPercent() { return doubleShot; }
    public float getCrit() { return crit; }
    public float getMovementSpeed() { return movementSpeed; }

    //Rolls crit (double damage) and, for a first shot, double shot (the weapon attacks again)
    public int getDmg(bool isDoubleShot = false)
    {
        int damage = dmg;
        if (UnityEngine.Random.Range(0f, 100f) < crit)
        {
            damage *= 2;
        }
        if (!isDoubleShot && UnityEngine.Random.Range(0f, 100f) < doubleShot)
        {
            DoubleShot?.Invoke(true);
        }
        return damage;
    }

    public int GetAbilityPower()
    {
        if (apIncreaseForStaffPassiv)
        {
            return Mathf.RoundToInt(abilityPower * 1.2f);
        }
        return abilityPower;
    }

    public IndividualPlayerProgress.Progress GetProgress()
    {
        return new IndividualPlayerProgress.Progress { Damage = dmg, Health = maxHealth, Exp = exp, Gold = gold, otherStats = lvl };
    }
    #endregion

    #region Change stats
    public void ChangeDmg(int amount) { dmg += amount; }
    public void ChangeAbilityPower(int amount) { abilityPower += amount; }
    public void ChangeDefense(int amount) { defense += amount; }
    public void ChangeCritPercent(int amount) { crit += amount; }
    public void ChangeLuckPercent(int amount) { luck += amount; }
    public void ChangeDoubleShot(int amount) { doubleShot += amount; }
    public void ChangeAttackSpeedMod(int percent) { attackSpeedMod += percent / 100f; }
    public void ChangeMovementSpeed(float amount) { movementSpeed += amount; }
    public void ChangeThornStat(int amount) { thorn += amount; }
    public void ChangeLifeSteal(int amount) { lifeSteal += amount; }
    public void ChangePetDamage(int amount) { petDamage += amount; }
    public void changeGoldMod(int percent) { goldMod += percent; }
    public void changeExpMod(int percent) { expMod += percent; }
    public void changeAnimaMod(int percent) { animaMod += percent; }
    public void CanDie(bool canDie) { this.canDie = canDie; }

    //Current health moves with the max health
    public void IncreaseMaxHealth(int amount)
    {
        maxHealth += amount;
        playerHealthBar.RefreshBar();
    }

    //seconds: how long the added shield lasts, 0 = until it is taken back
    public void ChangeShield(int seconds, int amount)
    {
        shield = Mathf.Max(0, shield + amount);
        if (seconds > 0 && amount > 0)
        {
            StartCoroutine(RemoveShield(seconds, amount));
        }
    }

    private IEnumerator RemoveShield(int seconds, int amount)
    {
        yield return new WaitForSeconds(seconds);
        shield = Mathf.Max(0, shield - amount);
    }

    public void ChangeExp(int amount)
    {
        exp += amount * (100 + expMod) / 100;
        while (exp >= ExpForNextLvL())
        {
            exp -= ExpForNextLvL();
            lvl++;
            skillPoints++;
            TextFeedback.Instance.InitFeedback(1, "LvL", gameObject, true, false, ColorAssets.Instance.UpgradedColor);
        }
        RefreshUi();
    }

    private int ExpForNextLvL()
    {
        return lvl * 50;
    }

    public void ChangeGold(int amount)
    {
        amount = amount * (100 + goldMod) / 100;
        gold += amount;
        TextFeedback.Instance.InitFeedback(amount, "Gold", gameObject, true, false, ColorAssets.Instance.GetGoldColor);
        RefreshUi();
    }

    public void ChangeAnima(int amount, bool withMod)
    {
        anima += withMod ? amount * (100 + animaMod) / 100 : amount;
        RefreshUi();
    }

    public void ChangeSkillPoints(int amount)
    {
        skillPoints += amount;
        RefreshUi();
    }

    public bool TryBuy(int price)
    {
        if (gold < price) return false;
        gold -= price;
        RefreshUi();
        return true;
    }

    public bool TryBuyAnima(int price)
    {
        if (anima < price) return false;
        anima -= price;
        RefreshUi();
        return true;
    }

    public bool TrySkillUpgrade(int points)
    {
        if (skillPoints < points) return false;
        skillPoints -= points;
        RefreshUi();
        return true;
    }
    #endregion

    #region Health
    public void PlayerHeal(int amount)
    {
        playerHealthBar.Heal(amount);
    }

    //Called by what the player damaged, with the damage it took
    public void tryLifeSteal(int dmgDealt)
    {
        int heal = dmgDealt * lifeSteal / 100;
        if (heal > 0)
        {
            playerHealthBar.Heal(heal);
        }
    }

    //Frees the player from a stun (the mirror)
    public void CleanseStun()
    {
        GetComponent<PlayerMovement>().LockMove(false);
        TextFeedback.Instance.InitFeedback(0, "Cleansed!", gameObject, false, false, ColorAssets.Instance.CrowdControlColor);
    }

    //Thorn reflects to the attacker, then defense lowers the damage and the shield takes it first
    public void takeDamage(float dmg, int whichWeapon, IDamageable caller = null)
    {
        if (!playerHealthBar.CanGetDmg()) return;
        if (caller != null && thorn > 0)
        {
            caller.takeDamage(dmg * thorn / 100f, ThornWeapon, this);
        }
        dmg = dmg * 100f / (100f + defense);
        int absorbed = Mathf.Min(shield, Mathf.CeilToInt(dmg));
        shield -= absorbed;
        dmg -= absorbed;
        if (dmg <= 0) return;
        playerHealthBar.GetDmg(dmg, canDie);
    }

    public void takeKnockBack(Vector3 positionOfKnocker, int strength)
    {
        //the player is not knocked back
    }

    public bool isPlayer()
    {
        return true;
    }

    public Tuple<bool, Transform> canBePulledByPlayer()
    {
        return new Tuple<bool, Transform>(false, null);
    }
    #endregion

    private void RefreshUi()
    {
        goldText.text = gold.ToString();
        animaText.text = anima.ToString();
        lvlText.text = "LvL " + lvl;
        skillPointsText.text = skillPoints.ToString();
        expBar.fillAmount = (float)exp / ExpForNextLvL();
        playerHealthBar.RefreshBar();
    }

    //Saved without what buffs, bonus stats and weapons add (they step out on onSave), skills do not add theirs again on load
    public void LoadData(DataToLoadSave data)
    {
        lvl = data.PlayerLvL;
        exp = data.PlayerExp;
        gold = data.PlayerGold;
        anima = data.PlayerAnima;
        skillPoints = data.PlayerSkillPoints;
        dmg = data.PlayerDmg;
        abilityPower = data.PlayerAbilityPower;
        maxHealth = data.PlayerMaxHealth;
        defense = data.PlayerDefense;
        luck = data.PlayerLuck;
        petDamage = data.PlayerPetDamage;
        goldMod = data.PlayerGoldMod;
        expMod = data.PlayerExpMod;
        animaMod = data.PlayerAnimaMod;
        RefreshUi();
    }

    public void SaveData(ref DataToLoadSave data)
    {
        data.PlayerLvL = lvl;
        data.PlayerExp = exp;
        data.PlayerGold = gold;
        data.PlayerAnima = anima;
        data.PlayerSkillPoints = skillPoints;
        data.PlayerDmg = dmg;
        data.PlayerAbilityPower = abilityPower;
        data.PlayerMaxHealth = maxHealth;
        data.PlayerDefense = defense;
        data.PlayerLuck = luck;
        data.PlayerPetDamage = petDamage;
        data.PlayerGoldMod = goldMod;
        data.PlayerExpMod = expMod;
        data.PlayerAnimaMod = animaMod;
    }

    //A reset starts the player over (anima is kept), once the other resets took their buffs, bonus stats and equipment out
    //(the weapon's passive leaves at the end of this frame)
    public void ResetThis()
    {
        StartCoroutine(ResetAfterOthers());
    }

    private IEnumerator ResetAfterOthers()
    {
        yield return null;
        lvl = StartLvL;
        exp = 0;
        gold = 0;
        skillPoints = 0;
        StandartStats();
    }

    //What the skills added goes (the other stats only change while buffs, bonus stats and weapons are there)
    public void StandartStats()
    {
        dmg = StartDmg;
        abilityPower = StartAbilityPower;
        maxHealth = StartMaxHealth;
        defense = StartDefense;
        luck = StartLuck;
        petDamage = StartPetDamage;
        shield = 0;
        goldMod = 0;
        expMod = 0;
        animaMod = 0;
        RefreshUi();
    }
}
