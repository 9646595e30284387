using UnityEngine;
using System;
using System.Collections.Generic;

// helper class
public class UnityWebViewPluginBindings : MonoBehaviour
{
	public const string KEY_SP_SUCCESS          = "BubbleShooter.Key.Rate.Success";
	const string        KEY_SP_TRIES            = "BubbleShooter.Key.Rate.Tries";
	const string        KEY_SP_NOTIFICATION_TRIES   = "BubbleShooter.Key.Notification.Tries";
	const string        KEY_SP_NOTIFICATION_DATE    = "BubbleShooter.Key.Notification.Date";

	static Queue<Action>        notificationsQueue;
	public static GameObject    delegateGameObject;

	static UnityWebViewPluginBindings instance;
	public static UnityWebViewPluginBindings Instance
	{
		get { return instance; }
	}
		
	#if UNITY_ANDROID
	private static AndroidJavaObject _plugin = null;
	#endif
	
	// BINDINGS:
	
	#region MonoBehaviour metods
	
	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy( this.gameObject );
			return;
		}
		else
		{
			instance = this;
		}
		
		notificationsQueue = new Queue<Action>();
		
		delegateGameObject = this.gameObject;
		DontDestroyOnLoad( this.gameObject );
	}
	#if UNITY_ANDROID
	// Use this for initialization
	void Start()
	{ 
		// do not initialize the plugin, if not android
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin !=null)
			return;
		
		using(AndroidJavaClass pluginClass = new AndroidJavaClass("com.lornetia.unitysimple.UnitySimple"))
		{
			int width  = (int)(Screen.currentResolution.width *0.8f);
			int height = (int)(Screen.currentResolution.height *0.8f);
			int x      = (int)((Screen.currentResolution.width-width)/2f);
			int y      = (int)( (Screen.currentResolution.height-height)/2f);
			
			// get the static obj
			_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
			
			// init the plugin
			_plugin.Call("init", x,y,width, height);
		}
	}
	#else
	void Start()
	{ 
		
	}
	#endif
	
	
	// queue
	void Update()
	{
		lock (notificationsQueue)
		{
			foreach(Action call in notificationsQueue)
			{
				call();
			}
			notificationsQueue.Clear();		
		}
	}
	
	#endregion
	
	#region event handlers
	
	static void SendUnityEvent( string eventString, string arg)
	{
		lock (notificationsQueue)
		{
			notificationsQueue.Enqueue( 
			                           () =>
			                           {
				if( delegateGameObject != null)
					delegateGameObject.SendMessage( eventString,  arg);
			});
		}
	}
	#endregion
	
	
	public void SaveRTGSuccess( string args)
	{
		Debug.Log("SAVED!");
		PlayerPrefs.SetInt(KEY_SP_SUCCESS,           1);
		PlayerPrefs.Save();
	}
	
	public bool isLite()
	{
		return true;
	}

	public void flurryLogEvent( string eventname, string key, string value)
	{
		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;

		if(_plugin == null)
			return;
		
		_plugin.Call("flurryLogEvent", eventname, key, value);
		
		#else
		#endif
	}

	public void showFbShare( string url, string title, string description)
	{
		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;
		
		_plugin.Call("showFbShare", url, title, description);
		
		#else
		#endif
	}
	
	public void showHelp()
	{
		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;
		
		_plugin.Call("showHelp");
		
		#else
		#endif
	}
	
	public void showAbout()
	{
		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;
		
		_plugin.Call("showAbout", AATKitBinding.GetVersion());
		
		#else
		#endif
	}
	
	public void rateThisGame()
	{		
		if(tryToRate()) 
		{		
			#if UNITY_ANDROID
			// do not show the plugin , if not android
			if( Application.platform != RuntimePlatform.Android)
				return;
			
			if(_plugin == null)
				return;
			
			// call the rate now view
			_plugin.Call("showRTGDialog");
			
			#else
			#endif
		}
	}
	
	void OnRTGDialogOk()
	{
		rateNow();
	}
	
	// check the status of the attempts so that we do not display too many dialogs
	public bool tryToRate()
	{
		// firsttime?
		if(!PlayerPrefs.HasKey(KEY_SP_SUCCESS))
		{
			PlayerPrefs.SetInt(KEY_SP_SUCCESS, 0);
			PlayerPrefs.SetInt(KEY_SP_TRIES, 0);
			PlayerPrefs.Save();
		}

		// if we did save already 
		if(PlayerPrefs.GetInt(KEY_SP_SUCCESS)==1)
		{
			return false;
		}

		int tries = PlayerPrefs.GetInt(KEY_SP_TRIES,0);
		tries ++;

		PlayerPrefs.SetInt(KEY_SP_TRIES,tries);
		PlayerPrefs.Save();

		// conditions to show the rate this app page
		if(tries == 3 || tries==8 || tries==15)
		{
			return true;
		}

		return false;
	}
	
	// on rate now this game
	public void rateNow()
	{
		// send  success
		SendUnityEvent("SaveRTGSuccess", string.Empty);


		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;

		// call the rate now view
		_plugin.Call("rateNow");

		#else
		#endif

		
	}
	
	// show the facebook page
	public void showFb()
	{
		Debug.Log("UNITY: showFb");

		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;
		
		_plugin.Call("showFb");
		
		#else
		#endif

	}

	// open the feedback view
	public void sendFeedback()
	{
		Debug.Log("UNITY: send feedback");
		
		#if UNITY_ANDROID
		// do not show the plugin , if not android
		if( Application.platform != RuntimePlatform.Android)
			return;
		
		if(_plugin == null)
			return;
		
		_plugin.Call("sendFeedback", AATKitBinding.GetVersion() );
		
		#else
		#endif
		
	}

}
