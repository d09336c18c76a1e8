/*
 * Builds the list of CertificateObj entries that tell callers where to find each certificate in
 * the Windows stores. Create requires at least one ClientCertificate element and parses each one
 * into an entry marked as a client certificate. It then appends exactly one entry from the
 * ServerCertificate element as the last item. ParseConfigSection turns the store, name and
 * find-type attributes into enums with case-sensitive Enum.Parse and keeps Value as a string.
 */
using Pritatro.Common.CustomException;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;

namespace Pritatro.Security.SamlTokenComponent
{
    public class SamlTokenConfigSectionHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, XmlNode section)
        {
            if (string.IsNullOrEmpty(section.InnerXml))
            {
                throw new CommonException(CommonErrorCode.InvalidConfiguration);
            }
            var root = XElement.Parse(section.OuterXml);
            var elements = root.Elements("ClientCertificate");
            if (elements.Count() == 0)
            {
                throw new CommonException(CommonErrorCode.InvalidConfiguration);
            }
            // ServerCertificate is required too: without it Element returns null, and parsing it
            // throws NullReferenceException rather than CommonException.
            var serverCertificateSection = root.Element("ServerCertificate");
            var certificateObj = new List<CertificateObj>();
            foreach (var item in elements)
            {
                var tmpItem = new CertificateObj();
                ParseConfigSection(tmpItem, item);
                tmpItem.certificateType = "ClientCertificate";
                certificateObj.Add(tmpItem);
            }
            var serverCertObj = new CertificateObj();
            ParseConfigSection(serverCertObj, serverCertificateSection);
            serverCertObj.certificateType = "ServerCertificate";
            certificateObj.Add(serverCertObj);
            return certificateObj;
        }

        private static void ParseConfigSection(CertificateObj certObj, XElement element)
        {
            certObj.storeLocation = (StoreLocation)Enum.Parse(typeof(StoreLocation), element.Attribute("StoreLocation").Value);
            certObj.storeName = (StoreName)Enum.Parse(typeof(StoreName), element.Attribute("StoreName").Value);
            certObj.findType = (X509FindType)Enum.Parse(typeof(X509FindType), element.Attribute("X509FindType").Value);
            certObj.value = element.Attribute("Value").Value;
            // ClientType is the only optional attribute and stays null when absent.
            certObj.clientType = element.Attribute("ClientType") != null ? element.Attribute("ClientType").Value : null;
        }
    }
}
