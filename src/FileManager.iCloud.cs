/*
 * Extends FileManager_Local without adding anything beyond an empty constructor.
 */
using MiniJSON;
using RSG;

public class FileManager_iCloud : FileManager_Local
{
	public FileManager_iCloud()
	{
	}
}
