/*
 * Stores application settings in an in-memory XML document, as blocks under the root, each holding
 * named items whose text lives in a value attribute. The constructor loads the file or an empty
 * root, GetNamedValue and SetNamedValue find or create block and item by name, and only Save
 * writes changes back to the file.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace yCommon
{
	/// <summary>
	/// Summary description for XMLAppSettings.
	/// </summary>
	public class yXMLAppSettings
	{
		private string m_strFileName;
		private XmlDocument m_XmlDoc = null;


		protected static string STR_DEFAULT_XML = "<?xml version=\"1.0\" encoding=\"windows-1251\"?>"+
			"<settings>"+
			"</settings>";
		private yXMLAppSettings()
		{}
		public yXMLAppSettings(string strFileName)
		{
			m_strFileName = strFileName;
			m_XmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities named by the file are not fetched.
			m_XmlDoc.XmlResolver = null;
			if (File.Exists(strFileName))
			{
				// Any load failure, such as malformed XML, silently falls back to empty settings,
				// and the next Save replaces the bad file.
				try
				{
					m_XmlDoc.Load(strFileName);
				}
                catch
				{
					m_XmlDoc.LoadXml(STR_DEFAULT_XML);
				}
			}
			else
			{
				m_XmlDoc.LoadXml(STR_DEFAULT_XML);
			}
		}
		/// <summary>
		/// Returns "" when the block or item is missing. The loops do not stop at a match, so the
		/// last element with a matching name wins. With bAllowCreate, a missing block and item are
		/// created in memory. A found item that lacks a value attribute gains an empty one, so a
		/// read can change what Save writes.
		/// </summary>
		public string GetNamedValue(string strBlock,string strName,bool bAllowCreate)
		{
			XmlNode node = null;
			foreach(XmlNode nd in m_XmlDoc.DocumentElement.ChildNodes)
			{
				if (nd.Name.CompareTo(strBlock) == 0)
				{
					node = nd;
				}
			}
			if(bAllowCreate && node == null)
			{
				node = m_XmlDoc.CreateElement(strBlock);
				m_XmlDoc.DocumentElement.AppendChild(node);
			}
			XmlNode nodeValue = null;
			if (node != null)
			{
				foreach(XmlNode nd in node.ChildNodes)
				{
					if (nd.Name.CompareTo(strName) == 0)
					{
						nodeValue = nd;
					}
				}
			}
			if (bAllowCreate && node != null && nodeValue == null)
			{
				nodeValue = m_XmlDoc.CreateElement(strName);
				nodeValue.Attributes.Append(m_XmlDoc.CreateAttribute("value"));
				node.AppendChild(nodeValue);
			}
			if (nodeValue != null)
			{
				if(nodeValue.Attributes["value"] != null)
					return nodeValue.Attributes["value"].Value;
				nodeValue.Attributes.Append(m_XmlDoc.CreateAttribute("value"));
			}
			return "";
		}
		/// <summary>
		/// Creates the block and item as needed, then sets the value attribute of the last matching
		/// item.
		/// </summary>
		public void SetNamedValue(string strBlock,string strName, string strValue)
		{
			XmlNode node = null;
			foreach(XmlNode nd in m_XmlDoc.DocumentElement.ChildNodes)
			{
				if (nd.Name.CompareTo(strBlock) == 0)
				{
					node = nd;
				}
			}
			if(node == null)
			{
				node = m_XmlDoc.CreateElement(strBlock);
				m_XmlDoc.DocumentElement.AppendChild(node);
			}
			XmlNode nodeValue = null;
			if (node != null)
			{
				foreach(XmlNode nd in node.ChildNodes)
				{
					if (nd.Name.CompareTo(strName) == 0)
					{
						nodeValue = nd;
					}
				}
			}
			if (node != null && nodeValue == null)
			{
				nodeValue = m_XmlDoc.CreateElement(strName);
				nodeValue.Attributes.Append(m_XmlDoc.CreateAttribute("value"));
				node.AppendChild(nodeValue);
			}
			if (nodeValue != null)
			{
				if(nodeValue.Attributes["value"]!= null)
					nodeValue.Attributes["value"].Value = strValue;
				else
				{
					XmlAttribute attrValue = m_XmlDoc.CreateAttribute("value");
					attrValue.Value = strValue;
					nodeValue.Attributes.Append(attrValue);
				}
			}
		}
		public void Save()
		{
			m_XmlDoc.Save(m_strFileName);

		}
	}
}
