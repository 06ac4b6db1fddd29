/// <summary>
/// An achievement on the social platform, known by its platform id.
/// </summary>
public class SocialAchievement
{
    private string m_id;

    public SocialAchievement(string id)
    {
        m_id = id;
    }

    public string Id { get { return m_id; } }

    /// <summary>
    /// Releases what the platform loaded for this achievement. Off-device nothing is loaded.
    /// </summary>
    public void Unload()
    {
    }
}
