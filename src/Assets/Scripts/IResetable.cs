// Goes back to its starting state when the player resets the game (ResetNpc)
public interface IResetable
{
    void ResetThis();
    void StandartStats();
}
