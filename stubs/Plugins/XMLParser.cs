// Replaces the outside XML parser the game used, over System.Xml. Paths are segments separated by
// '>': an element name and an index in turn, then a last name ("ArrayOfNews>0>news"), where the
// last name "_text" means the text of the element reached ("id>0>_text").
using System.Collections.Generic;
using System.Xml;

public class XMLParser
{
	/// <summary>
	/// The node of the whole document, or null for text that is not XML.
	/// </summary>
	public XMLNode Parse(string Text)
	{
		if (string.IsNullOrEmpty(Text))
			return null;
		XmlDocument Document = new XmlDocument();
		try
		{
			Document.LoadXml(Text);
		}
		catch (XmlException)
		{
			return null;
		}
		return new XMLNode(Document);
	}
}

public class XMLNode
{
	private XmlNode m_Node;

	public XMLNode(XmlNode Node)
	{
		m_Node = Node;
	}

	/// <summary>
	/// The elements the path names, or null when it names none.
	/// </summary>
	public XMLNodeList GetNodeList(string Path)
	{
		string[] Parts = Path.Split('>');
		XmlNode Parent = Walk(Parts);
		if (Parent == null)
			return null;
		List<XmlNode> Found = Children(Parent, Parts[Parts.Length - 1]);
		return Found.Count > 0 ? new XMLNodeList(Found) : null;
	}

	/// <summary>
	/// The text the path names, or null when it names none.
	/// </summary>
	public string GetValue(string Path)
	{
		string[] Parts = Path.Split('>');
		XmlNode Node = Walk(Parts);
		if (Node == null || Parts[Parts.Length - 1] != "_text")
			return null;
		return Node.InnerText;
	}

	/// <summary>
	/// The text as a number; 0 when missing or not a number.
	/// </summary>
	public int GetValueAsInt(string Path)
	{
		int Value;
		int.TryParse(GetValue(Path), out Value);
		return Value;
	}

	/// <summary>
	/// Follows the name and index pairs before the last segment.
	/// </summary>
	private XmlNode Walk(string[] Parts)
	{
		XmlNode Current = m_Node;
		for (int i = 0; i + 1 < Parts.Length; i += 2)
		{
			List<XmlNode> Found = Children(Current, Parts[i]);
			int Index = int.Parse(Parts[i + 1]);
			if (Index >= Found.Count)
				return null;
			Current = Found[Index];
		}
		return Current;
	}

	private static List<XmlNode> Children(XmlNode Parent, string Name)
	{
		List<XmlNode> Found = new List<XmlNode>();
		foreach (XmlNode Child in Parent.ChildNodes)
		{
			if (Child.NodeType == XmlNodeType.Element && Child.Name == Name)
				Found.Add(Child);
		}
		return Found;
	}
}

public class XMLNodeList
{
	private List<XmlNode> m_Nodes;

	public XMLNodeList(List<XmlNode> Nodes)
	{
		m_Nodes = Nodes;
	}

	public int Count
	{
		get { return m_Nodes.Count; }
	}

	/// <summary>
	/// An XMLNode; the callers cast it.
	/// </summary>
	public object this[int Index]
	{
		get { return new XMLNode(m_Nodes[Index]); }
	}
}
