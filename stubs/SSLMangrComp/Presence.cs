// Stand-in for the outside SSLMangrComp library: the connection settings of a presence
// notification (PN) server and a client that asks it whether a radio is present. The original
// speaks the PN server's protocol over TLS; this client sends one text line,
// "QUERY <entity>", over plain TCP and reads one line back, "<state> [<device id> <ip address>]".
// Only the members the program calls.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace SSLMangrComp
{
    public enum PresenceState
    {
        Unknown = 0,
        Present,
        Absent,
    }

    public class PresenceNotification
    {
        public PresenceState PresenceState { get; set; }
        public string DeviceId { get; set; }
        public string IPAddr { get; set; }
    }

    public class PNConnectionInfo
    {
        public ConnectionConfig PNConnectionConfig { get; set; }
        public SecureClientConfiguration TLSClientConfig { get; set; }
        public SecureServerConfiguration TLSServerConfig { get; set; }
    }

    public class ConnectionConfig
    {
        /// <summary>Seconds.</summary>
        public int ConnectionAttemptTimeout { get; set; }
        public Packets.EntitiesTypes EntityType { get; set; }
        public string EntityValue { get; set; }
        public int Expiration { get; set; }
        public IPAddress PnIp { get; set; }
        public int PnPort { get; set; }
        public string hostName { get; set; }
        public Packets.SubscriptionType SubscriptionMode { get; set; }
    }

    public class SecureClientConfiguration
    {
        public string CACertificate { get; set; }
        public string CipherSuites { get; set; }
        public string ClientCertificate { get; set; }
        public string ClientKeyPassphrase { get; set; }
    }

    public class SecureServerConfiguration : SecureClientConfiguration
    {
        public byte[] DHParameters { get; set; }
    }

    public static class Packets
    {
        public enum SubscriptionType
        {
            UNSECURE = 0,
            SECURE,
            QUERY,
            APPLICATION,
        }

        public enum EntitiesTypes
        {
            User = 0,
        }
    }

    public static class CertificateLoader
    {
        public static X509Certificate2 LoadCertificate(byte[] data)
        {
            return new X509Certificate2(data);
        }

        public static X509Certificate2 LoadPfxCertificate(byte[] data, string passPhrase)
        {
            return new X509Certificate2(data, passPhrase);
        }
    }

    /// <summary>
    /// Asks a PN server for a radio's presence, one connection a question.
    /// </summary>
    public class PresenceClient
    {
        private TcpClient client;

        public PresenceNotification Query(PNConnectionInfo info)
        {
            var config = info.PNConnectionConfig;
            Close();
            client = new TcpClient();
            if (!client.ConnectAsync(config.PnIp, config.PnPort).Wait(TimeSpan.FromSeconds(Math.Max(config.ConnectionAttemptTimeout, 1))))
            {
                Close();
                throw new TimeoutException("PN server did not answer: " + config.PnIp + ":" + config.PnPort);
            }
            var stream = client.GetStream();
            var writer = new StreamWriter(stream) { NewLine = "\n" };
            writer.WriteLine("QUERY " + config.EntityValue);
            writer.Flush();
            var parts = (new StreamReader(stream).ReadLine() ?? String.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Close();
            PresenceState state;
            return new PresenceNotification
            {
                PresenceState = parts.Length > 0 && Enum.TryParse(parts[0], true, out state) ? state : PresenceState.Unknown,
                DeviceId = parts.Length > 1 ? parts[1] : null,
                IPAddr = parts.Length > 2 ? parts[2] : null,
            };
        }

        public void Close()
        {
            client?.Close();
            client = null;
        }
    }
}
