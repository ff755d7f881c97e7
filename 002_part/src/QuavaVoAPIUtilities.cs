using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers that reach the option and news data only through Messenger broadcasts, so every
/// answer depends on which listeners are registered at call time.
/// </summary>
public static class QuavaVoAPIUtilities
{
	public enum InvalidButtonBehavior
	{
		Hide,
		Disable,
	}

	/// <summary>
	/// News cursor shared by all three news calls; the next and previous broadcasts pass it by ref
	/// so their listener can move it.
	/// </summary>
	static int s_CurrentNewsID = 0;

	public static void SetControlAlpha(GameObject Control, int Alpha)
	{
		if (null != Control)
		{
			// Alpha is in 0-255 units and is clamped before conversion, so 300 becomes 255 and -5
			// becomes 0.
			Alpha = Mathf.Clamp(Alpha, Constants.s_MinRGBA, Constants.s_MaxRGBA);

			SpriteRoot[] Sprites = Control.GetComponentsInChildren<SpriteRoot>();
			foreach (SpriteRoot Sprite in Sprites)
			{
				Color TempColor = Sprite.Color;
				TempColor.a = Utilities.ColorRGBAToScalar(Alpha);
				Sprite.SetColor(TempColor);
			}

			SpriteText[] Texts = Control.GetComponentsInChildren<SpriteText>();
			foreach (SpriteText Text in Texts)
			{
				Color TempColor = Text.Color;
				TempColor.a = Utilities.ColorRGBAToScalar(Alpha);
				Text.SetColor(TempColor);
			}
		}
	}

	public static void HideControl(GameObject Control, bool DoHide)
	{
		if (null != Control)
		{
			// deal with sprites inheiriting
			AutoSpriteControlBase[] ASBases = Control.GetComponentsInChildren<AutoSpriteControlBase>();
			foreach (AutoSpriteControlBase ASBase in ASBases)
			{
				ASBase.Hide(DoHide);
			}

			SpriteBase[] SpriteBases = Control.GetComponentsInChildren<SpriteBase>();
			foreach (SpriteBase SpriteBase in SpriteBases)
			{
				SpriteBase.Hide(DoHide);
			}

			// deal with texts inheiriting
			SpriteText[] Texts = Control.GetComponentsInChildren<SpriteText>();
			foreach (SpriteText Text in Texts)
			{
				Text.Hide(DoHide);
			}

			// set alpha to match sprites
			if (DoHide)
				SetControlAlpha(Control, Constants.s_MinRGBA);
			else
				SetControlAlpha(Control, Constants.s_MaxRGBA);
		}
	}

	// saves user data locally and to server
	public static void SaveOptions()
	{
		Messenger.BroadcastToAllListeners("EndAPI:SaveUserOptions");
	}

	// returns true if the option can be found. The option variable will be returned empty if the option doesn't exist.
	public static bool GetOption(int OptionID, out QuavaVoAPIModels.Option Option, out bool HasOption)
	{
		// Outs are cleared first so every return path leaves them defined; an ID of -1 means no
		// option and is never broadcast.
		Option = null;
		HasOption = false;

		if (-1 != OptionID)
		{
			Messenger<int, QuavaVoAPIModels.Option>.BroadcastToAllListeners("EndAPI:GetOption", ref OptionID, ref Option);

			if (null != Option)
			{
				// HasOption is only queried once the option was found, so for an unknown ID it
				// stays false.
				Messenger<int, bool>.BroadcastToAllListeners("EndAPI:HasOption", ref OptionID, ref HasOption);
				return true;
			}
		}

		return false;
	}

	// overload for simple null return
	public static bool GetOption(int OptionID, out QuavaVoAPIModels.Option Option)
	{
		bool HasOption = false;
		return GetOption(OptionID, out Option, out HasOption);
	}

	// returns true if the user has the option. The option variable will be returned with the option data, unless the option doesn't exist (in which case its returned empty).
	public static bool GetHasOption(int OptionID, out QuavaVoAPIModels.Option Option)
	{
		bool HasOption = false;

		if (GetOption(OptionID, out Option, out HasOption)
			&& null != Option && HasOption)
		{
			return true;
		}

		return false;
	}

	// overload for simple boolean return
	public static bool GetHasOption(int OptionID)
	{
		QuavaVoAPIModels.Option Option = null;
		return GetHasOption(OptionID, out Option);
	}

