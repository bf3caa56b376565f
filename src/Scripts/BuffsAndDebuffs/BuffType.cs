/// <summary>
/// The int value of each entry indexes BuffsManager.buffSprites, so the order of the entries must
/// match the sprites.
/// </summary>
public enum BuffType
{
    Damage,
    Shield,
    Heal,
    Immortal,
    Thorn,
    Movementspeed,
    Lifesteal,
}
