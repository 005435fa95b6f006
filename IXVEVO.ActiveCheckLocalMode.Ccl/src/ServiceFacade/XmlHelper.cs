using System.IO;
using System.Xml;

namespace IXVEVO.ActiveCheckLocalMode.ServiceFacade
{
    /// <summary>
    /// Values kept in an XML file as &lt;configuration&gt;&lt;section&gt;&lt;key&gt;value&lt;/key&gt;&lt;/section&gt;&lt;/configuration&gt;.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// The value of key in section; empty when the file, the section or the key is missing.
        /// </summary>
        public static string GetValue(string file, string section, string key)
        {
            if (File.Exists(file))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                // section and key are joined into an XPath expression, so they must be plain
                // element names. The first match wins.
                XmlNode node = doc.DocumentElement.SelectSingleNode(section + "/" + key);
                if (node != null)
                {
                    return node.InnerText;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the value of key in section, creating the file, the section and the key where missing.
        /// </summary>
        public static void SetValue(string file, string section, string key, string value)
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(file))
            {
                doc.Load(file);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("configuration"));
            }
            // An existing section or key is reused. When there are several, only the first is
            // updated.
            XmlNode sectionNode = doc.DocumentElement.SelectSingleNode(section) ?? doc.DocumentElement.AppendChild(doc.CreateElement(section));
            XmlNode keyNode = sectionNode.SelectSingleNode(key) ?? sectionNode.AppendChild(doc.CreateElement(key));
            keyNode.InnerText = value;
            // The whole document is rewritten on every call.
            doc.Save(file);
        }
    }
}
