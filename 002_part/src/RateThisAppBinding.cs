/*
 * Wraps five native rating functions linked into the iOS player through "__Internal". Each public
 * method forwards its arguments to the matching extern only when Application.platform is
 * IPhonePlayer. On every other platform the calls do nothing and the native symbols are never
 * reached.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class RateThisAppBinding
{
	/// <summary>
	/// Resolved from the app's own statically linked native code, so these exist only in iOS
	/// builds.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _SetRatePreferences(string AppID, string Device, float TimeBeforeRating);

	[DllImport("__Internal")]
	private static extern void _SetRateUrl(string RateUrl);

	[DllImport("__Internal")]
	private static extern void _SetRateMessage(string Title, string Message);

	[DllImport("__Internal")]
	private static extern void _CheckAndPopupRating();

	[DllImport("__Internal")]
	private static extern void _ForcePopupRating();

	public static void SetRatePreferences(string AppID, string Device, float TimeBeforeRating)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RateThisAppBinding._SetRatePreferences(AppID, Device, TimeBeforeRating);
		}
	}

	public static void SetRateUrl(string RateUrl)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RateThisAppBinding._SetRateUrl(RateUrl);
		}
	}

	public static void SetRateMessage(string Title, string Message)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RateThisAppBinding._SetRateMessage(Title, Message);
		}
	}

	public static void CheckAndPopupRating()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RateThisAppBinding._CheckAndPopupRating();
		}
	}

	public static void ForcePopupRating()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RateThisAppBinding._ForcePopupRating();
		}
	}
}
