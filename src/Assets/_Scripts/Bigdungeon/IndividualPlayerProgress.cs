using UnityEngine;

// On the GameManager object.
// How far the player has come, read from PlayerStats when asked: the ritual's goal and loot, the skeleton companion's damage
public class IndividualPlayerProgress : MonoBehaviour
{
    public static IndividualPlayerProgress Instance { get; private set; }

    public class Progress
    {
        public int Damage; //damage stat
        public int Health; //max health
        public int Exp; //exp toward the next level
        public int Gold;
        public int otherStats; //level
    }

    public Progress currentProgress => GameManager.instance.playerStats.GetProgress();

    private void Awake()
    {
        Instance = this;
    }
}
