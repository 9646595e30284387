// Stand-in for NanoXML (TObject.Shared), the small XML reader the game ships: the members the scripts use, parsing handed on to System.Xml.
using System.Collections.Generic;
using System.Xml;

namespace TObject.Shared
{
	public class NanoXMLDocument
	{
		public NanoXMLNode RootNode { get; private set; }

		public NanoXMLDocument(string xmlString)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xmlString);
			RootNode = new NanoXMLNode(document.DocumentElement);
		}
	}

	public class NanoXMLNode
	{
		private readonly XmlElement element;
		private readonly List<NanoXMLNode> subNodes = new List<NanoXMLNode>();

		public NanoXMLNode(XmlElement element)
		{
			this.element = element;
			foreach (XmlNode child in element.ChildNodes)
			{
				if (child is XmlElement)
				{
					subNodes.Add(new NanoXMLNode((XmlElement)child));
				}
			}
		}

		public string Value
		{
			get { return element.InnerText; }
		}

		public IEnumerable<NanoXMLNode> SubNodes
		{
			get { return subNodes; }
		}

		// the first child element with that name, or null
		public NanoXMLNode this[string nodeName]
		{
			get
			{
				foreach (NanoXMLNode node in subNodes)
				{
					if (node.element.Name == nodeName)
					{
						return node;
					}
				}
				return null;
			}
		}

		// null when the element has no such attribute
		public NanoXMLAttribute GetAttribute(string name)
		{
			XmlAttribute attribute = element.Attributes[name];
			return attribute == null ? null : new NanoXMLAttribute(attribute.Value);
		}
	}

	public class NanoXMLAttribute
	{
		public string Value { get; private set; }

		public NanoXMLAttribute(string value)
		{
			Value = value;
		}
	}
}
