// Stops its timers and actions while the game is in options mode (InOptionsModeManager)
public interface IPausable
{
    void OnPause();
    void OnContinue();
}
