using System.IO;
using System.Xml;

/// <summary>
/// Reads an XML reply into the tree that XMLNode walks: each element's child elements are kept by
/// tag name in an XMLNodeList, attributes as "@name" and text as "_text".
/// </summary>
public class XMLParser
{
	public XMLNode Parse(string content)
	{
		var document = new XmlDocument();
		document.Load(new StringReader(content));
		var root = new XMLNode();
		Add(root, document.DocumentElement);
		return root;
	}

	private void Add(XMLNode parent, XmlElement element)
	{
		var node = new XMLNode();
		foreach (XmlAttribute attribute in element.Attributes)
			node["@" + attribute.Name] = attribute.Value;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement childElement)
				Add(node, childElement);
			else if (child is XmlText || child is XmlCDataSection)
				node["_text"] = (node["_text"] as string) + child.Value;
		}
		if (!(parent[element.Name] is XMLNodeList list))
			parent[element.Name] = list = new XMLNodeList();
		list.Push(node);
	}
}
