using System.Collections;
using TMPro;
using UnityEngine;

// The Buff Class
// Gets its information from his BuffInformation class and the Enum BuffType
public class Buff : MonoBehaviour, IResetable, IPausable
{
    /// <summary>
    /// Effect parameters read by the Init methods; howLong is counted down once per second by
    /// BuffTimer.
    /// </summary>
    private BuffInformation ThisBuffInfo; //Has its density of effects, like wich type of buff it is and how long it lastes
    private PlayerStats stats; //Players playerstats component

    public delegate void OnBuffCreate(Buff createdBuff);
    public static event OnBuffCreate created;

    public delegate void onBuffExpire(Buff expiredBuff);
    public static event onBuffExpire expired;

    /// <summary>
    /// Setting the type applies its effect at once, so each assignment adds the effect again on top
    /// of any earlier one.
    /// </summary>
    internal BuffType BuffType
    {
        get
        {
            return _buffType;
        }

        set
        {
            _buffType = value;

            switch (_buffType)
            {
                case BuffType.Damage:
                    InitDamageBuff();
                    break;
                case BuffType.Shield:
                    InitShieldBuff();
                    break;
                case BuffType.Heal:
                    InitHealBuff();
                    break;
                case BuffType.Immortal:
                    InitCantDieBuff();
                    break;
                // Only the thorn type raises created, and it does so before the thorn stat is
                // added.
                case BuffType.Thorn:
                    created?.Invoke(this);
                    InitThornBuff();
                    break;
                case BuffType.Movementspeed:
                    InitMovementSpeedBuff();
                    break;
                case BuffType.Lifesteal:
                    InitLifeStealBuff();
                    break;
                default:
                    break;
            }
        }
    }


    int DmgGiven; // saves how much damage got boosted
    int shieldFromThisBuff; // saves how much shield my buff added
    private BuffType _buffType; // Self explenatory
    ToolTipInformation _toolTipInformation; // Contains information for empty ToolTip prefab
    string BuffDesc; // Description for the ToolTipe when mouse hovers

    //When i hover my shield symbol, a ToolTipe gets instantiated
    //Is responsible for the frame for ToolTip
    //Instantiates with ToolTipManager in position
    bool MouseHoveringThis = false; // Is my Mousecursor hoveringover me
    Transform toolTip; // My toolTipeInstanceed of the Prefab made by ToolTipManager.initToolTip
    private bool alreadyDestroyed;
    private bool onPause;

    private void OnEnable()
    {
        PlayerStats.onSave += forSaveBefore;
        PlayerStats.onSaveFinished += forSaveAfter;
        InOptionsModeManager.paused += OnPause;
        InOptionsModeManager.continued += OnContinue;
        alreadyDestroyed = false;
    }

    // When Hovering sets dynamic ToolTip information which gets set into the prefab with ToolTipManager.initToolTip
    void SetToolTip()
    {
        _toolTipInformation.changeBody($"Remaining: {ThisBuffInfo.howLong}s\n{BuffDesc}");// Text in prefab
        if (MouseHoveringThis)
        {
            toolTip = ToolTipManager.Instance.initToolTip(_toolTipInformation);
        }
    }

    //Every Buff has its own Information on what it does
    //Is given by the BuffInformation class of BuffsManger
    public void SetBuff(BuffInformation buffInfo)
    {
        // stats is looked up once and cached; every Init method below reads it, so it must be set
        // before BuffType is assigned.
        if (stats == null)
        {
            stats = GameManager.instance.Player.GetComponent<PlayerStats>();
        }
        ThisBuffInfo = buffInfo;
        // The timer starts before the effect is applied. Both happen in this call, so the first
        // tick still comes after the effect.
        StartCoroutine(BuffTimer());
        BuffType = buffInfo.getType();
    }

