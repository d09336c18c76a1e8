// Stand-in for the outside AcpCryptoLib library, which decrypts the maker's encrypted language
// pack XML (.lpk). This one decrypts nothing: it loads a language pack file that is plain XML and
// refuses any other (XmlException). Only the members the program calls.
using System.Xml;

namespace AcpCryptoLib
{
    public class AcpXMLEncryptDecrypt
    {
        public XmlDocument DecryptXMLFile(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            return document;
        }
    }
}
