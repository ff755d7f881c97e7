using System;
using System.Collections.Generic;

// Reads the store's option catalogue. The feed is XML shaped like the news feed:
//   <ArrayOfOption>
//     <option>
//       <id>12</id> <title>..</title> <description>..</description> <type>gear</type>
//       <cost>0</cost> <costbang>500</costbang> <rewardbang>0</rewardbang>
//       <isrepeatable>true</isrepeatable> <available>true</available>
//     </option> ...
//   </ArrayOfOption>
// cost is in cents of real money, costbang the price in nuts, rewardbang the nuts a nut pack
// gives (a nut pack has a cost and a rewardbang). type is kept as written; GoodiesItem compares
// it with "gear" (an upgrade) and "outfit".
// A missing number reads as 0, a missing isrepeatable as false, a missing available as true.
public class PlayerOptionParser
{
	public class Option
	{
		public int OptionID;
		public string Title;
		public string Description;
		public string Type;
		public int Cost;
		public int CostBang;
		public int RewardBang;
		public bool IsRepeatable;
		public bool Available;
	}

	/// <summary>
	/// The options by id. With Strict (both callers), text that is not such a feed or a number that
	/// does not read throws a FormatException, whose message the callers report; without it, such
	/// text gives null and such a number reads as 0. A feed with no option gives an empty table.
	/// </summary>
	public static Dictionary<int, Option> ParseOptions(string Text, bool Strict)
	{
		XMLNode Root = new XMLParser().Parse(Text);
		if (null == Root || null == Root.GetNodeList("ArrayOfOption"))
		{
			if (Strict)
				throw new FormatException("Not a store feed.");
			return null;
		}

		Dictionary<int, Option> Options = new Dictionary<int, Option>();
		XMLNodeList OptionNodes = Root.GetNodeList("ArrayOfOption>0>option");
		for (int i = 0; null != OptionNodes && i < OptionNodes.Count; ++i)
		{
			XMLNode Node = (XMLNode)OptionNodes[i];
			Option Opt = new Option();
			Opt.OptionID = ReadInt(Node, "id", Strict);
			Opt.Title = Node.GetValue("title>0>_text");
			Opt.Description = Node.GetValue("description>0>_text");
			Opt.Type = Node.GetValue("type>0>_text");
			Opt.Cost = ReadInt(Node, "cost", Strict);
			Opt.CostBang = ReadInt(Node, "costbang", Strict);
			Opt.RewardBang = ReadInt(Node, "rewardbang", Strict);
			Opt.IsRepeatable = ReadBool(Node, "isrepeatable", false);
			Opt.Available = ReadBool(Node, "available", true);
			Options[Opt.OptionID] = Opt;
		}
		return Options;
	}

	private static int ReadInt(XMLNode Node, string Name, bool Strict)
	{
		string Text = Node.GetValue(Name + ">0>_text");
		if (null == Text)
			return 0;
		int Value;
		if (!int.TryParse(Text.Trim(), out Value) && Strict)
			throw new FormatException("Option " + Name + " is not a number: " + Text);
		return Value;
	}

	private static bool ReadBool(XMLNode Node, string Name, bool Missing)
	{
		string Text = Node.GetValue(Name + ">0>_text");
		if (null == Text)
			return Missing;
		Text = Text.Trim().ToLowerInvariant();
		return Text == "true" || Text == "1";
	}
}
