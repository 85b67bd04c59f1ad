using System;
using UnityEngine;

/// <summary>
/// Sold themes on this desktop build are Steam DLC: there is no store inside the game, the DLC is
/// bought in Steam and unlocks its theme only while Steam reports it installed. Nothing is stored:
/// Steam is asked each time.
/// </summary>
public static class InAppPurchaseManager
{
	// Only the beach theme is sold (see LevelManager.IsLockedContent).
	const string beachTheme = "Beach";

	// Placeholder: replace it with the AppID Steam assigns to the beach DLC, like the game's own
	// AppID in SteamManager.
	public const int beachDlcAppId = 1;

	static Action<string> onPurchaseSucceeded;
	static Action<string> onPurchaseFailed;

	// Steam has no in-game purchasing to initialise, so the purchase panel shows its Steam state.
	public static bool purchasingAvailable { get { return false; } }
	public static bool purchasingInitialised { get { return false; } }
	public static bool purchasingInitialising { get { return false; } }

	// Steam has no store to initialise, so nothing is ever reported to these callbacks.
	public static void RegisterInitialiseEvent(Action<string> callback, bool register)
	{
	}

	/// <summary>
	/// The callbacks receive a result string; BuyIAP and RestoreIAP each call one of them.
	/// </summary>
	public static void RegisterPurchaseEvents(Action<string> onSuccess, Action<string> onFailure, bool register)
	{
		if (register)
		{
			onPurchaseSucceeded += onSuccess;
			onPurchaseFailed += onFailure;
		}
		else
		{
			onPurchaseSucceeded -= onSuccess;
			onPurchaseFailed -= onFailure;
		}
	}

	/// <summary>
	/// Steam shows the DLC's price in its own store only; empty means unknown.
	/// </summary>
	public static string GetIAPPrice(string theme)
	{
		return string.Empty;
	}

	/// <summary>
	/// A DLC can't be bought from inside the game, so buying fails and points to Steam.
	/// </summary>
	public static void BuyIAP(string theme)
	{
		if (onPurchaseFailed != null)
			onPurchaseFailed("Purchasing unavailable: " + theme + " is sold as DLC on Steam");
	}

	public static void RestoreIAP(string theme)
	{
		if (IsDlcInstalled(theme))
		{
			if (onPurchaseSucceeded != null)
				onPurchaseSucceeded("Restored " + theme);
		}
		else if (onPurchaseFailed != null)
			onPurchaseFailed("No purchases found");
	}

	// Nothing is stored: Steam owns the purchases.
	public static void RemoveAllSavedInAppPurchasesForTesting()
	{
	}

	public static bool IsThemeUnlocked(string theme)
	{
		return IsDlcInstalled(theme);
	}

	static bool IsDlcInstalled(string theme)
	{
		return theme == beachTheme && SteamManager.IsDlcInstalled(beachDlcAppId);
	}
}
