using UnityEngine;

/// <summary>
/// The player's saved data as GameState hands it out.
/// </summary>
public class Profile
{
    /// <summary>
    /// One local high score: the name it was set under, the score, and index, the player's rank
    /// (level) at the time, which picks its rank picture. Renaming it is saved at once.
    /// </summary>
    public class LeaderboardEntry
    {
        public long score;
        public int index;

        private string m_name;
        private string m_nameKey;       // GameState key the name is stored under

        public LeaderboardEntry(string name, long score, int index, string nameKey)
        {
            m_name = name;
            this.score = score;
            this.index = index;
            m_nameKey = nameKey;
        }

        public string name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                GameState.SetString(m_nameKey, value);
            }
        }
    }
}
