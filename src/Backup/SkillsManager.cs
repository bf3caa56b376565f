/*
 * Builds a fifteen-slot skill tree for the class chosen in GameManager, lets the player open it
 * while standing in this object's trigger area, and saves and restores its progress. Start adds
 * one Skill component per slot to this game object, so that skillList[i], button child i of
 * UpgradeButtonUi and entry i of the saved count list all refer to the same slot. Slots 0, 4, 6,
 * 11, 12 and 13 hold the class's active abilities and get icons, and the others hold passive
 * skills shared by every class. canBeUpgraded encodes which slot must be skilled before another
 * can be upgraded. LoadData must run before Start for saved upgrade counts to be applied, because
 * Start reads them only once; ability slot positions are restored by a coroutine half a second
 * after loading.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class SkillsManager : MonoBehaviour, ILoadSave, IResetable
{
    /// <summary>
    /// Filled only by the Start*Class methods, with one Add per loop pass, so a skill's list index
    /// equals its slot id.
    /// </summary>
    private List<Skill> skillList = new List<Skill>();
    /// <summary>
    /// Upgrade counts from the last load, indexed by slot; stays empty, giving every slot 0, when
    /// nothing was loaded.
    /// </summary>
    private List<int> LoadedUpgradedCounts = new List<int>();

    [SerializeField]
    public Transform ArrowRainPf;
    [SerializeField]
    public Transform ShieldPf;
    [SerializeField]
    public Transform SkillsProjectilePf;
    [SerializeField]
    public Transform TrapPf;
    [SerializeField]
    public Transform AoeHook;
    [SerializeField]
    private Transform PressXtoOpen;
    [SerializeField]
    private Transform UI;
    [SerializeField]
    private Transform UpgradeButtonUi;
    private Coroutine lastRoutine;
    [SerializeField]
    public Transform SingleSkillSetUiPF;
    [SerializeField]
    public Transform AbilitiesUi;
    /// <summary>
    /// True while the skill tree UI is open; Update then only listens for Escape.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// True only while a collider tagged "Player" is inside this object's trigger; Update ignores
    /// all input otherwise.
    /// </summary>
    private bool canOpen;
    /// <summary>
    /// Persisted so the intro popup and the AbilitiesUi reveal in ChangeSkills happen only on the
    /// first opening across saves.
    /// </summary>
    private bool openedOnce;
    [SerializeField]
    private Transform AvailableSkill;
    /// <summary>
    /// One entry per active ability, in slot order 0, 4, 6, 11, 12, 13; -1 means the ability has no
    /// position, which skillDelay skips on load.
    /// </summary>
    private int[] AbilityActive = new int[6];
    public void SetInteractableSkill(InteractableSkill skill)
    {
        // Adds an entry under AvailableSkill for an active skill; the prefab must have at least
        // two children, and its second child's Image shows the skill's icon. ResetThis destroys
        // these entries.
        SingleSkillUi temp = Instantiate(SingleSkillSetUiPF, AvailableSkill).GetComponent<SingleSkillUi>();
        temp.SkillInHere = skill;
        temp.transform.GetChild(1).GetComponent<Image>().sprite = skill.thisSprite;
    }
    public bool isActiveNow()
    {
        return isActive;
    }
    public void CheckAll()
    {
        // Asks every skill to re-evaluate whether it can be upgraded, such as after ResetThis or a
        // prerequisite change.
        foreach (Skill s in skillList)
        {
            s.CheckIfCanBeUpgraded();
        }
    }

    private void Start()
    {
        // Classes 1 to 4 each build the full tree; any other value builds nothing, leaving
        // skillList empty so nothing is saved for it.
        switch (GameManager.instance.whichClass)
        {
            default:
                break;
            case 1:
                //rogue
                StartRogueClass();
                break;
            case 2:
                //tank
                StartTankClass();
                break;
            case 3:
                //paladin
                StartPaladinClass();
                break;
            case 4:
                //thorn
                StartThornClass();
                break;
        }
    }
    public void AlreadyMaxUpgradedError()
    {
        AnimationUi.Instance.InitUiPopUp("", "Max upgrade reached!");
    }
    public void CantBeUpgradedError()
    {
        AnimationUi.Instance.InitUiPopUp("", "Not available!");
    }
    public void NotEnoughSkillPoints()
    {
        AnimationUi.Instance.InitUiPopUp("", "Not enough skill points!");
    }
    public bool canBeUpgraded(int Id)
    {
        // Returns whether the prerequisite slot for slot Id is skilled. Slot 0 has none. Several
        // slots share one parent: 9, 11 and 12 all need slot 8, and 6 and 14 both need 5. Only Id
        // 1 reaches the default among slots 0 to 14, so it requires slot 0.
        switch (Id)
        {
            case 0:
                return true;
            case 2:
                return skillList[0].isSkilled();
            case 5:
                return skillList[2].isSkilled();
            case 6:
            case 14:
                return skillList[5].isSkilled();
            case 3:
                return skillList[1].isSkilled();
            case 4:
                return skillList[1].isSkilled();
            case 7:
            case 8:
                return skillList[4].isSkilled();
            case 9:
            case 11:
                return skillList[8].isSkilled();
            case 10:
                return skillList[3].isSkilled();
            case 12:
                return skillList[8].isSkilled();
            case 13:
                return skillList[10].isSkilled();
            default:
                return skillList[Id - 1].isSkilled();
        }
    }
    private void StartRogueClass()
    {
        // Clears any class manager left from another class before the rogue one is added.
        RemoveOldManagers();
        this.gameObject.AddComponent<RogueManager>();
        // The case order inside the switch does not matter: i rises from 0, so each pass adds
        // exactly one skill and skillList[i] is the one just added.
        for (int i = 0; i < 15; i++)
        {
            switch (i)
            {
                case 0:
                    skillList.Add(transform.AddComponent<DashSkill>());
                    // GetComponent returns the first component of that type on the object, so the
                    // icon lands on the one just added only while no other component of that type
                    // is already there.
                    GetComponent<DashSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[0];
                    break;
                // Slots 0, 4, 6, 11, 12 and 13 take icons 0 to 5 in that order, the same
                // slot-to-index map that SaveData and skillDelay use for the six ability
                // positions.
                case 4:
                    skillList.Add(transform.AddComponent<OneShuriken>());
                    GetComponent<OneShuriken>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[1];
                    break;
                case 6:
                    skillList.Add(transform.AddComponent<ShootAllShurikensStored>());
                    GetComponent<ShootAllShurikensStored>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[2];
                    break;
                case 11:
                    skillList.Add(transform.AddComponent<SmokeCloudSkill>());
                    GetComponent<SmokeCloudSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[3];
                    break;
                case 12:
                    skillList.Add(transform.AddComponent<ShurikenRainSkill>());
                    GetComponent<ShurikenRainSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[4];
                    break;
                case 13:
                    skillList.Add(transform.AddComponent<ShurikenStorm>());
                    GetComponent<ShurikenStorm>().thisSprite = SkillsAssets.Instance.abilitiesIconsRogue[5];
                    break;
                case 1:
                    skillList.Add(transform.AddComponent<DamageIncreaseSkill>());
                    break;
                case 2:
                    skillList.Add(transform.AddComponent<IncreaseAbilityDamage>());
                    break;
                case 3:
                    skillList.Add(transform.AddComponent<IncreaseExpDropped>());
                    break;
                case 5:
                    skillList.Add(transform.AddComponent<PetDmgIncrease>());
                    break;
                case 7:
                    skillList.Add(transform.AddComponent<IncreaseAnimaMod>());
                    break;
                case 8:
                    skillList.Add(transform.AddComponent<IncreaseGoldIncome>());
                    break;
                case 9:
                    skillList.Add(transform.AddComponent<IncreaseLuck>());
                    break;
                case 10:
                    skillList.Add(transform.AddComponent<IncreasesDefenseSkill>());
                    break;
                case 14:
                    skillList.Add(transform.AddComponent<MoreHealthSkill>());
                    break;
            }
            // Uses the saved count only when the loaded list reaches this slot; with a shorter
            // list, for example three entries, slots 3 to 14 start at 0.
            int upgraded = 0;
            if (LoadedUpgradedCounts.Count > i)
                upgraded = LoadedUpgradedCounts[i];
            // Binds the skill to its slot id, to this manager and to the button at the same child
            // index, so UpgradeButtonUi needs at least fifteen children in slot order.
            skillList[i].SetSkill(i, this, UpgradeButtonUi.GetChild(i).GetComponent<Button>(), upgraded);
        }
    }

    private void StartPaladinClass()
    {
        RemoveOldManagers();
        // Same slot layout as the rogue tree; only the six ability types, their icons and the
        // added class manager differ.
        this.gameObject.AddComponent<PaladinManager>();
        for (int i = 0; i < 15; i++)
        {
            switch (i)
            {
                case 0:
                    skillList.Add(transform.AddComponent<ShieldHolyStone>());
                    GetComponent<ShieldHolyStone>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[0];
                    break;
                case 4:
                    skillList.Add(transform.AddComponent<KnockBackHolyStone>());
                    GetComponent<KnockBackHolyStone>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[1];
                    break;
                case 6:
                    skillList.Add(transform.AddComponent<PulsatingHolyStone>());
                    GetComponent<PulsatingHolyStone>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[2];
                    break;
                case 11:
                    skillList.Add(transform.AddComponent<TeleportToHolyStone>());
                    GetComponent<TeleportToHolyStone>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[3];
                    break;
                case 12:
                    skillList.Add(transform.AddComponent<ShootingHolyStone>());
                    GetComponent<ShootingHolyStone>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[4];
                    break;
                case 13:
                    skillList.Add(transform.AddComponent<ActivateAllHolyStones>());
                    GetComponent<ActivateAllHolyStones>().thisSprite = SkillsAssets.Instance.abilitiesIconsPaladin[5];
                    break;
                case 1:
                    skillList.Add(transform.AddComponent<DamageIncreaseSkill>());
                    break;
                case 2:
                    skillList.Add(transform.AddComponent<IncreaseAbilityDamage>());
                    break;
                case 3:
                    skillList.Add(transform.AddComponent<IncreaseExpDropped>());
                    break;
                case 5:
                    skillList.Add(transform.AddComponent<PetDmgIncrease>());
                    break;
                case 7:
                    skillList.Add(transform.AddComponent<IncreaseAnimaMod>());
                    break;
                case 8:
                    skillList.Add(transform.AddComponent<IncreaseGoldIncome>());
                    break;
                case 9:
                    skillList.Add(transform.AddComponent<IncreaseLuck>());
                    break;
                case 10:
                    skillList.Add(transform.AddComponent<IncreasesDefenseSkill>());
                    break;
                case 14:
                    skillList.Add(transform.AddComponent<MoreHealthSkill>());
                    break;
            }
            int upgraded = 0;
            if (LoadedUpgradedCounts.Count > i)
                upgraded = LoadedUpgradedCounts[i];
            skillList[i].SetSkill(i, this, UpgradeButtonUi.GetChild(i).GetComponent<Button>(), upgraded);
        }
    }

    private void StartThornClass()
    {
        RemoveOldManagers();
        // The thorn manager is handed a reference back to this manager, which the other class
        // managers here are not given.
        this.gameObject.AddComponent<ThornosManager>().setSkillsManager(this);
        for (int i = 0; i < 15; i++)
        {
            switch (i)
            {
                case 0:
                    skillList.Add(transform.AddComponent<ThornStack>());
                    GetComponent<ThornStack>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[0];
                    break;
                case 4:
                    skillList.Add(transform.AddComponent<MovementSpeedThornStacks>());
                    GetComponent<MovementSpeedThornStacks>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[1];
                    break;
                case 6:
                    skillList.Add(transform.AddComponent<FrontalForThorn>());
                    GetComponent<FrontalForThorn>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[2];
                    break;
                case 11:
                    skillList.Add(transform.AddComponent<TrippleThornStacks>());
                    GetComponent<TrippleThornStacks>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[3];
                    break;
                case 12:
                    skillList.Add(transform.AddComponent<ThornJump>());
                    GetComponent<ThornJump>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[4];
                    break;
                case 13:
                    skillList.Add(transform.AddComponent<ThornUltimateForm>());
                    GetComponent<ThornUltimateForm>().thisSprite = SkillsAssets.Instance.abilitiesIconsThornos[5];
                    break;
                case 1:
                    skillList.Add(transform.AddComponent<DamageIncreaseSkill>());
                    break;
                case 2:
                    skillList.Add(transform.AddComponent<IncreaseAbilityDamage>());
                    break;
                case 3:
                    skillList.Add(transform.AddComponent<IncreaseExpDropped>());
                    break;
                case 5:
                    skillList.Add(transform.AddComponent<PetDmgIncrease>());
                    break;
                case 7:
                    skillList.Add(transform.AddComponent<IncreaseAnimaMod>());
                    break;
                case 8:
                    skillList.Add(transform.AddComponent<IncreaseGoldIncome>());
                    break;
                case 9:
                    skillList.Add(transform.AddComponent<IncreaseLuck>());
                    break;
                case 10:
                    skillList.Add(transform.AddComponent<IncreasesDefenseSkill>());
                    break;
                case 14:
                    skillList.Add(transform.AddComponent<MoreHealthSkill>());
                    break;
            }
            int upgraded = 0;
            if (LoadedUpgradedCounts.Count > i)
                upgraded = LoadedUpgradedCounts[i];
            skillList[i].SetSkill(i, this, UpgradeButtonUi.GetChild(i).GetComponent<Button>(), upgraded);
        }
    }

    private void StartTankClass()
    {
        // Old class managers are removed, but no class manager is added for this class.
        RemoveOldManagers();
        for (int i = 0; i < 15; i++)
        {
            switch (i)
            {
                case 0:
                    skillList.Add(transform.AddComponent<ShieldSkill>());
                    GetComponent<ShieldSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[0];
                    break;
                case 4:
                    skillList.Add(transform.AddComponent<TurtleSkill>());
                    GetComponent<TurtleSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[1];
                    break;
                case 6:
                    skillList.Add(transform.AddComponent<LifeStealBuff>());
                    GetComponent<LifeStealBuff>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[2];
                    break;
                case 11:
                    skillList.Add(transform.AddComponent<TrapSkill>());
                    GetComponent<TrapSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[3];
                    break;
                case 12:
                    skillList.Add(transform.AddComponent<InvincibleSkill>());
                    GetComponent<InvincibleSkill>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[4];
                    break;
                case 13:
                    skillList.Add(transform.AddComponent<AoeHook>());
                    GetComponent<AoeHook>().thisSprite = SkillsAssets.Instance.abilitiesIconsTank[5];
                    break;
                case 1:
                    skillList.Add(transform.AddComponent<DamageIncreaseSkill>());
                    break;
                case 2:
                    skillList.Add(transform.AddComponent<IncreaseAbilityDamage>());
                    break;
                case 3:
                    skillList.Add(transform.AddComponent<IncreaseExpDropped>());
                    break;
                case 5:
                    skillList.Add(transform.AddComponent<PetDmgIncrease>());
                    break;
                case 7:
                    skillList.Add(transform.AddComponent<IncreaseAnimaMod>());
                    break;
                case 8:
                    skillList.Add(transform.AddComponent<IncreaseGoldIncome>());
                    break;
                case 9:
                    skillList.Add(transform.AddComponent<IncreaseLuck>());
                    break;
                case 10:
                    skillList.Add(transform.AddComponent<IncreasesDefenseSkill>());
                    break;
                case 14:
                    skillList.Add(transform.AddComponent<MoreHealthSkill>());
                    break;
            }
            int upgraded = 0;
            if (LoadedUpgradedCounts.Count > i)
                upgraded = LoadedUpgradedCounts[i];
            skillList[i].SetSkill(i, this, UpgradeButtonUi.GetChild(i).GetComponent<Button>(), upgraded);
        }
    }
    /// <summary>
    /// Removes whichever of the three class managers are attached, so only the one added afterwards
    /// by the calling Start*Class method remains.
    /// </summary>
    private void RemoveOldManagers()
    {
        if (GetComponent<PaladinManager>() != null)
        {
            Destroy(GetComponent<PaladinManager>());
        }
        if (GetComponent<ThornosManager>() != null)
        {
            Destroy(GetComponent<ThornosManager>());
        }
        if (GetComponent<RogueManager>() != null)
        {
            Destroy(GetComponent<RogueManager>());
        }
    }
    private void Update()
    {
        // Outside the trigger no key does anything, and an open tree is not closed here.
        if (!canOpen) { return; }
        if (isActive)
        {
            // While open, only Escape acts, and the early return stops the E branch from running
            // in the same frame.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ChangeSkills(false);
            }
            return;
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            // canOpen is always true at this point, so this opens the tree.
            ChangeSkills(canOpen);
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only the player's collider enables opening; other colliders entering the trigger are
        // ignored.
        if (col.tag == "Player")
        {
            canOpen = true;
            // The prompt is shown whenever the player is in range and is hidden again on exit.
            PressXtoOpen.gameObject.SetActive(canOpen);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Leaving the trigger blocks new input but does not close an already open tree.
            canOpen = false;
            PressXtoOpen.gameObject.SetActive(canOpen);
        }
    }
    public void ChangeSkills(bool active)
    {
        // The intro popup and the reveal of AbilitiesUi happen only on the first opening;
        // openedOnce is saved, so a loaded game does not show them again.
        if (active && !openedOnce)
        {
            AnimationUi.Instance.InitUi("SKILL TREE", "YOU CAN CHOOSE YOUR PLAYSTYLE: SKILL ABILITIES WITH LEFT CLICK, UPGRADE THEM AND GET STRONGER YOU CAN EARN SKILLPOINTS BY LEVELING UP OR KILLING BOSSES!", SlotsAssets.Instance.abilitiesUnlockedUiSprite);
            AbilitiesUi.gameObject.SetActive(true);
            openedOnce = true;
        }
        // Closing also tells SkillsSetManager to close, so both UIs shut together.
        if (!active) { SkillsSetManager.instance.close(); }
        isActive = active;
        // The open prompt is hidden while the tree is open and shown again on close.
        PressXtoOpen.gameObject.SetActive(!active);
        UI.gameObject.SetActive(active);
        // Locks the player's controls while the tree is open and unlocks them on close.
        GameManager.instance.Player.GetComponent<PlayerMovement>().lockAll(active);
    }
    public void LoadData(DataToLoadSave data)
    {
        openedOnce = data.openedOnce;
        // Copies the saved counts before clearing the source list, so the data object no longer
        // holds them and this manager keeps its own list.
        LoadedUpgradedCounts = new List<int>(data.UpgradedCountList);
        data.UpgradedCountList.Clear();
        // Ability positions are restored later by the coroutine; upgrade counts are used by Start.
        StartCoroutine(skillDelay(data));
    }
    IEnumerator skillDelay(DataToLoadSave data)
    {
        // skillList is filled in Start, so the indexing and casts below need Start to have run
        // before this wait ends.
        yield return new WaitForSeconds(.5f);
        // Loops over six entries, so data.AbilityActive must have at least six; an entry of -1
        // leaves that ability unplaced.
        for (int index = 0; index < AbilityActive.Length; index++)
        {
            if (data.AbilityActive[index] != -1)
            {
                InteractableSkill interactableSkill;
                // Maps the array index back to its slot, the reverse of SaveData; for example, a
                // saved value 2 at index 1 hands skillList[4] to SkillsSetManager and then places
                // it at position 2.
                switch (index)
                {
                    case 0:
                        interactableSkill = (InteractableSkill)skillList[0];
                        break;
                    case 1:
                        interactableSkill = (InteractableSkill)skillList[4];
                        break;
                    case 2:
                        interactableSkill = (InteractableSkill)skillList[6];
                        break;
                    case 3:
                        interactableSkill = (InteractableSkill)skillList[11];
                        break;
                    case 4:
                        interactableSkill = (InteractableSkill)skillList[12];
                        break;
                    case 5:
                        interactableSkill = (InteractableSkill)skillList[13];
                        break;
                    default:
                        throw new System.Exception("Couldnt get this skill");
                }
                // SetAbility comes first so that the following SetSkill call places this ability
                // at its saved position.
                SkillsSetManager.instance.SetAbility(interactableSkill);
                SkillsSetManager.instance.SetSkill(data.AbilityActive[index]);
            }
        }
    }
    public void SaveData(ref DataToLoadSave data)
    {
        // Cleared first so the list holds exactly one count per slot, appended below in skillList
        // order, which is the order Start reads them back.
        data.UpgradedCountList.Clear();
        data.openedOnce = openedOnce;
        int i = 0;
        // i follows the list index, so the switch picks out the six ability slots; each must hold
        // an InteractableSkill, or the cast throws.
        foreach (Skill skill in skillList)
        {
            switch (i)
            {
                case 0:
                    // getPosition gives the ability's current position, which skillDelay hands
                    // back to SkillsSetManager.SetSkill on load.
                    AbilityActive[0] = ((InteractableSkill)skill).getPosition();
                    break;
                case 4:
                    AbilityActive[1] = ((InteractableSkill)skill).getPosition();
                    break;
                case 6:
                    AbilityActive[2] = ((InteractableSkill)skill).getPosition();
                    break;
                case 11:
                    AbilityActive[3] = ((InteractableSkill)skill).getPosition();
                    break;
                case 12:
                    AbilityActive[4] = ((InteractableSkill)skill).getPosition();
                    break;
                case 13:
                    AbilityActive[5] = ((InteractableSkill)skill).getPosition();
                    break;
            }
            // Assigns this manager's own array each time rather than a copy, so data.AbilityActive
            // refers to the same array as AbilityActive.
            data.AbilityActive = AbilityActive;
            data.UpgradedCountList.Add(skill.getUpgradedCount());
            i++;
        }
    }

    private void Awake()
    {
        // Marks all six abilities as unplaced, so a save made before any ability has a position
        // stores -1 for each.
        AbilityActive[0] = -1; AbilityActive[1] = -1; AbilityActive[2] = -1; AbilityActive[3] = -1; AbilityActive[4] = -1; AbilityActive[5] = -1;
        // Hides each child of AbilitiesUi at startup.
        foreach (Transform child in AbilitiesUi)
        {
            child.gameObject.SetActive(false);
        }
    }
    public void ResetThis()
    {
        // Destroys the entries that SetInteractableSkill added under AvailableSkill.
        foreach (Transform child in AvailableSkill) { Destroy(child.gameObject); }
        // Every child of AbilitiesUi must carry a UiAbility component, or this GetComponent
        // returns null and the call throws.
        foreach (Transform child in AbilitiesUi)
        {
            child.GetComponent<UiAbility>().ResetThis();
        }
        // Once the ability UI is reset, every skill re-evaluates whether it can be upgraded.
        CheckAll();
    }

    public void StandartStats()
    {
    }
}
