/*
 * A scene object that exposes slot sprites through Instance, set in Awake. Inspector data replaces
 * the default array sizes.
 */
using UnityEngine;

public class SlotsAssets : MonoBehaviour
{
    public static SlotsAssets Instance{ get; private set; }
    
    public Sprite[] animaSlotsSprite = new Sprite[6];
    public Sprite[] artifactSlotsSprite = new Sprite[10];
    public Sprite[] upgradeSlotsSprite = new Sprite[10];

    public Sprite abilitiesUnlockedUiSprite;

    private void Awake()
    {
        Instance = this;
    }
}
