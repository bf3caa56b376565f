// Marks the enemy kinds of the dungeon (SkeletonEnemy, ShadowEnemy, NoInputEnemy); what they share lives in Enemy.
public interface IEnemy
{
}
