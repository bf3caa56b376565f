using UnityEngine;
using UnityEngine.UI;

// On the buffs bar of the Game scene's UI: the buffs show there as icons.
public class BuffsManager : MonoBehaviour
{
    public static BuffsManager Instance { get; private set; }

    [SerializeField] private Transform buffPf; // has a Buff and an Image
    [SerializeField] private Transform buffsContainer;
    [SerializeField] private Sprite[] buffSprites = new Sprite[7]; // one per BuffType, in its order

    private void Awake()
    {
        Instance = this;
        Buff.expired += RemoveBuffs;
    }

    private void OnDestroy()
    {
        Buff.expired -= RemoveBuffs;
    }

    public void InitBuff(BuffType type, int seconds)
    {
        Transform buff = Instantiate(buffPf, buffsContainer);
        buff.GetComponent<Image>().sprite = buffSprites[(int)type];
        buff.GetComponent<Buff>().SetBuff(new BuffInformation(type, seconds));
    }

    // The buff takes its effects back when destroyed
    public void RemoveBuffs(Buff buff)
    {
        Destroy(buff.gameObject);
    }
}
