/*
 * Builds a list of DiscoveryEndpointInfo objects from a configuration section, one per
 * DiscoveryEndpoint child, in document order. Create throws CommonException when the section body
 * is empty or has no DiscoveryEndpoint children. ParseConfigSection then copies address, binding
 * and bindingConfiguration as unvalidated strings.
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
    public class DiscoveryConfigSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            if (string.IsNullOrEmpty(section.InnerXml))
            {
                throw new CommonException("DiscoverySection configuration section is missing");
            }
            var elements = XElement.Parse(section.OuterXml).Elements("DiscoveryEndpoint");
            // Reached when the section has content, such as only whitespace or other element
            // names, but no DiscoveryEndpoint child.
            if (elements.Count() == 0)
            {
                throw new CommonException("DiscoveryEndpoint configuration section is missing");
            }
            var discoveryEndpointObj = new List<DiscoveryEndpointInfo>();
            foreach (var item in elements)
            {
                var tmpItem = new DiscoveryEndpointInfo();
                ParseConfigSection(tmpItem, item);
                discoveryEndpointObj.Add(tmpItem);
            }
            return discoveryEndpointObj;
        }

        private static void ParseConfigSection(DiscoveryEndpointInfo endpointObj, XElement element)
        {
            // All three attributes are required; a missing one surfaces as a
            // NullReferenceException from Value.
            endpointObj.address = element.Attribute("address").Value;
            endpointObj.binding = element.Attribute("binding").Value;
            endpointObj.bindingConfiguration = element.Attribute("bindingConfiguration").Value;
        }
    }
}
