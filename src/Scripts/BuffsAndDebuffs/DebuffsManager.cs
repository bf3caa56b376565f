using UnityEngine;

// On the DebuffsManager object in the Game scene.
// Shows a debuff's icon on the entity that has it, until the debuff decays.
public class DebuffsManager : MonoBehaviour
{
    public static DebuffsManager instance { get; private set; }

    public const int debuffsCount = 4; // 0 fire, 1 fatigue, 2 bleed, 3 the death
    public const int GlobalDebuffTimer = 5; // seconds a debuff lasts

    [SerializeField] private Transform[] debuffsPf = new Transform[debuffsCount]; // one icon per debuff

    private void Awake()
    {
        instance = this;
        EnemyHealthBar.onDecay += RemoveDebuff;
        BigDungeonEnemy.onDecay += RemoveDebuff;
    }

    private void OnDestroy()
    {
        EnemyHealthBar.onDecay -= RemoveDebuff;
        BigDungeonEnemy.onDecay -= RemoveDebuff;
    }

    public void InitDebuff(Transform entity, int whichDebuff)
    {
        if (entity.Find(getName(whichDebuff)) != null) return; // already shown, the debuff was only renewed
        Transform icon = Instantiate(debuffsPf[whichDebuff], entity);
        icon.name = getName(whichDebuff);
        icon.localPosition = new Vector3(-0.09f + 0.06f * whichDebuff, 0.15f, 0);
    }

    private void RemoveDebuff(int whichDebuff, Transform entity)
    {
        Transform icon = entity.Find(getName(whichDebuff));
        if (icon != null) Destroy(icon.gameObject);
    }

    private string getName(int whichDebuff)
    {
        return "Debuff" + whichDebuff;
    }
}
