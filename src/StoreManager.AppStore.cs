/*
 * Extends StoreManager_None with only an empty constructor; all behaviour is inherited.
 */
using UnityEngine;


using RSG;

public class StoreManager_AppStore : StoreManager_None
{
	public StoreManager_AppStore()
	{
	}
}
