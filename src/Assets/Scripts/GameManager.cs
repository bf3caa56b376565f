using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// On the game manager object in the Game scene; Player is the player object, the rest are UI objects of the scene.
public class GameManager : MonoBehaviour
{
    public static GameManager instance { get; private set; }

    public const string saveNameFile = "NameData";
    public const string whichClassFile = "ClassData";

    public const string RogueClassString = "Rogue";
    public const string TankClassString = "Tank";
    public const string PaladinClassString = "Paladin";
    public const string ThornClassString = "Thorn";

    [SerializeField] public Transform Player;
    [SerializeField] public PersonalPlayerChest personalPlayerChest;
    [SerializeField] public UIPlayerInventory UiInventory;
    [SerializeField] public Image InteractESlider;
    [SerializeField] public TextMeshProUGUI shiftModifiableText;
    [SerializeField] public InteractableUi InteractableUi;

    public PlayerStats playerStats;
    public int whichClass; // 1 rogue, 2 tank, 3 paladin, 4 thorn
    public int whichDeath; // handed to HealthBar.OnDeath, 1 while inside the big dungeon

    private PlayerMovement playerMovement;
    private bool canShoot = true;

    private void Awake()
    {
        instance = this;
        playerStats = Player.GetComponent<PlayerStats>();
        playerMovement = Player.GetComponent<PlayerMovement>();
        ReadClass();
    }

    // The class chosen in ChooseAClass, written by ClassSelectManager
    private void ReadClass()
    {
        string path = Path.Combine(Application.persistentDataPath, whichClassFile);
        if (!File.Exists(path)) return;

        string className;
        using (StreamReader reader = new StreamReader(path))
        {
            className = reader.ReadToEnd();
        }
        switch (className)
        {
            case RogueClassString:
                whichClass = 1;
                break;
            case TankClassString:
                whichClass = 2;
                break;
            case PaladinClassString:
                whichClass = 3;
                break;
            case ThornClassString:
                whichClass = 4;
                break;
        }
    }

    // Locks moving, attacking and abilities of the player
    public void lockAll(bool locked)
    {
        playerMovement.lockAll(locked);
    }

    public void LockShoot(bool locked)
    {
        canShoot = !locked;
    }

    public bool getShootLock()
    {
        return canShoot;
    }

    public void destroyAllProjectiles()
    {
        foreach (Transform projectile in EnemyManager.Instance.EnemyProjectilesContainer)
        {
            projectile.gameObject.SetActive(false); // at once: Destroy waits for the frame's end, and a projectile's Update in it would still hit
            Destroy(projectile.gameObject);
        }
    }

    public List<IItemContainer> getIItemContainers()
    {
        List<IItemContainer> containers = new List<IItemContainer>();
        foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>(true))
        {
            if (behaviour is IItemContainer container) containers.Add(container);
        }
        return containers;
    }
}
