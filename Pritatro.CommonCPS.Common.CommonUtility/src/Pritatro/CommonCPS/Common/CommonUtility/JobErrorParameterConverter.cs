/*
 * Turns a string array into one XML string and back, so a list of job error parameters can be
 * stored as a single string. Each value becomes the text of a child element under a Root element,
 * and the reverse reads the children of the document element in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.CommonCPS.Common.CommonUtility
{
    public static class JobErrorParameterConverter
    {
        public static string ConverterParameterArrayToString(string[] parameterArray)
        {
            // Null input yields null, and an empty array yields a Root element with no children.
            string strParameter = null;
            if (parameterArray != null)
            {
                var paramList = parameterArray.ToList();
                //Creates an XML string containing extra parameters
                if (parameterArray != null)
                {
                    System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                    System.Xml.XmlElement xmlElement = xmlDocument.CreateElement("Root");
                    xmlDocument.AppendChild(xmlElement);

                    System.Xml.XmlNode node1 = xmlDocument.SelectSingleNode("Root");
                    int nodeIndex = 0;
                    foreach (var item in paramList)
                    {
                        var nodeName = "Node" + nodeIndex.ToString();
                        System.Xml.XmlElement nodeElement = xmlDocument.CreateElement(nodeName);
                        // Setting InnerText escapes XML-special characters, so values containing <
                        // or & survive the round trip.
                        nodeElement.InnerText = item;

                        node1.AppendChild(nodeElement);
                    }

                    strParameter = xmlDocument.OuterXml.ToString();
                }
            }
            return strParameter;
        }
        public static string[] ConverterStringToParameterArray(string strParameters)
        {
            // Null, empty or whitespace input returns null rather than an empty array.
            if (string.IsNullOrWhiteSpace(strParameters))
                return null;

            string[] parameterArray = null;
            try
            {
                var paramList = new List<string>();
                //xml is parsed into a new array
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                xmlDocument.LoadXml(strParameters);
                // Values are taken by position from each child's text, whatever the element's
                // name.
                foreach (System.Xml.XmlNode node in xmlDocument.DocumentElement)
                {
                    paramList.Add(node.InnerText);
                }

                parameterArray = paramList.ToArray();
            }
            catch
            {
                //error converting strParameters to CallErrorParameterArr... ignoring for now, parameterArray will be null
            }
            return parameterArray;
        }
    }
}
