/*
 * Reads a custom configuration section into a list of TokenIssuerInfo, one per TokenIssuer
 * element, copying four attributes of each as strings. The configuration system calls Create when
 * the section is first requested.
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
    public class TokenIssuerConfigSectionHandler : IConfigurationSectionHandler
    {
        /// <summary>
        /// Returns one TokenIssuerInfo per direct TokenIssuer child, in document order.
        /// An empty section or no matching children throws CommonException.
        /// </summary>
        public object Create(object parent, object configContext, XmlNode section)
        {
            if (string.IsNullOrEmpty(section.InnerXml))
            {
                throw new CommonException("TokenIssuerSection configuration section is missing");
            }
            // XElement.Parse re-reads the section's markup as LINQ to XML; Elements picks only
            // direct children named TokenIssuer with no namespace, so any other children are
            // skipped.
            var elements = XElement.Parse(section.OuterXml).Elements("TokenIssuer");
            if (elements.Count() == 0)
            {
                throw new CommonException("TokenIssuer configuration section is missing");
            }
            var tokenIssuerObj = new List<TokenIssuerInfo>();
            foreach (var item in elements)
            {
                var tmpItem = new TokenIssuerInfo();
                ParseConfigSection(tmpItem, item);
                tokenIssuerObj.Add(tmpItem);
            }
            return tokenIssuerObj;
        }

        /// <summary>
        /// authenticationMethod, address, binding and bindingConfiguration are all required.
        /// </summary>
        private static void ParseConfigSection(TokenIssuerInfo issuerObj, XElement element)
        {
            // A missing attribute makes Attribute return null, so reading Value throws
            // NullReferenceException instead of a CommonException.
            issuerObj.authenticationMethod = element.Attribute("authenticationMethod").Value;
            issuerObj.address = element.Attribute("address").Value;
            issuerObj.binding = element.Attribute("binding").Value;
            issuerObj.bindingConfiguration = element.Attribute("bindingConfiguration").Value;
        }
    }
}
