// Stand-in for the AATKit ad SDK: no banner is shown and no full-screen ad is ever ready.
using UnityEngine;

public class AATKit
{
	private static AATKit instance = null;
	public static AATKit Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AATKit();
			}
			return instance;
		}
	}

	// size in screen pixels of the banner shown at the bottom of the screen: none
	public Vector2 BannerSize
	{
		get { return Vector2.zero; }
	}

	public void addBanners()
	{
	}

	public bool isFullScreanReady()
	{
		return false;
	}

	public void showFullScreen(object sender)
	{
	}
}

public static class AATKitBinding
{
	public static void EnablePromo()
	{
	}

	public static void DisablePromo()
	{
	}

	public static string GetVersion()
	{
		return "0.0 (stand-in)";
	}
}