	// returns true if the user has the option, and it passes the conditional check. The option variable will be returned with the option data, unless the option doesn't exist (in which case its returned empty).
	public static bool GetCanUseOption(int OptionID, string ConditionCheckMessage, out QuavaVoAPIModels.Option Option)
	{
		if (!GetHasOption(OptionID, out Option))
		{
			return false;
		}

		// An empty message skips the condition test. bTest is only consulted when the broadcast
		// returns true; otherwise the owned option counts as usable.
		if (ConditionCheckMessage != string.Empty)
		{
			bool bTest = false;
			if (Messenger<bool>.BroadcastToAllListeners(ConditionCheckMessage, ref bTest))
			{
				if (!bTest)
				{
					return false;
				}
			}
		}

		return true;
	}

	// overload for simple boolean return
	public static bool GetCanUseOption(int OptionID, string ConditionCheckMessage)
	{
		QuavaVoAPIModels.Option Option = null;
		return GetCanUseOption(OptionID, ConditionCheckMessage, out Option);
	}

	// call when the user buys an item locally, successfully
	public static void IncrementOptionCount(int OptionID)
	{
		QuavaVoAPIModels.Option Option = null;
		GetOption(OptionID, out Option);

		// Index -1 and the purchased progress value go to the SetOption listeners; Count is read
		// after that broadcast, so OptionCountIncremented gets the count as it stands once those
		// listeners have run.
		int nIndex = -1;
		float fType = QuavaVoAPIModels.UserOption.s_ProgressPurchased;
		Messenger<int, int, float>.BroadcastToAllListeners("EndAPI:SetOption", ref OptionID, ref nIndex, ref fType);

		int Count = Option.UserValues.Count;
		Messenger<int, int>.BroadcastToAllListeners("OptionCountIncremented", ref OptionID, ref Count);
	}

	// call when the user uses an item locally, successfully
	public static void DecrementOptionCount(int OptionID)
	{
		QuavaVoAPIModels.Option Option = null;
		GetOption(OptionID, out Option);

		// Same order as IncrementOptionCount, but the option is marked with the used progress
		// value.
		int nIndex = -1;
		float fType = QuavaVoAPIModels.UserOption.s_ProgressUsed;
		Messenger<int, int, float>.BroadcastToAllListeners("EndAPI:SetOption", ref OptionID, ref nIndex, ref fType);

		int Count = Option.UserValues.Count;
		Messenger<int, int>.BroadcastToAllListeners("OptionCountDecremented", ref OptionID, ref Count);
	}

	// returns a count of all news items, except draft mode
	public static void GetNewsCount(out int NewsCount)
	{
		// The list starts empty, so with no listener the count is 0.
		List<QuavaVoAPIModels.NewsItem> NewsList = new List<QuavaVoAPIModels.NewsItem>();
		Messenger<List<QuavaVoAPIModels.NewsItem>>.BroadcastToAllListeners("EndAPI:GetAllNews", ref NewsList);
		NewsCount = NewsList.Count;
	}

	// gets the data on the CURRENT news item
	public static void GetCurrentNews(out int NewsID, out string NewsSubject, out string NewsBody, out string NewsExtra)
	{
		// A fresh item is passed in, so if no listener fills it the outs carry that item's default
		// fields.
		QuavaVoAPIModels.NewsItem NewsItem = new QuavaVoAPIModels.NewsItem();
		Messenger<int, QuavaVoAPIModels.NewsItem>.BroadcastToAllListeners("EndAPI:GetCurrentNews", ref s_CurrentNewsID, ref NewsItem);

		NewsID = NewsItem.NewsID;
		NewsSubject = NewsItem.Subject;
		NewsBody = NewsItem.Body;
		NewsExtra = NewsItem.Extra;
	}

	// gets the data on the NEXT news item, updates current
	public static void GetNextNews(out int NewsID, out string NewsSubject, out string NewsBody, out string NewsExtra)
	{
		QuavaVoAPIModels.NewsItem NewsItem = new QuavaVoAPIModels.NewsItem();
		Messenger<int, QuavaVoAPIModels.NewsItem>.BroadcastToAllListeners("EndAPI:GetNextNews", ref s_CurrentNewsID, ref NewsItem);
		
		NewsID = NewsItem.NewsID;
		NewsSubject = NewsItem.Subject;
		NewsBody = NewsItem.Body;
		NewsExtra = NewsItem.Extra;
	}

	// gets the data on the PREVIOUS news item, updates current
	public static void GetPreviousNews(out int NewsID, out string NewsSubject, out string NewsBody, out string NewsExtra)
	{
		QuavaVoAPIModels.NewsItem NewsItem = new QuavaVoAPIModels.NewsItem();
		Messenger<int, QuavaVoAPIModels.NewsItem>.BroadcastToAllListeners("EndAPI:GetPreviousNews", ref s_CurrentNewsID, ref NewsItem);

		NewsID = NewsItem.NewsID;
		NewsSubject = NewsItem.Subject;
		NewsBody = NewsItem.Body;
		NewsExtra = NewsItem.Extra;
	}
}
