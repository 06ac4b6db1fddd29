/// <summary>
/// Save files kept on the device itself; FileManager_iCloud builds on it.
/// </summary>
public class FileManager_Local
{
}