    // Counts the amount of seconds how long the buff lasts
    // Destroys itself when is done
    IEnumerator BuffTimer()
    {
        // One tick per second. While paused the time is not reduced, but the tooltip still
        // refreshes.
        yield return new WaitForSeconds(1);
        if (!onPause)
        {
            ThisBuffInfo.howLong--;
        }
        SetToolTip();
        // Expires on the tick after reaching 0, e.g. howLong 3 goes 2, 1, 0, -1 and ends after
        // about 4 seconds. Expiry only hides the tooltip and raises expired; the stats are undone
        // in BeforeDestroy.
        if (ThisBuffInfo.howLong < 0)
        {
            StopToolTip();
            expired?.Invoke(this);
        }
        else
        {
            // Each tick starts the next coroutine, so the chain runs until the object is destroyed
            // or its coroutines are stopped.
            StartCoroutine(BuffTimer());
        }
    }

    //Shield buff adds as much shield as the curent max health is
    //Changes shield correctlz
    //Creates the right tooltip message
    void InitShieldBuff() //Shield Buff = +Shield
    {
        // The amount is stored at grant time, so removal subtracts the same value even if max
        // health changes later.
        shieldFromThisBuff = stats.getMaxHealth();
        ColorAssets colorAssets = ColorAssets.Instance;

        stats.ChangeShield(0, stats.getMaxHealth()); //Stats to get value (stats is plyaresStats

        TextFeedback.Instance.InitFeedback(stats.getMaxHealth(), "Shield", GameManager.instance.Player.gameObject, true, false, colorAssets.GetSetShieldColor);

        _toolTipInformation = new ToolTipInformation("ShieldBuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"+ {stats.getMaxHealth()} Shield";
    }

    void InitDamageBuff() //Damage  = +Damage
    {
        // Adds an amount equal to getDmg() at grant time, e.g. 5 gives +5. DmgGiven is kept so
        // removal and re-adding use exactly that value.
        DmgGiven = GameManager.instance.Player.GetComponent<PlayerStats>().getDmg();
        stats.ChangeDmg(DmgGiven);

        _toolTipInformation = new ToolTipInformation("Damagebuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"+ {DmgGiven} Damage";
    }

    void InitThornBuff() //Thorns = +thorn stats
    {
        // The 10 here must match the -10 in BeforeDestroy and the +10 in SetBuffsAgain.
        stats.ChangeThornStat(10);

        _toolTipInformation = new ToolTipInformation("ThornBuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"+ 10% Thornstats";
    }
    void InitMovementSpeedBuff() //Movement speed  = +Movement speed
    {
        // The .1f must match the -.1f in BeforeDestroy and the re-add in SetBuffsAgain.
        stats.ChangeMovementSpeed(.1f);

        _toolTipInformation = new ToolTipInformation("MovementBuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"+ 14 Movement speed";
    }
    void InitHealBuff() //Heal = heals over time
    {
        _toolTipInformation = new ToolTipInformation("Healbuff", new System.Collections.Generic.List<string>(), "", -1);
        // Integer division, e.g. 15 max health shows 7. HealAction reads max health again on every
        // tick.
        BuffDesc = $"+ {stats.getMaxHealth() / 2}health every 3 seconds";
        StartCoroutine(HealAction());
    }

    //Every 3 seconds heals for half of the players maxhealth (15 maxhealth, 7 heal)
    IEnumerator HealAction()
    {
        // Runs every 3 seconds for as long as this object exists. Pausing skips the heal but keeps
        // the loop going.
        yield return new WaitForSeconds(3);
        if (!onPause)
        {
            stats.PlayerHeal(stats.getMaxHealth() / 2);
        }
        StartCoroutine(HealAction());
    }

    void InitCantDieBuff() //Cant die Buff loooool
    {
        _toolTipInformation = new ToolTipInformation("Lifesaverbuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"You can not die!";
        // Paired with CanDie(true) in BeforeDestroy.
        stats.CanDie(false);
    }

    void InitLifeStealBuff() //LifeSteal Buff = LifeSteal
    {
        // The 10 must match the -10 in BeforeDestroy and the +10 in SetBuffsAgain.
        stats.ChangeLifeSteal(10);

        _toolTipInformation = new ToolTipInformation("LifeStealBuff", new System.Collections.Generic.List<string>(), "", -1);
        BuffDesc = $"+ 10 % Lifesteal";
    }

    private void OnDestroy() // Unsubscribes the events
    { //Destroys all buff effects

        // Unsubscribes before anything else, so no save or pause callback reaches this object
        // after destruction.
        PlayerStats.onSave -= forSaveBefore;
        PlayerStats.onSaveFinished -= forSaveAfter;
        InOptionsModeManager.paused -= OnPause;
        InOptionsModeManager.continued -= OnContinue;

        // Set by ResetThis or forSaveBefore, which have already undone the effect; this stops it
        // from being removed twice.
        if (alreadyDestroyed)
        { return; }

        BeforeDestroy();

    }
    /// <summary>
    /// Strips the effect before a save. forSaveAfter reapplies it, so between onSave and
    /// onSaveFinished the stats are without this buff.
    /// </summary>
    void forSaveBefore(bool y)
    {
        BeforeDestroy();
    }
    void forSaveAfter(bool y)
    {
        // Cleared so that a later OnDestroy undoes the reapplied effect again.
        alreadyDestroyed = false;
        SetBuffsAgain();
    }
    void BeforeDestroy()
    {
        alreadyDestroyed = true;

        switch (_buffType)
        {
            //In Case it needs to be false, cant die buff
            case BuffType.Immortal:
                stats.CanDie(true);
                break;

            //When damage buff get lost remove the given damage
            case BuffType.Damage:
                stats.ChangeDmg(-DmgGiven);
                break;

            // When shield buff get lost remove the given shield
            case BuffType.Shield:
                stats.ChangeShield(0, -shieldFromThisBuff);
                break;

            // When thorn buff get lost remove the given thorn
            case BuffType.Thorn:
                stats.ChangeThornStat(-10);
                break;

            // When movementspeed buff get lost remove the given movementspeed
            case BuffType.Movementspeed:
                stats.ChangeMovementSpeed(-.1f);
                break;

            // When lifesteal buff get lost remove the given lifesteal
            case BuffType.Lifesteal:
                stats.ChangeLifeSteal(-10);
                break;
            default:
                break;
        }

        // toolTip stays null until the icon has been hovered once.
        if (toolTip == null)
        {
            return;
        }

        ToolTipManager.Instance.stopToolTip(toolTip); // Removes the prefab from the scene
    }

    // Sets the information in ThisBuffinformation for the ToolTip
    void OnMouseEnter()
    {
        MouseHoveringThis = true;
        SetToolTip();
    }

    // Removes the ToolTip without deloading the Buff Script
    void OnMouseExit()
    {
        StopToolTip();
    }

    public void StopToolTip()
    {
        MouseHoveringThis = false;
        if (toolTip == null)
        {
            return;
        }
        ToolTipManager.Instance.stopToolTip(toolTip); // Removes the prefab from the scene
    }

    /// <summary>
    /// BeforeDestroy sets alreadyDestroyed first, so the OnDestroy that follows Destroy does not
    /// undo the effect a second time.
    /// </summary>
    public void ResetThis() // For saving
    {
        BeforeDestroy();
        Destroy(gameObject);
    }

    private void SetBuffsAgain()
    {
        // Init the buff again, becuse on resetThis it gets destroyed and deloads
        switch (_buffType)
        {
            case BuffType.Damage:
                stats.ChangeDmg(DmgGiven);
                break;

            case BuffType.Shield:
                stats.ChangeShield(0, -1);
                break;

            case BuffType.Thorn:
                stats.ChangeThornStat(10);
                break;

            case BuffType.Movementspeed:
                stats.ChangeMovementSpeed(.1f);
                break;

            case BuffType.Lifesteal:
                stats.ChangeLifeSteal(10);
                break;

            // Nothing to reapply, because HealAction keeps running through a save.
            case BuffType.Heal:
                break;

            case BuffType.Immortal:
                stats.CanDie(false);
                break;

            default:
                return;
        }
    }

    public void StandartStats()
    {
    }

    /// <summary>
    /// This only sets a flag. The timer and heal coroutines keep running and check it on each tick.
    /// </summary>
    public void OnPause()
    {
        onPause = true;
    }

    public void OnContinue()
    {
        onPause = false;
    }
}
