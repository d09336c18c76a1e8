/*
 * Serializes an XmlDocument to an indented string with CRLF line breaks and three-space
 * indentation.
 */
namespace CommonUtility
{
    using System;
    using System.Xml;
    using System.Text;
    using System.IO;

    public static class PBBXmlUtility
    {
        public static string FormatXmlDocument(XmlDocument doc)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                IndentChars = "   ",
                NewLineHandling = NewLineHandling.Replace,
                NewLineChars = "\r\n",
                Encoding = Encoding.UTF8
            };

            using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
            {
                doc.Save(writer);
            }

            // Writing to a StringBuilder makes the declaration say utf-16 whatever Encoding is
            // set, so the text is patched to declare utf-8.
            stringBuilder.Replace("encoding=\"utf-16\"", "encoding=\"utf-8\"");
            return stringBuilder.ToString();
        }
    }
}
