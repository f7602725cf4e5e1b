// Stand-in for Mono's small XML parser (Mono.Xml.SecurityParser): reads XML text through System.Xml into a System.Security.SecurityElement tree.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
	public class SecurityParser
	{
		private SecurityElement mRoot;

		/// <summary>Parses the text; a malformed text throws XmlException.</summary>
		public void LoadXml(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			mRoot = ToElement(document.DocumentElement);
		}

		/// <summary>The root element: attributes by name, child elements in Children (null when there are none), text in Text.</summary>
		public SecurityElement ToXml()
		{
			return mRoot;
		}

		private static SecurityElement ToElement(XmlElement node)
		{
			SecurityElement element = new SecurityElement(node.Name);
			foreach (XmlAttribute attribute in node.Attributes)
			{
				element.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
			}
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement)
				{
					element.AddChild(ToElement((XmlElement)child));
				}
				else if (child is XmlText || child is XmlCDataSection)
				{
					element.Text = SecurityElement.Escape(child.Value);
				}
			}
			return element;
		}
	}
}
