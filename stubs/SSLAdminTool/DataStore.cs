// Stand-in for the outside SSLAdminTool library: the store of ARS (presence notification, GDG,
// PM) server records. The original keeps them in an encrypted store; this one reads a plain XML
// file on this machine, named by the appSettings key "ARSDataStoreFile" (default
// ARSDataStore.xml beside the program). Only the members the program calls.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace SSLAdminTool
{
    public enum RecordType
    {
        Website = 0,
        GDG,
        PM,
        cert,
        encrypt,
        secure_cert,
        secure_encrypt,
    }

    /// <summary>
    /// One server record of the store.
    /// </summary>
    public class PNServer
    {
        public string PNSName { get; set; }
        public RecordType RecType { get; set; }
        public string Hostname { get; set; }
        public string PNServerIP { get; set; }
        public uint PortNum { get; set; }
        public bool SecureConn { get; set; }
        public string CACert { get; set; }
        public string ClientCert { get; set; }
        public string CipherSuite { get; set; }
        public string PassWordPhrase { get; set; }
        public string IMWHostname { get; set; }
        public int IMWPort { get; set; }
        public int IMWMGMPort { get; set; }
        public string IMWOAuthHostname { get; set; }
        public int IMWOAuthPort { get; set; }
        public string IMWOAuthCID { get; set; }
        public string IMWOAuthCSec { get; set; }
        /// <summary>The record's certificates, base64.</summary>
        public RawData RawData { get; set; }
    }

    /// <summary>
    /// A record's certificates (base64) and the client key's pass phrase.
    /// </summary>
    public class RawData
    {
        public string mRawCACert { get; set; }
        public string mRawCliCert { get; set; }
        public string mPassPhrase { get; set; }
    }

    public interface IDataStoreDecryptHandler
    {
        bool XStoreAvailable { get; }

        List<PNServer> XStoreRead();

        RawData GetRawCertData(string pnsName);
    }

    /// <summary>
    /// Reads the store file. The key and block sizes of the original's decryption are accepted
    /// and not used.
    /// </summary>
    public class DataStoreDecryptHandler : IDataStoreDecryptHandler
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<PNServer>), new XmlRootAttribute("ARSDataStore"));

        public DataStoreDecryptHandler(int keySize, int blockSize)
        {
        }

        public static string StoreFile
        {
            get
            {
                var file = ConfigurationManager.AppSettings["ARSDataStoreFile"];
                return String.IsNullOrEmpty(file) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ARSDataStore.xml") : file;
            }
        }

        public bool XStoreAvailable
        {
            get { return File.Exists(StoreFile); }
        }

        public List<PNServer> XStoreRead()
        {
            using (var stream = File.OpenRead(StoreFile))
            {
                return (List<PNServer>)serializer.Deserialize(stream);
            }
        }

        public RawData GetRawCertData(string pnsName)
        {
            return XStoreAvailable
                ? XStoreRead().FirstOrDefault(s => String.Equals(s.PNSName, pnsName, StringComparison.OrdinalIgnoreCase))?.RawData
                : null;
        }
    }
}
