/// <summary>
/// The build's version name and version code.
/// </summary>
public static class AppVersion
{
    private const string m_versionName = "1.0.0";
    private const int m_versionCode = 1;

    public static string Get()
    {
        return m_versionName;
    }

    public static int GetVersionCode()
    {
        return m_versionCode;
    }
}
