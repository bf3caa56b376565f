// An entity that takes debuffs (0 fire, 1 fatigue, 2 bleed, 3 the death): each ticks its damage once a second for its time.
public interface IDebuffable
{
    void SetDebuff(int time, int dmg, int whichDebuff);
    bool HasFlameDebuff();
}
