/*
 * Connects game code to the current Android activity through AndroidJavaObject calls and passes
 * purchase results back to subscribers. Awake registers the singleton and looks up the activity.
 * Each query checks IsAndroidAvaible and returns a fixed default when no activity is held.
 * DoNormerix1Purchase sets a busy flag, which onSuccess, onFailed and onCanceled clear before each
 * invokes its matching delegate, if one is assigned. Active-code results arrive through
 * onActiveCodeCallBack, which unlocks items and saves game state.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public class Normerix1Manager : MonoBehaviour
{
	public AndroidJavaObject mainActivity;

	public delegate void OnPurchaseSuccessEvent(string payid);
	public delegate void OnPurchaseFailedEvent(string payid);
	public delegate void OnPurchaseCanceledEvent(string payid);

	/// <summary>
	/// These are single-cast slots: assigning one replaces any earlier handler. A null slot drops
	/// the result, and only the success path logs that.
	/// </summary>
	public OnPurchaseSuccessEvent onPurchaseSuccess;
	public OnPurchaseFailedEvent onPurchaseFailed;
	public OnPurchaseCanceledEvent onPurchaseCanceled;

	/// <summary>
	/// Set by the most recent Awake and null before it, so callers of Instance must run after that
	/// Awake.
	/// </summary>
	private static Normerix1Manager s_instance = null;
	
	public static Normerix1Manager Instance
    {
        get { return s_instance; }
    }

    public static bool IsInstantiated
    {
		get { return s_instance != null; }
    }

    public bool IsAndroidAvaible
    {
        get { return mainActivity != null; }
    }

	public void initAndroidClass()
	{
		AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		if( unityPlayerClass != null) 
		{
			mainActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	public void TestPrint()
	{
		if (IsAndroidAvaible) 
		{
			mainActivity.Call("testPrint","xxxxxx Unityyyyy calll java");
		}
	}

	void Start () 
	{
	}
	
	void Awake()
	{
		// Keeps this object, and with it the singleton and its assigned delegates, alive across
		// scene loads.
		DontDestroyOnLoad(transform.gameObject);
		
		s_instance = this;
		initAndroidClass();
    }


	/**
	 * ActiveCode
	 ***/
	public bool NeedShowActiveCode()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("isShowActiveCode");
		}
		// Without an activity, the active-code, more-game, ads and sound-state queries default to
		// true, while exit-game and sound sync default to false.
		return true;
	}
	public void DoShowActiveCodeDialog()
	{

		if (IsAndroidAvaible) 
		{
			mainActivity.Call("showActiveCodeDialog");
		}
	}
	public bool IsActiveCodeSuccess()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("isActiveCodeSuccess");
		}
		return true;
	}

	
	public bool NeedShowMoreGame()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("needShowMoreGame");
		}
		return true;
	}
	public void DoShowMoreGame()
	{
		if (IsAndroidAvaible) 
		{
			mainActivity.Call("doShowMoreGame");
		}
	}

	public bool NeedShowAds()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("needShowAds");
		}
		return true;
	}
	public void DoShowShowAds()
	{
		if (IsAndroidAvaible) 
		{
			mainActivity.Call("doShowShowAds");
		}
	}

	public bool NeedShowExitGame()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("needShowExitGame");
		}
		return false;
	}
	public void DoShowExitGame()
	{
		if (IsAndroidAvaible) 
		{
			mainActivity.Call("doShowExitGame");
		}
	}

	public bool NeedSynchronizedSound()
	{
		if (IsAndroidAvaible) 
		{
			// Any exception from this call, such as a Java method that does not exist, is logged
			// and treated as false.
			try
			{
				return mainActivity.Call<bool>("needSynchronizedSound");
			}
			catch ( Exception e)
			{
				Debug.Log("NeedSynchronizedSound no method ," + e);
				return false;
			}
		}
		return false;
	}
	public void DoSynchronizedSound()
	{
		if (IsInstantiated) 
		{
			if( NeedSynchronizedSound())
			{
				// Music and sound effects both follow the single SDK flag. For example, when
				// isSdkSoundOn returns false, both are turned off.
				bool soundOn = IsSdkSoundOn();

				if( soundOn == true )
				{
					SoundManager.Instance.MusicEnabled = true;
        			SoundManager.Instance.SFXEnabled = true;
				}
				else
				{
					SoundManager.Instance.MusicEnabled = false;
        			SoundManager.Instance.SFXEnabled = false;
				}
			}
		}
	}

	public bool IsSdkSoundOn()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<bool>("isSdkSoundOn");
		}
		return true;
	}

	public string GetSdkValueWithKey(string key)
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<string>("getSdkValueWithKey",key);
		}
		return string.Empty;
	}

	public string GetChannelName()
	{
		if (IsAndroidAvaible) 
		{
			return mainActivity.Call<string>("getChannelName");
		}
		return string.Empty;
	}

	/// <summary>
	/// While this flag is true, DoNormerix1Purchase returns without calling Java. Only onSuccess,
	/// onFailed and onCanceled reset it.
	/// </summary>
	bool isDoingBilling = false;
	public void DoNormerix1Purchase( string id )
	{
		if (isDoingBilling)
		{
			return;
		}
		isDoingBilling = true;

		if (IsAndroidAvaible) 
		{
			mainActivity.Call("purchase", id);
		}
	}
	/// <summary>
	/// Simulates a purchase result. It waits in 0.1-second WaitForSeconds steps until more than
	/// time seconds have been counted, then reports success or failure for id, which also clears
	/// the busy flag.
	/// </summary>
	IEnumerator DubugPurchase(float time, bool result, string id)
	{
		float timeStep = 0.1f; 
		float timeForRequest = 0.0f; 

		while (timeForRequest <= time)
		{ 
			timeForRequest += timeStep; 
			yield return new WaitForSeconds(timeStep); 
		}

		if (result) 
		{
			onSuccess(id);
		}
		else
		{
			onFailed(id);
		}
		yield break;
	}

	/// <summary>
	/// The busy flag is cleared before handlers run, so a handler can start another purchase.
	/// </summary>
	public void onSuccess( string payid)
	{
		isDoingBilling = false;
		if ( onPurchaseSuccess != null)
		{
			onPurchaseSuccess(payid);
		}
		else
		{
			Debug.Log ("xxx Normerix1Manager onSuccess,null");
		}
	}
	public void onFailed( string payid)
	{
		isDoingBilling = false;
		if ( onPurchaseFailed != null)
		{
			onPurchaseFailed(payid);
		}
	}
	public void onCanceled( string payid)
	{
		isDoingBilling = false;
		if ( onPurchaseCanceled != null)
		{
			onPurchaseCanceled(payid);
		}
	}
	
	public void SendUmengEventGem( int gemNumber )
	{
		if (IsAndroidAvaible) 
		{
			mainActivity.Call("sendUmengEventGem",gemNumber);
		}
	}

	public bool GetProductActive( string payid )
	{
		try
		{
			// This method has no IsAndroidAvaible check. With a null activity the call throws, and
			// the catch returns true, as it does for any other exception.
			return mainActivity.Call<bool>("getProductActive", payid);
		}
		catch ( Exception e)
		{
			Debug.Log("GetProductActive no method ," + e);

			return true;
		}
	}
	
    public void onActiveCodeCallBack (string success)
    {
		// Only the exact string "true" counts; any other value changes nothing.
		if (success.Equals ("true")) 
		{
			ItemSet set = ItemManager.Instance.GetItemSet ("hideitem");
			
			// Each still-locked Item_ActiveCode in the "hideitem" set has Activate called before
			// it is marked unlocked.
			foreach (Item item in set.items) 
			{
				if(item is Item_ActiveCode)
				{
					if(!item.Unlocked)
					{
						(item as Item_ActiveCode).Activate();
						(item as Item_ActiveCode).Unlocked = true;
					}

				}
			}
			// Hides the first active ActiveCodeButton found in the scene, if there is one.
			ActiveCodeButton bt  = FindObjectOfType (typeof(ActiveCodeButton)) as ActiveCodeButton;
			if (bt != null)
			{
				bt.gameObject.SetActive(false);
			}
			// Records the redemption under this key and saves game state, so the unlock persists.
			GameState.SetString ("hasGetAcitveCode", "done");
			GameState.Save ();
		}
    }
}
