/*
 * Turns a CompatibleClients configuration section into a list of CompatibleClientInfo objects, one
 * per CompatibleClient child element, in document order. Create rejects an empty section or one
 * with no such children. It then hands each element to ParseConfigSection, which copies four
 * required attributes as raw, unvalidated strings.
 */
using Pritatro.Common.CustomException;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Pritatro.Security.SamlTokenComponent
{
    public class CompatibleClientsConfigSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            if (string.IsNullOrEmpty(section.InnerXml))
            {
                throw new CommonException("CompatibleClients configuration section is missing");
            }
            var elements = XElement.Parse(section.OuterXml).Elements("CompatibleClient");
            // Catches sections that have content, such as only whitespace or other elements, but
            // no CompatibleClient child.
            if (elements.Count() == 0)
            {
                throw new CommonException("CompatibleClients configuration section is missing");
            }
            var compatibleClientObj = new List<CompatibleClientInfo>();
            foreach (var item in elements)
            {
                var tmpItem = new CompatibleClientInfo();
                ParseConfigSection(tmpItem, item);
                compatibleClientObj.Add(tmpItem);
            }
            return compatibleClientObj;
        }
        private static void ParseConfigSection(CompatibleClientInfo compatibleClientObj, XElement element)
        {
            // Each of the four attributes is required: a missing one makes Attribute return null,
            // and reading Value then throws NullReferenceException rather than CommonException.
            compatibleClientObj.type = element.Attribute("type").Value;
            compatibleClientObj.minrmversion = element.Attribute("minrmversion").Value;
            compatibleClientObj.maxrmversion = element.Attribute("maxrmversion").Value;
            compatibleClientObj.excludedrmversions = element.Attribute("excludedrmversions").Value;
        }
    }
}
