using System;
using System.IO;
using System.Net;
using System.Security;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.ServiceModel;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Channels;
using System.ServiceModel.Security.Tokens;
using System.Configuration;
using System.ServiceModel.Discovery;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Win32;

using Pritatro.Common.Cryptography;
using Pritatro.Common.CustomException;
using Pritatro.Common.LogUtility;
using Pritatro.Security.SamlCommonUtility;


namespace Pritatro.Security.SamlTokenComponent
{
    using System.Linq;
    using Exceptions = Pritatro.Common.Cryptography.Exceptions;

    /// <summary>
    /// All members are static and the only fields are constants. Calls share no in-memory state,
    /// only application configuration, the registry, certificate stores and the global certificate
    /// callback installed by the static constructor.
    /// </summary>
    public static class SamlTokenHelper
    {
        #region Constructor

        /// <summary>
        /// Static Constructeur
        /// </summary>
        static SamlTokenHelper()
        {
            // The static constructor runs once, before the first use of any member of this class.
            // Assigning the callback replaces any callback installed earlier in the process, so
            // every later TLS handshake that consults ServicePointManager is judged by
            // ValidateServerCertificate, including handshakes made by unrelated code.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        /// <summary>
        /// Accepts the server certificate only when the TLS stack reported SslPolicyErrors.None. On
        /// any policy error it does not return false; it throws SecurityException instead, so the
        /// handshake ends with that exception rather than a plain validation failure.
        /// </summary>
        private static bool ValidateServerCertificate(object s, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            bool validate = false;
            // The check is all or nothing: a certificate that fails only on name mismatch or only
            // on chain building is rejected the same way as one that fails on both, because any
            // flag other than None fails the equality test.
            if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
            {
                validate = true;
            }

            if (!validate)
            {
                // The message lists the SslPolicyErrors flags followed by the certificate subject.
                // For example, a name mismatch gives the flag RemoteCertificateNameMismatch and
                // the subject. When the server presented no certificate, the subject part is
                // empty.
                throw new System.Security.SecurityException(String.Format("Certificate is not valid: {0} - {1}", sslPolicyErrors, certificate != null ? certificate.Subject : String.Empty));
            }

            // Reached only when validate is true, so this line always returns true.
            return validate;
        }
        #endregion

        #region private members
        /// <summary>
        /// Friendly name that ImportClientCertificate compares against the requested name. Any
        /// other requested name leaves the file path null, and the import then fails with
        /// CertificatePathNotFound.
        /// </summary>
        private const string CLIENT_CERT_256_Name = "CommonCps256Client";
        /// <summary>
        /// File name looked up in the shared application-data folder when CLIENT_CERT_256_Name is
        /// imported.
        /// </summary>
        private const string CLIENT_CERT_256_FileName = "cps_client_cert_sha256.pfx";
        /// <summary>
        /// Milliseconds passed to Thread.Sleep between discovery passes. It is the default
        /// retryInterval of the discovery-based factory methods.
        /// </summary>
        private const int CREATE_CHANNEL_RETRY_DELAY = 2000;
        /// <summary>
        /// Default retry count. The loops test retryCount-- &gt;= 0, so the value 5 gives six
        /// passes, with counter values 5, 4, 3, 2, 1 and 0. The fingerprint retry path also resets
        /// the counter to this constant.
        /// </summary>
        private const int CREATE_CHANNEL_RETRY_COUNT = 5;
        #endregion

        #region Public methods
        #region security token client methods

        /// <summary>
        /// Creates a ChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="targetHost">The Address of the service.</param>
        /// <param name="targetPort">The Address of the service.</param>
        /// <param name="tokenIssuerHost">The Address of the Token Issuer.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="federatedEndpointName">Name of the client-side federated endpoint.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>Channel Factory.</returns>
        public static ChannelFactory<TChannel> CreateClientChannel<TChannel>
            (string currentUserType, string authType, string targetHost, int targetPort, string tokenIssuerHost, string svcType,
                string federatedEndpointName, string pac = "", string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
            where TChannel : class
        {
            // Starts as null so that the catch block can tell whether the factory was created
            // before the failure.
            ChannelFactory<TChannel> factory = null;

            try
            {
                //Validate the client - and create Channel Factory
                if (ValidateClient(currentUserType, federatedEndpointName))
                {
                    // ChannelFactory reads the binding and address from the client endpoint of
                    // this name in configuration. The binding is then cast to CustomBinding for
                    // AddCustomAttribute, which receives tokenIssuerHost together with targetPort.
                    // A non-custom binding throws InvalidCastException, and the catch disposes the
                    // factory and rethrows.
                    factory = new ChannelFactory<TChannel>(federatedEndpointName);

                    // add custom element
                    AddCustomAttribute((CustomBinding)factory.Endpoint.Binding, currentUserType, authType, svcType, tokenIssuerHost, targetPort, pac, activating, oneTimePassword);

                    // authType is compared case-sensitively. Exactly "Certificate" calls the
                    // SetCertificate extension, and exactly "UserName" copies the user name and
                    // password. Any other value, such as "Windows", leaves the credentials from
                    // configuration as they are. With "UserName" and a null pswd, ConvertToString
                    // throws ArgumentNullException.
                    if (authType == "Certificate")
                    {
                        // Set the Client Certificate
                        factory.SetCertificate();
                    }
                    else if (authType == "UserName")
                    {
                        // Set the Client User Credentials - used for LRTestClient
                        SetClientCredentials(factory, userName, pswd);
                    }
                    // Moves the configured address to targetHost and targetPort and keeps its
                    // scheme, path and identity. The token issuer address was set to the same port
                    // through AddCustomAttribute, so service and issuer share a port and differ
                    // only by host.
                    UpdateProxyAddress(factory, targetHost, targetPort);
                }
                else
                {
                    // ValidateClient returns false when no client endpoint has this name, or when
                    // that endpoint uses netNamedPipeBinding. Both cases end here.
                    throw new CommonException("Improperly configured endpoint !");
                }
            }
            catch
            {
                // The factory is disposed only if it was created. The bare throw keeps the
                // original exception type and stack, so callers see CommonException,
                // ConfigurationErrorsException or InvalidCastException unchanged.
                if (factory != null)
                {
                    ((IDisposable)factory).Dispose();
                }

                throw;
            }

            // The caller owns the returned factory and must close or dispose it.
            return factory;
        }
 
        /// <summary>
        /// Creates a ChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Location of the Discovery Service.</param>
        /// <param name="discoveryPort">The Location of the Discovery Service.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="retryCount">The amount of time to retry discovery</param>
        /// <param name="retryInterval">The amount of time between retries</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>Channel Factory.</returns>
        public static ChannelFactory<TChannel> CreateClientChannelEx2<TChannel>
            (string currentUserType, string authType, string discoveryHost, int discoveryPort,
                string svcType, string pac = "", string userName = null, SecureString pswd = null, bool activating = false,
                int retryCount = CREATE_CHANNEL_RETRY_COUNT, int retryInterval = CREATE_CHANNEL_RETRY_DELAY, string oneTimePassword = "")
            where TChannel : class
        {
            // Remains null until the private overload returns, so the catch disposes only a
            // factory that was fully built.
            ChannelFactory<TChannel> factory = null;
            // Builds the service address from the discovery host and port with the https scheme
            // and the fixed Discovery/RMServiceManagement path; no discovery query is made.
            // Because the address contains RMServiceManagement, the private CreateClientChannel
            // chooses the FederatedStreamedEndpointName setting.
            EndpointAddress discoveryEndpointAddress = new EndpointAddress("https://" + discoveryHost + ":" + discoveryPort.ToString()
                                                                    + "/Discovery/RMServiceManagement");
            try
            {
                // The discovery host and port are also passed as the token issuer host and port,
                // so the issuer address from TokenIssuerSection is moved to that same host and
                // port.
                factory = CreateClientChannel<TChannel>(currentUserType, authType, discoveryEndpointAddress, discoveryHost,
                    discoveryPort, svcType, pac, userName, pswd, activating, oneTimePassword);

                // Success is reported on the console, not through the logger.
                Console.WriteLine("Channel factory created successfully: {0}", discoveryEndpointAddress.ToString());

                return factory;

            }
            catch (Exception err)
            {
                // The private overload already disposes its own factory when it fails. This check
                // covers a failure after it has returned, such as an exception from the console
                // write.
                if (factory != null)
                {
                    ((IDisposable)factory).Dispose();
                }
                // Every failure is wrapped as RMError, whatever its cause: configuration,
                // platform, user type or certificate. The original exception is kept as the inner
                // exception.
                throw new CommonException(CommonErrorCode.RMError, "Cannot connect to the target Server", err);
            }
        }

        /// <summary>
        /// Creates a ChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Location of the Discovery Service.</param>
        /// <param name="discoveryPort">The Location of the Discovery Service.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="retryCount">The amount of time to retry discovery</param>
        /// <param name="retryInterval">The amount of time between retries</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>Channel Factory.</returns>
        public static ChannelFactory<TChannel> CreateClientChannelEx<TChannel>
            (string currentUserType, string authType, string discoveryHost, int discoveryPort, 
                string svcType, string pac = "", string userName = null, SecureString pswd = null, bool activating = false, 
                int retryCount = CREATE_CHANNEL_RETRY_COUNT, int retryInterval = CREATE_CHANNEL_RETRY_DELAY, string oneTimePassword = "")
            where TChannel : class
        {
            // Holds the factory from the last attempt so the catch can dispose it.
            ChannelFactory<TChannel> factory = null;
            // Keeps the result of the latest discovery query across passes. After the loop it
            // decides which error is thrown.
            Collection<EndpointDiscoveryMetadata> edmCollection = null;
            // Declared outside the loop so that the catch and finally blocks can close whichever
            // client was last assigned.
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient = null;

            // Each pass builds a fresh discovery client, queries it, closes it, and then either
            // returns a factory, throws, or sleeps and tries again. Only a null or empty query
            // result leads to another pass. With the default count of 5 the body runs six times
            // and retryCount ends at -1.
            while (retryCount-- >= 0)
            {
                try
                {
                    // A new client is needed on every pass because the finally block below closes
                    // the previous one.
                    discoveryClient = GetDiscoveryClient(currentUserType, authType, discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword);
                }
                catch (Exception err)
                {
                    //dispose discovery client
                    try
                    {
                        // When GetDiscoveryClient throws, discoveryClient was not assigned. It
                        // holds either null or the previous pass's client, already closed in that
                        // pass's finally. Errors while closing are swallowed, so the
                        // DiscoveryError below is what the caller sees.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }
                    // Every exception, including a CommonException for an unknown user type, is
                    // wrapped as DiscoveryError. Unlike the duplex variant, certificate problems
                    // get no separate codes here.
                    throw new CommonException(CommonErrorCode.DiscoveryError, "Cannot connect to the Discovery Server", err);
                }

                // GetDiscoveryClient either returns a client or throws, so this guard only catches
                // an unexpected null.
                if (discoveryClient == null)
                {
                    throw new CommonException(CommonErrorCode.DiscoveryError, "Cannot connect to the Discovery Server");
                }

                // GetServiceEndpoints returns null for most communication errors, and a null
                // result falls through to the sleep and another pass. A fault or
                // TargetInvocationException that it rethrows is wrapped below as DiscoveryError
                // and ends the retries at once.
                try
                {
                    // Find the endpoints and its metadata for the given service contract type and service type
                    edmCollection = GetServiceEndpoints(discoveryClient, typeof(TChannel), svcType);
                }
                catch (Exception err)
                {
                    // This overload does not look at fault reasons, so USER_NOT_ACTIVATED and
                    // FINGERPRINT_VALIDATE_FAILED both surface here as DiscoveryError.
                    throw new CommonException(CommonErrorCode.DiscoveryError, "Cannot connect to the Discovery Server", err);
                }
                finally
                {
                    //dispose discovery client
                    try
                    {
                        // Runs on every outcome of the query. An opened channel is closed
                        // normally. A faulted channel is aborted, because Close on a faulted
                        // channel throws. The client itself is then closed, and any error in this
                        // cleanup is swallowed.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }
                }

                // Only a non-empty result leaves the retry loop: it either builds a factory or
                // throws. A null or empty result skips this block and goes to the sleep.
                if (edmCollection != null && edmCollection.Count > 0)
                {
                    // Get compatible endpoints 
                    EndpointDiscoveryMetadata edm = GetCompatibleEndpoint(edmCollection, currentUserType);

                    if (edm != null)
                    {
                        // Replaces the host of the discovered address with discoveryHost and keeps
                        // its scheme, port, path and identity. The returned address therefore uses
                        // the host through which the caller reached discovery.
                        EndpointAddress serviceAddress = UpdateEndpointAddress(edm.Address, discoveryHost);
                        string serviceType = null;
                        if (edm.Scopes != null && edm.Scopes.Count > 0)
                        {
                            serviceType = TypeConverter.GetServiceTypeFromServerScope(
                                edm.Scopes.Where(uri => uri.AbsoluteUri.ToString().Contains("rm://discovery/type"))
                                .Select(uri => uri.AbsoluteUri.ToString())
                                .FirstOrDefault());
                        }

                        try
                        {
                            // The token issuer host and port passed here are the discovery host
                            // and port, not those of the discovered service.
                            factory = CreateClientChannel<TChannel>(currentUserType, authType, serviceAddress, discoveryHost,
                                discoveryPort, serviceType, pac, userName, pswd, activating, oneTimePassword);

                            Console.WriteLine("Channel factory created successfully: {0}", serviceAddress.ToString());

                            return factory;

                        }
                        catch (Exception err)
                        {
                            // Disposes the factory only if it exists, then wraps the error as
                            // RMError without retrying.
                            if (factory != null)
                            {
                                ((IDisposable)factory).Dispose();
                            }
                            throw new CommonException(CommonErrorCode.RMError, "Cannot connect to the target Server", err);
                        }
                    }
                    else
                    {
                        // Discovery did return endpoints, but none passed the version and platform
                        // checks. This throws at once and does not retry.
                        throw new CommonException(CommonErrorCode.RMVersionInCompatibity, "Client version is incompatible with the server.");
                    }
                }

                // The sleep also runs after the last pass, so a complete failure costs six times
                // retryInterval of waiting on top of the query time.
                System.Threading.Thread.Sleep(retryInterval);
            }

            // By this point edmCollection is null or empty, since a non-empty result returns or
            // throws inside the loop. Both cases give the same DiscoveryServerNotFound error.
            if (edmCollection == null)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            else if (edmCollection.Count < 1)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            return factory;
        }

        /// <summary>
        /// Builds a factory for an address the caller has already chosen. The configuration
        /// endpoint is picked from appSettings by testing the address in a fixed order: text
        /// RMServiceManagement gives FederatedStreamedEndpointName, otherwise the https scheme
        /// gives FederatedWebsocketEndpointName, otherwise FederatedEndpointName is used. An https
        /// address containing RMServiceManagement therefore takes the streamed entry.
        /// </summary>
        private static ChannelFactory<TChannel> CreateClientChannel<TChannel>(
            string currentUserType, string authType, EndpointAddress serviceAddress, string tokenIssuerHost, int tokenIssuerPort,
            string svcType, string pac, string userName, SecureString pswd, bool activating, string oneTimePassword = "")
            where TChannel : class
        {
            ChannelFactory<TChannel> factory = null;

            try
            {
                string fedEndPointName = string.Empty;

                // Contains is an ordinal, case-sensitive test on the whole URI text. A match in
                // the host or query counts as well as a match in the path.
                if (serviceAddress.Uri.ToString().Contains("RMServiceManagement"))
                {
                    fedEndPointName = ConfigurationManager.AppSettings["FederatedStreamedEndpointName"];
                }
                else if (String.CompareOrdinal(serviceAddress.Uri.Scheme, "https") == 0)
                {
                    fedEndPointName = ConfigurationManager.AppSettings["FederatedWebsocketEndpointName"];
                }
                else
                {
                    // A missing appSettings key yields null. ValidateClient then finds no endpoint
                    // with that name, and the method throws "Improperly configured endpoint !".
                    fedEndPointName = ConfigurationManager.AppSettings["FederatedEndpointName"];
                }

                //Validate the client - and create DuplexChannel Factory
                if (ValidateClient(currentUserType, fedEndPointName))
                {
                    factory = new ChannelFactory<TChannel>(fedEndPointName);

                    // add custom element
                    AddCustomAttribute((CustomBinding)factory.Endpoint.Binding, currentUserType, authType, svcType, tokenIssuerHost, tokenIssuerPort, pac, activating, oneTimePassword);

                    // Same case-sensitive choice as in the public overload: exactly "Certificate"
                    // or exactly "UserName" changes the credentials, and any other value keeps
                    // those from configuration.
                    if (authType == "Certificate")
                    {
                        // Set the Client Certificate
                        factory.SetCertificate();
                    }
                    else if (authType == "UserName")
                    {
                        // Set the Client User Credentials
                        SetClientCredentials(factory, userName, pswd);
                    }

                    // The identity comes from the shared identity provider. The address built from
                    // it replaces the configured one, so the configured address of the endpoint
                    // only matters for choosing binding and behaviours.
                    EndpointIdentity identity = CryptographyFacade.GetServerIdentityProvider().Get();
                    factory.Endpoint.Address = new EndpointAddress(serviceAddress.Uri, identity);
                }
                else
                {
                    throw new CommonException("Improperly configured endpoint !");
                }
            }
            catch
            {
                // Disposes only a factory that was created, then rethrows the original exception
                // unchanged so the public caller can wrap it.
                if (factory != null)
                {
                    ((IDisposable)factory).Dispose();
                }

                throw;
            }

            // The caller owns the returned factory.
            return factory;
        }

        /// <summary>
        /// Creates a DuplexChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="context">Instance context for call backs.</param>
        /// <param name="targetHost">The Address of the service.</param>
        /// <param name="targetPort">The Address of the service.</param>
        /// <param name="tokenIssuerHost">The Address of the Token Issuer.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="federatedEndpointName">Name of the client-side federated endpoint.</param>
        /// <returns>DuplexChannel Factory.</returns>
        public static DuplexChannelFactory<TChannel> CreateClientChannel<TChannel>
            (string currentUserType, string authType, InstanceContext context, string targetHost, int targetPort, string tokenIssuerHost, string svcType,
                string federatedEndpointName) 
            where TChannel : class
        {
            // Remains null until construction succeeds, so the catch knows whether there is
            // anything to dispose.
            DuplexChannelFactory<TChannel> channelFactory = null;

            try
            {
                //Validate the client - and create DuplexChannel Factory
                if (ValidateClient(currentUserType, federatedEndpointName))
                {
                    // The duplex factory serves callback messages through the given
                    // InstanceContext. In this overload AddCustomAttribute receives an empty pac,
                    // and activating and oneTimePassword keep their defaults, so the token request
                    // reports activating as False and an empty one-time password.
                    channelFactory = new DuplexChannelFactory<TChannel>(context, federatedEndpointName);

                    // add custom element
                    AddCustomAttribute((CustomBinding)channelFactory.Endpoint.Binding, currentUserType, authType, svcType, tokenIssuerHost, targetPort, string.Empty);

                    // Only certificate credentials are applied here. This overload has no UserName
                    // branch, so any other authType uses the credentials from configuration.
                    if (authType == "Certificate")
                    {
                        // Set the Client Certificate
                        channelFactory.SetCertificate();
                    }

                    // Moves the address to targetHost and targetPort while keeping its scheme,
                    // path and identity, the same way the simplex overload does.
                    UpdateProxyAddress(channelFactory, targetHost, targetPort);
                }
                else
                {
                    throw new CommonException("Improperly configured endpoint !");
                }
            }
            catch
            {
                // Disposes only if the factory exists, and rethrows without wrapping.
                if (channelFactory != null)
                {
                    ((IDisposable)channelFactory).Dispose();
                }
                throw;
            }

            return channelFactory;
        }

        /// <summary>
        /// Creates a DuplexChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="context">Instance context for call backs.</param>
        /// <param name="discoveryHost">The Location of the Discovery Service.</param>
        /// <param name="discoveryPort">The Location of the Discovery Service.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="retryCount">The amount of time to retry discovery</param>
        /// <param name="retryInterval">The amount of time between retries</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>DuplexChannel Factory.</returns>
        public static DuplexChannelFactory<TChannel> CreateClientChannelEx<TChannel>
            (string currentUserType, string authType, InstanceContext context, string discoveryHost, int discoveryPort,
                string svcType, string pac = "", string userName = null, SecureString pswd = null, bool activating = false,
                int retryCount = CREATE_CHANNEL_RETRY_COUNT, int retryInterval = CREATE_CHANNEL_RETRY_DELAY, string oneTimePassword = "")
            where TChannel : class
        {
            // Holds the factory from the last attempt so the catch can dispose it.
            DuplexChannelFactory<TChannel> factory = null;
            Collection<EndpointDiscoveryMetadata> edmCollection = null;
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient = null;
            // isNeedReviseHostID allows exactly one retry after a fingerprint failure.
            // reviseSerialNumber travels through GetDiscoveryClient, AddCustomAttribute and
            // GetCustomRequestParameters into OSUtility.GetHostIDHash, so that retry sends a
            // fingerprint computed in revised mode.
            bool isNeedReviseHostID = true;
            bool reviseSerialNumber = false;
            // Same loop as the simplex variant: with the default count of 5 there are six passes,
            // unless a fingerprint failure resets the counter.
            while (retryCount-- >= 0)
            {
                try
                {
                    // The client is rebuilt on every pass, so the token request picks up
                    // reviseSerialNumber as soon as the fingerprint branch below has set it.
                    discoveryClient = GetDiscoveryClient(currentUserType, authType, discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword, reviseSerialNumber);
                }
                catch (CommonException)
                {
                    // A CommonException from GetDiscoveryClient, such as InvalidUserType or a
                    // missing user name, keeps its own error code. It passes through without being
                    // wrapped, and nothing is closed because no client was assigned in this pass.
                    throw;//do not catch CommonException, jump to outside catch
                }
                catch (Exception err)
                {
                    //dispose discovery client
                    try
                    {
                        // discoveryClient is null or the previous pass's already closed client,
                        // because the failed call did not assign it. Errors while closing are
                        // swallowed.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }

                    // Cryptography exceptions are mapped to certificate error codes. A
                    // CryptographyException of any subtype not listed here falls through to
                    // RMConnectivityError, as does every non-cryptography error.
                    if (err is Exceptions.CryptographyException)
                    {
                        if (err is Exceptions.CertificateGroupNotFoundException ||
                            err is Exceptions.ConfigSectionNotFoundException)
                        {
                            // A missing certificate group or a missing configuration section both
                            // count as a configuration error.
                            throw new CommonException(CommonErrorCode.RMCertificateConfigurationError, err);
                        }
                        else if (err is Exceptions.NoCertificatesFoundException)
                        {
                            // No matching certificate was found in the store.
                            throw new CommonException(CommonErrorCode.RMCertificateNotFound, err);
                        }
                        else if (err is Exceptions.ToManyCertificatesException)
                        {
                            // More than one certificate matched where one was expected.
                            throw new CommonException(CommonErrorCode.RMMultipleCertificateFound, err);
                        }
                    }

                    // The original exception is kept as the inner exception of the
                    // RMConnectivityError.
                    throw new CommonException(CommonErrorCode.RMConnectivityError, err);
                }

                // GetDiscoveryClient returns a client or throws, so this only guards against an
                // unexpected null.
                if (discoveryClient == null)
                {
                    throw new CommonException(CommonErrorCode.RMConnectivityError);
                }

                try
                {
                    // Find the endpoints and its metadata for the given service contract type and service type
                    edmCollection = GetServiceEndpoints(discoveryClient, typeof(TChannel), svcType);

                    // Every discovered address is written to RMC_Logger at Error level, before any
                    // compatibility check.
                    foreach (var item in edmCollection)
                    {
                        LogManager.GetLogger("RMC_Logger").Error("find endpoint : " + item.Address.ToString());
                    }
                }
                catch (Exception err)
                {
                    // A fault may arrive directly, or wrapped one level deep, as in the
                    // TargetInvocationException that GetServiceEndpoints rethrows. Faults nested
                    // deeper are not found and end in RMServiceUnavailable.
                    FaultException faultException = null;
                    if (err is FaultException)
                    {
                        faultException = (FaultException)err;
                    }
                    else if (err.InnerException != null)
                    {
                        if (err.InnerException is FaultException)
                        {
                            faultException = (FaultException)err.InnerException;
                        }
                    }

                    // The reason text is matched exactly and case-sensitively. A fault whose
                    // reason matches none of these four branches is neither thrown nor rewrapped:
                    // the finally block runs, the loop sleeps and the query is repeated.
                    if (faultException != null)
                    {
                        // User activation is missing; this throws UserNotActivated with the fault
                        // kept as the inner exception.
                        if (faultException.Reason.ToString().Equals("USER_NOT_ACTIVATED", StringComparison.Ordinal))
                        {
                            throw new CommonException(CommonErrorCode.UserNotActivated, "User is not activated", faultException);
                        }
                        else if (faultException.Reason.ToString() == "MACHINE_NOT_ACTIVATED")
                        {
                            throw new CommonException(CommonErrorCode.MachineNotActivated, "Machine is not activated", faultException);
                        }
                        else if(faultException.Reason.ToString() == "SECURITY_TOKEN_REQUEST_WAS_DENIED")
                        {
                            // A denied token request is reported with the MachineValidateFailed
                            // code.
                            throw new CommonException(CommonErrorCode.MachineValidateFailed, "Machine is not activated", faultException);
                        }
                        else if (faultException.Reason.ToString().Equals("FINGERPRINT_VALIDATE_FAILED", StringComparison.Ordinal))
                        {
                            // On the first fingerprint failure, revision of the serial number is
                            // switched on and the retry budget is reset to
                            // CREATE_CHANNEL_RETRY_COUNT, giving six more passes. Control then
                            // falls through to the finally and the sleep. A second fingerprint
                            // failure throws MachineValidateFailed.
                            if (isNeedReviseHostID)
                            {
                                isNeedReviseHostID = false;
                                reviseSerialNumber = true;//means try revise SN when FingerPrint validation failed
                                retryCount = CREATE_CHANNEL_RETRY_COUNT;
                            }
                            else
                            {
                                throw new CommonException(CommonErrorCode.MachineValidateFailed, "FingerPrint validation failed", faultException);
                            }
                        }
                    }
                    //Let the Psuedo PKI Unit Test cases run.
                    else if(err is CommonException && ((CommonException)err).ErrorCode == CommonErrorCode.DiscoveryServerUnreachable)
                    {
                        throw;
                    }
                    else
                    {
                        // Any other error, whether a communication error or a CommonException with
                        // another code, becomes RMServiceUnavailable.
                        throw new CommonException(CommonErrorCode.RMServiceUnavailable, err);
                    }
                }
                finally
                {
                    //dispose discovery client
                    try
                    {
                        // Closes or aborts the client on every path, including the fingerprint
                        // retry, so that each pass starts with a new client.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }
                }

                // When the catch above swallowed a fault, edmCollection still holds its earlier
                // value, which is null or empty, so this block is skipped and the loop sleeps.
                if (edmCollection != null && edmCollection.Count > 0)
                {
                    // Get compatible endpoints 
                    EndpointDiscoveryMetadata edm = GetCompatibleEndpoint(edmCollection, currentUserType);

                    if (edm != null)
                    {
                        // The chosen address is also logged at Error level, before its host is
                        // replaced.
                        LogManager.GetLogger("RMC_Logger").Error("Use endpoint : " + edm.Address.ToString());
                        // Puts discoveryHost into the discovered address and keeps its scheme,
                        // port, path and identity.
                        EndpointAddress serviceAddress = UpdateEndpointAddress(edm.Address, discoveryHost);
                        string serviceType = null;
                        if (edm.Scopes != null && edm.Scopes.Count > 0)
                        {
                            // As in the simplex variant, the discovered type scope becomes the
                            // relying party type sent to the token issuer.
                            serviceType = TypeConverter.GetServiceTypeFromServerScope(
                                edm.Scopes.Where(uri => uri.AbsoluteUri.ToString().Contains("rm://discovery/type"))
                                .Select(uri => uri.AbsoluteUri.ToString())
                                .FirstOrDefault());
                        }

                        try
                        {
                            // Hands the chosen address to the private duplex overload. There, the
                            // https scheme selects the websocket endpoint setting and any other
                            // scheme selects the default one.
                            factory = CreateClientChannel<TChannel>(currentUserType, authType, context, serviceAddress, discoveryHost,
                                discoveryPort, serviceType, pac, userName, pswd, activating, oneTimePassword);

                            Console.WriteLine("Duplex channel factory created successfully: {0}", serviceAddress.ToString());

                            return factory;

                        }
                        catch (Exception err)
                        {
                            // Disposes the factory if it was created, then wraps the error as
                            // RMError without retrying.
                            if (factory != null)
                            {
                                ((IDisposable)factory).Dispose();
                            }
                            throw new CommonException(CommonErrorCode.RMError, "Cannot connect to the target Server", err);
                        }
                    }
                    else
                    {
                        // Endpoints were found but none is compatible with this client's version
                        // or transport, so the method stops without retrying.
                        throw new CommonException(CommonErrorCode.RMVersionInCompatibity, "Unable to connect to RM Server. Version is not compatible with RM server.");
                    }
                }

                // Waits retryInterval milliseconds before the next pass, including after the last
                // one.
                System.Threading.Thread.Sleep(retryInterval);
            }

            // Reached only after every pass returned null or an empty result, or after a swallowed
            // fault on the final pass. Both states give DiscoveryServerNotFound.
            if (edmCollection == null)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            else if (edmCollection.Count < 1)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            return factory;
        }
        
        /// <summary>
        /// Creates a DuplexChannelFactory with a Federated Passive Bootstrap issue the Issued Token to contact the specified service.
        /// </summary>
        /// <typeparam name="TChannel">The Interface of the service.</typeparam>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="context">Instance context for call backs.</param>
        /// <param name="discoveryHost">The Location of the Discovery Service.</param>
        /// <param name="discoveryPort">The Location of the Discovery Service.</param>
        /// <param name="svcType">Service type.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="retryCount">The amount of time to retry discovery</param>
        /// <param name="retryInterval">The amount of time between retries</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>DuplexChannel Factory.</returns>
        public static DuplexChannelFactory<TChannel> CreateClientChannelForWebDM<TChannel>
            (string currentUserType, string authType, InstanceContext context, string discoveryHost, int discoveryPort,
                string svcType, string pac = "", string userName = null, SecureString pswd = null, bool activating = false,
                int retryCount = CREATE_CHANNEL_RETRY_COUNT, int retryInterval = CREATE_CHANNEL_RETRY_DELAY, string oneTimePassword = "")
            where TChannel : class
        {
            // Same discovery, retry, fingerprint and fault handling as the duplex
            // CreateClientChannelEx. The differences: every failure to create the discovery client
            // becomes RMConnectivityError, including CommonException and certificate errors, and
            // discovered addresses are not logged.
            DuplexChannelFactory<TChannel> factory = null;
            Collection<EndpointDiscoveryMetadata> edmCollection = null;
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient = null;
            bool isNeedReviseHostID = true;
            bool reviseSerialNumber = false;
            // Six passes with the default count. The fingerprint branch below can reset the
            // counter once.
            while (retryCount-- >= 0)
            {
                try
                {
                    // reviseSerialNumber starts false and is set only by the fingerprint branch,
                    // so the first passes send the normal fingerprint.
                    discoveryClient = GetDiscoveryClient(currentUserType, authType, discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword, reviseSerialNumber);
                }
                catch (Exception err)
                {
                    //dispose discovery client
                    try
                    {
                        // discoveryClient is null or the previous pass's client, which is already
                        // closed. Close errors are swallowed.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }

                    // Unlike CreateClientChannelEx, this overload has no separate path for
                    // CommonException or cryptography exceptions: all of them, including an
                    // unknown user type, are wrapped as RMConnectivityError.
                    throw new CommonException(CommonErrorCode.RMConnectivityError, err);
                }

                // Only an unexpected null from GetDiscoveryClient reaches this throw.
                if (discoveryClient == null)
                {
                    throw new CommonException(CommonErrorCode.RMConnectivityError);
                }

                try
                {
                    // Find the endpoints and its metadata for the given service contract type and service type
                    edmCollection = GetServiceEndpoints(discoveryClient, typeof(TChannel), svcType);
                }
                catch (Exception err)
                {
                    // A fault is found either directly or one level inside the caught exception.
                    // Only its reason text decides the error code.
                    FaultException faultException = null;
                    if (err is FaultException)
                    {
                        faultException = (FaultException)err;
                    }
                    else if (err.InnerException != null)
                    {
                        if (err.InnerException is FaultException)
                        {
                            faultException = (FaultException)err.InnerException;
                        }
                    }

                    if (faultException != null)
                    {
                        // The same four reason strings are handled as in CreateClientChannelEx. A
                        // fault with any other reason is swallowed, and the loop sleeps and tries
                        // again.
                        if (faultException.Reason.ToString().Equals("USER_NOT_ACTIVATED", StringComparison.Ordinal))
                        {
                            throw new CommonException(CommonErrorCode.UserNotActivated, "User is not activated", faultException);
                        }
                        else if (faultException.Reason.ToString() == "MACHINE_NOT_ACTIVATED")
                        {
                            throw new CommonException(CommonErrorCode.MachineNotActivated, "Machine is not activated", faultException);
                        }
                        else if (faultException.Reason.ToString() == "SECURITY_TOKEN_REQUEST_WAS_DENIED")
                        {
                            throw new CommonException(CommonErrorCode.MachineValidateFailed, "Machine is not activated", faultException);
                        }
                        else if (faultException.Reason.ToString().Equals("FINGERPRINT_VALIDATE_FAILED", StringComparison.Ordinal))
                        {
                            // The first fingerprint failure turns on serial-number revision and
                            // gives the loop a full new count of passes. A second fingerprint
                            // failure throws MachineValidateFailed.
                            if (isNeedReviseHostID)
                            {
                                isNeedReviseHostID = false;
                                reviseSerialNumber = true;//means try revise SN when FingerPrint validation failed
                                retryCount = CREATE_CHANNEL_RETRY_COUNT;
                            }
                            else
                            {
                                throw new CommonException(CommonErrorCode.MachineValidateFailed, "FingerPrint validation failed", faultException);
                            }
                        }
                    }
                    //Let the Psuedo PKI Unit Test cases run.
                    else if (err is CommonException && ((CommonException)err).ErrorCode == CommonErrorCode.DiscoveryServerUnreachable)
                    {
                        // DiscoveryServerUnreachable keeps its code so callers can tell an
                        // unreachable discovery server from other failures.
                        throw;
                    }
                    else
                    {
                        // Every other exception is reported as RMServiceUnavailable, with the
                        // original kept as the inner exception.
                        throw new CommonException(CommonErrorCode.RMServiceUnavailable, err);
                    }
                }
                finally
                {
                    //dispose discovery client
                    try
                    {
                        // Runs whatever the query did, so each pass leaves no open discovery
                        // channel behind.
                        if (discoveryClient != null)
                        {
                            if (discoveryClient.InnerChannel.State == CommunicationState.Opened)
                            {
                                discoveryClient.InnerChannel.Close();
                            }
                            else if (discoveryClient.InnerChannel.State == CommunicationState.Faulted)
                            {
                                discoveryClient.InnerChannel.Abort();
                            }
                            discoveryClient.Close();
                        }
                    }
                    catch { }
                }

                // Only a non-empty result ends the loop, either with a factory or with a version
                // error.
                if (edmCollection != null && edmCollection.Count > 0)
                {
                    // Get compatible endpoints 
                    EndpointDiscoveryMetadata edm = GetCompatibleEndpoint(edmCollection, currentUserType);

                    if (edm != null)
                    {
                        // Puts the discovery host into the discovered address and keeps its port
                        // and path.
                        EndpointAddress serviceAddress = UpdateEndpointAddress(edm.Address, discoveryHost);
                        string serviceType = null;
                        if (edm.Scopes != null && edm.Scopes.Count > 0)
                        {
                            // A missing type scope yields null, and the converter's result for
                            // null is passed on as the relying party type.
                            serviceType = TypeConverter.GetServiceTypeFromServerScope(
                                edm.Scopes.Where(uri => uri.AbsoluteUri.ToString().Contains("rm://discovery/type"))
                                .Select(uri => uri.AbsoluteUri.ToString())
                                .FirstOrDefault());
                        }

                        try
                        {
                            // The discovery host and port also serve as the token issuer host and
                            // port for the new factory.
                            factory = CreateClientChannel<TChannel>(currentUserType, authType, context, serviceAddress, discoveryHost,
                                discoveryPort, serviceType, pac, userName, pswd, activating, oneTimePassword);

                            Console.WriteLine("Duplex channel factory created successfully: {0}", serviceAddress.ToString());

                            return factory;

                        }
                        catch (Exception err)
                        {
                            // Disposes a partly built factory, then wraps the error as RMError.
                            if (factory != null)
                            {
                                ((IDisposable)factory).Dispose();
                            }
                            throw new CommonException(CommonErrorCode.RMError, "Cannot connect to the target Server", err);
                        }
                    }
                    else
                    {
                        // Discovery answered, but the version and transport checks rejected every
                        // endpoint.
                        throw new CommonException(CommonErrorCode.RMVersionInCompatibity, "Unable to connect to RM Server. Version is not compatible with RM server.");
                    }
                }

                // Waits retryInterval milliseconds before the next pass.
                System.Threading.Thread.Sleep(retryInterval);
            }

            // Same exit as the other discovery variants: both a null and an empty result after the
            // final pass give DiscoveryServerNotFound.
            if (edmCollection == null)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            else if (edmCollection.Count < 1)
            {
                throw new CommonException(CommonErrorCode.DiscoveryServerNotFound, "The target Server is not available");
            }
            return factory;
        }

        /// <summary>
        /// Duplex version of the private overload. It chooses between two appSettings entries only:
        /// the https scheme gives FederatedWebsocketEndpointName and anything else gives
        /// FederatedEndpointName. No streamed endpoint is chosen here, even for an
        /// RMServiceManagement address.
        /// </summary>
        private static DuplexChannelFactory<TChannel> CreateClientChannel<TChannel>(
            string currentUserType, string authType, InstanceContext context, EndpointAddress serviceAddress, string tokenIssuerHost, 
            int tokenIssuerPort, string svcType, string pac, string userName, SecureString pswd, bool activating = false, string oneTimePassword = "")
            where TChannel : class
        {
            DuplexChannelFactory<TChannel> factory = null;

            try
            {
                string fedEndPointName = string.Empty;
                // Ordinal comparison on the scheme, which Uri has already normalised to lower
                // case.
                if (String.CompareOrdinal(serviceAddress.Uri.Scheme, "https") == 0)
                {
                    fedEndPointName = ConfigurationManager.AppSettings["FederatedWebsocketEndpointName"];
                }
                else
                {
                    fedEndPointName = ConfigurationManager.AppSettings["FederatedEndpointName"];
                }

                //Validate the client - and create DuplexChannel Factory
                if (ValidateClient(currentUserType, fedEndPointName))
                {
                    // The callback InstanceContext comes from the public caller. Binding,
                    // behaviours and the initial address come from the named configuration
                    // endpoint.
                    factory = new DuplexChannelFactory<TChannel>(context, fedEndPointName);

                    // add custom element
                    AddCustomAttribute((CustomBinding)factory.Endpoint.Binding, currentUserType, authType, svcType, tokenIssuerHost, tokenIssuerPort, pac, activating, oneTimePassword);

                    // Exactly "Certificate" or exactly "UserName" changes the credentials; other
                    // values keep those from configuration.
                    if (authType == "Certificate")
                    {
                        // Set the Client Certificate
                        factory.SetCertificate();
                    }
                    else if (authType == "UserName")
                    {
                        // Set the Client User Credentials
                        SetClientCredentials(factory, userName, pswd);
                    }

                    // The discovered URI is combined with the identity from the shared provider.
                    // This discards the identity carried in the discovered EndpointAddress and the
                    // configured address.
                    EndpointIdentity identity = CryptographyFacade.GetServerIdentityProvider().Get();
                    factory.Endpoint.Address = new EndpointAddress(serviceAddress.Uri, identity);
                }
                else
                {
                    throw new CommonException("Improperly configured endpoint !");
                }
            }
            catch
            {
                // Disposes only a factory that exists, then rethrows the original exception for
                // the public caller to wrap.
                if (factory != null)
                {
                    ((IDisposable)factory).Dispose();
                }

                throw;
            }

            return factory;
        }
        #endregion security token client methods

        #region Xml message methods
        /// <summary>
        /// This Method will add a custom element to binding parameter
        /// </summary>
        /// <param name="binding">The binding to embed the extensible elements.</param>
        /// <param name="currentUserType">Client UserType</param>
        /// <param name="authType">Client Authentication Mode</param>
        /// <param name="svcType">The service type</param>
        /// <param name="tokenIssuerHost">The Token Issuer Host</param>
        /// <param name="tokenIssuerPort">The Token Issuer Port</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <param name="reviseBootSerialNumber">True means return revised SN </param>
        public static void AddCustomAttribute(Binding binding, string currentUserType, string authType, string svcType, string tokenIssuerHost, int tokenIssuerPort, string pac = "", bool activating = false, string oneTimePassword = "", bool reviseBootSerialNumber = false)
        {
            // A binding that is not a CustomBinding is ignored without error, and so is a
            // CustomBinding without a SecurityBindingElement. Callers inside this class always
            // pass a CustomBinding, because they cast before the call.
            if (binding is CustomBinding)
            {
                // Find Security Binding Element
                SecurityBindingElement securityBinding =
                    ((CustomBinding)binding).Elements.Find<SecurityBindingElement>();

                // Endorsing[0] throws ArgumentOutOfRangeException when the outer security element
                // has no endorsing token. The first endorsing token of the bootstrap element is
                // cast to IssuedSecurityTokenParameters, which throws InvalidCastException if
                // configuration put a different token type there.
                if (securityBinding != null)
                {
                    // Get Secure Conversation Token (Assume One)
                    if (securityBinding.EndpointSupportingTokenParameters.Endorsing[0] is SecureConversationSecurityTokenParameters)
                    {
                        // Get Bootstrap Security Binding Element
                        IssuedSecurityTokenParameters issuedParameters = (IssuedSecurityTokenParameters)((SecureConversationSecurityTokenParameters)securityBinding.EndpointSupportingTokenParameters.Endorsing[0]).BootstrapSecurityBindingElement.EndpointSupportingTokenParameters.Endorsing[0];

                        // Get Token Issuer from config
                        TokenIssuerInfo issuerInfo = null;

                        // The TokenIssuerSection configuration section is cast to
                        // List<TokenIssuerInfo>. The first entry whose authenticationMethod equals
                        // authType, ignoring case, wins. If none matches, issuerInfo stays null
                        // and GetTokenIssuerAddress then throws "Invalid Token Issuer Address!".
                        var section = (List<TokenIssuerInfo>)ConfigurationManager.GetSection("TokenIssuerSection");
                        foreach (var info in section)
                        {
                            if (string.Equals(info.authenticationMethod, authType, StringComparison.OrdinalIgnoreCase))
                            {
                                issuerInfo = info;
                                break;
                            }
                        }

                        // Set the IssuerAddress URL to the passed in Host and Port - but retain the URL from the config file
                        issuedParameters.IssuerAddress = GetTokenIssuerAddress(issuerInfo, tokenIssuerHost, tokenIssuerPort);

                        // Update the Issuer Binding
                        issuedParameters.IssuerBinding = GetTokenIssuerBinding(issuerInfo);

                        // Set the Client Request Parameters
                        XmlElement xmlCustomRequestParameter = GetCustomRequestParameters(currentUserType, authType, svcType, pac, oneTimePassword, activating, reviseBootSerialNumber);
                        // The element is added to the existing AdditionalRequestParameters.
                        // Calling this twice on the same binding would leave two Custom elements,
                        // so each caller here works on a binding created fresh for one factory or
                        // discovery client.
                        issuedParameters.AdditionalRequestParameters.Add(xmlCustomRequestParameter);
                    }
                    else
                    {
                        // The outer security element does exist, but its first endorsing token is
                        // not a secure conversation token, so no issued token can be configured.
                        throw new CommonException("Improperly configured endpoint !");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Set properties for Client Credentials
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="pswd">The PSWD.</param>
        private static void SetClientCredentials(ChannelFactory proxy, string userName, SecureString pswd)
        {
            // Revocation checking of the service certificate is turned off for this factory. The
            // password is copied from the SecureString into a plain string held by the credentials
            // object.
            proxy.Credentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
            proxy.Credentials.UserName.UserName = userName;
            proxy.Credentials.UserName.Password = ConvertToString(pswd);           
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="secPswd">The secure string.</param>
        private static string ConvertToString(this SecureString secPswd)
        {
            // A null SecureString throws ArgumentNullException. This is how a UserName login
            // without a password fails.
            if (secPswd == null)
            {
                throw new ArgumentNullException("secPswd");
            }

            IntPtr ptr = IntPtr.Zero;

            try
            {
                // Copies the secret into an unmanaged Unicode buffer, then builds a managed string
                // from that buffer.
                ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(secPswd);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                // Runs after the return value has been built. It zeroes and frees the unmanaged
                // buffer, so only the managed copy outlives the call.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        #region Discovery Methods
        /// <summary>
        /// Get the Upgrade Path Info such as rm version and url
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication if using username authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">one time password</param>
        /// <returns>UpgradePathInfo</returns>
        public static UpgradePathInfo GetUpgradePathInfo(
            string currentUserType, string authType,
            string discoveryHost, int discoveryPort,
            string pac, string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
        {
            // Stays null unless the first discovered endpoint carries an UpgradePath element as
            // its first extension.
            UpgradePathInfo info = null;

            // The discovery client is built with the same token request as the factory methods,
            // with RMDiscoveryServer as the relying party type and the discovery host and port as
            // the token issuer location.
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient = GetDiscoveryClient(currentUserType, authType,
                discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword);

            // get discoveryServer's UpgradePath endpoints
            Collection<Uri> scopes = new Collection<Uri>();
            // The two scopes select the discovery server's own endpoint that advertises upgrade
            // path information.
            scopes.Add(new Uri("rm://discovery/type/RMDiscoveryServer"));
            scopes.Add(new Uri("rm://discovery/info/UpgradePath"));
            // maxResults 1 limits the find to one endpoint. GetDiscoveryMetadata returns null
            // instead of throwing for most find errors.
            Collection<System.ServiceModel.Discovery.EndpointDiscoveryMetadata> edmCollection =
                GetDiscoveryMetadata(discoveryClient, scopes, 1);
            // Null is returned when the find failed or found nothing, or when the first endpoint
            // has no extensions. Only the first extension is examined.
            if (edmCollection != null && edmCollection.Count > 0 && edmCollection[0].Extensions != null
                && edmCollection[0].Extensions.Count > 0)
            {
                XElement element = edmCollection[0].Extensions[0];
                // The element name is compared with "UpgradePath" without a namespace, so a
                // namespaced element of that local name does not match.
                if ((element != null) && (element.Name == "UpgradePath"))
                {
                    //create UpgradePathInfo
                    info = new UpgradePathInfo();

                    //fill in the UpgradePathInfo
                    XAttribute attr = element.Attribute("rmversion");
                    if (attr != null)
                    {
                        // Attribute values are trimmed here, unlike the other discovery readers. A
                        // missing attribute leaves its property at the default of UpgradePathInfo.
                        info.RMVersion = attr.Value.Trim();
                    }
                    attr = element.Attribute("autoupdate");
                    if (attr != null)
                    {
                        info.AutoUpdate = attr.Value.Trim();
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Get the Database Connect String such as host, instance and dbname
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication.</param>
        /// <param name="pswd">The password used for authentication.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>RMDatabaseConnectionInfo</returns>
        public static RMDatabaseConnectionInfo GetRMDatabaseConnectionInfo(
            string currentUserType, string authType,
            string discoveryHost, int discoveryPort,
            string pac = "", string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
        {
            // Stays null unless the first discovered endpoint has at least one extension.
            RMDatabaseConnectionInfo info = null;

            // The using block disposes the discovery client when the method returns or throws.
            using (System.ServiceModel.Discovery.DiscoveryClient discoveryClient = GetDiscoveryClient(currentUserType, authType,
                   discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword))
            {
                // get discoveryServer's DbConnectionInfo endpoints
                Collection<Uri> scopes = new Collection<Uri>();
                // The three scopes select the discovery server endpoint that publishes database
                // connection information.
                scopes.Add(new Uri("rm://discovery/type/RMDiscoveryServer"));
                scopes.Add(new Uri("rm://discovery/type/RMDataServer"));
                scopes.Add(new Uri("rm://discovery/info/DbConnectionInfo"));
                Collection<System.ServiceModel.Discovery.EndpointDiscoveryMetadata> edmCollection =
                    GetDiscoveryMetadata(discoveryClient, scopes, 1);
                if (edmCollection != null && edmCollection.Count > 0 && edmCollection[0].Extensions != null
                    && edmCollection[0].Extensions.Count > 0)
                {
                    // An info object is created as soon as the first endpoint has any extension.
                    // If that first extension has another name, the caller gets an empty object
                    // rather than null.
                    info = new RMDatabaseConnectionInfo();

                    XElement element = edmCollection[0].Extensions[0];
                    // Only the first extension is read, and it must be named DatabaseConnection.
                    // Each attribute is copied untrimmed, and a missing attribute leaves its
                    // property unset.
                    if ((element != null) && (element.Name == "DatabaseConnection"))
                    {
                        XAttribute attr = element.Attribute("rmversion");
                        if (attr != null)
                        {
                            info.RMVersion = attr.Value;
                        }
                        attr = element.Attribute("host");
                        if (attr != null)
                        {
                            info.Host = attr.Value;
                        }
                        attr = element.Attribute("instance");
                        if (attr != null)
                        {
                            info.Instance = attr.Value;
                        }
                        attr = element.Attribute("dbname");
                        if (attr != null)
                        {
                            info.DBName = attr.Value;
                        }
                    }
                }
                // Returning inside the using still disposes the client before the value reaches
                // the caller.
                return info;
            }
        }

        /// <summary>
        /// Get the RM System Version Info
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication if using username authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <returns>RMSystemVersionInfo</returns>
        public static RMSystemVersionInfo GetRMSystemVersionInfo(
            string currentUserType, string authType,
            string discoveryHost, int discoveryPort,
            string pac = "", string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
        {
            // Stays null unless the first endpoint of the result has scopes.
            RMSystemVersionInfo info = null;

            //create a discovery client
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient =
                GetDiscoveryClient(currentUserType, authType, discoveryHost,
                discoveryPort, pac, userName, pswd, activating, oneTimePassword);

            // get discoveryServer's VersionInfo endpoint
            Collection<Uri> scopes = new Collection<Uri>();
            // The scopes select the discovery server endpoint that publishes version information.
            // At most one endpoint is read.
            scopes.Add(new Uri("rm://discovery/type/RMDiscoveryServer"));
            scopes.Add(new Uri("rm://discovery/info/VersionInfo"));
            Collection<System.ServiceModel.Discovery.EndpointDiscoveryMetadata> edmCollection =
                                GetDiscoveryMetadata(discoveryClient, scopes, 1);
            if (edmCollection != null && edmCollection.Count > 0)
            {
                if (edmCollection[0].Scopes != null && edmCollection[0].Scopes.Count > 0)
                {
                    //create RMSystemVersionInfo
                    info = new RMSystemVersionInfo();

                    foreach (Uri uri in edmCollection[0].Scopes)
                    {
                        if ((uri != null) && (uri.AbsolutePath != null))
                        {
                            string[] arrScopeUriParts = uri.AbsolutePath.Split('/');
                            if (arrScopeUriParts.Length < 3)
                            {
                                throw new UriFormatException("Invalid Uri format in Scope");
                            }

                            // The first scope whose second segment is exactly "rmversion" supplies
                            // the version from its third segment, and the loop stops there.
                            if (arrScopeUriParts[1].Equals("rmversion", StringComparison.Ordinal))
                            {
                                info.RMVersion = arrScopeUriParts[2];
                                break;
                            }
                        }
                    }
                }

                // The upgrade part is filled from the first extension only, and only when that
                // extension is named UpgradePath.
                if (edmCollection[0].Extensions != null && edmCollection[0].Extensions.Count > 0)
                {
                    XElement element = edmCollection[0].Extensions[0];
                    if ((element != null) && (element.Name == "UpgradePath"))
                    {
                        info.UpgradePath = new UpgradePathInfo();

                        XAttribute attr = element.Attribute("rmversion");
                        if (attr != null)
                        {
                            // The values are copied without trimming, unlike GetUpgradePathInfo.
                            info.UpgradePath.RMVersion = attr.Value;
                        }
                        attr = element.Attribute("autoupdate");
                        if (attr != null)
                        {
                            info.UpgradePath.AutoUpdate = attr.Value;
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Get the Service Endpoint Info
        /// if discover port is of https use 443 as defulat if no port present
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication if using username authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">Onetime password</param>
        /// <returns>ServiceEndpointInfo</returns>
        public static Collection<ServiceEndpointInfo> GetServiceEndpointInfo(
            string currentUserType, string authType,
            string discoveryHost, int discoveryPort,
            string pac = "", string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
        {
            // The collection is created up front, so a failed or empty find returns an empty
            // collection rather than null.
            Collection<ServiceEndpointInfo> endpointInfo = new Collection<ServiceEndpointInfo>();

            System.ServiceModel.Discovery.DiscoveryClient discoveryClient =
                      GetDiscoveryClient(currentUserType, authType,
                        discoveryHost, discoveryPort, pac, userName, pswd, activating, oneTimePassword);

            // -1 tells GetDiscoveryMetadata not to set MaxResults, so FindCriteria keeps its
            // default limit and every endpoint that answers is collected.
            int maxResults = -1;

            // get Endpoint's metadata
            Collection<Uri> scopes = new Collection<Uri>();
            string endpointScopes = "rm://discovery/info/ServiceEndpoint";
            // This single scope matches endpoints of any server type that advertise
            // ServiceEndpoint information.
            scopes.Add(new Uri(endpointScopes));
            Collection<System.ServiceModel.Discovery.EndpointDiscoveryMetadata> edmCollection =
                    GetDiscoveryMetadata(discoveryClient, scopes, maxResults);

            if (edmCollection != null && edmCollection.Count > 0)
            {
                // Builds one ServiceEndpointInfo per discovered endpoint, in the order the find
                // returned them.
                foreach (System.ServiceModel.Discovery.EndpointDiscoveryMetadata edm in edmCollection)
                {
                    ServiceEndpointInfo serviceInfo = new ServiceEndpointInfo();

                    // parse host & port
                    string endpointStr = edm.Address.ToString();
                    // The host and port are parsed from the address text. Splitting on "//"
                    // separates the scheme part from the rest, the text before the first "/" is
                    // the authority, and ":" separates host and port. Example: an https address
                    // with no port gives the single part of the host and the port "443"; a net.tcp
                    // address with host and port 808 gives the port "808".
                    String[] splitString = { "//" };
                    var strLocation = endpointStr.Split(splitString, StringSplitOptions.RemoveEmptyEntries);
                    string[] arrStrLocation = strLocation[1].Split('/')[0].Split(':');
                    serviceInfo.Host = arrStrLocation[0];
                    // The default port is applied only when no port is written and the scheme text
                    // contains https. Any other scheme without a port has no second element to
                    // read on the next line.
                    if ((arrStrLocation.Length == 1) && strLocation[0].ToLower().Contains("https"))
                    {
                        serviceInfo.Port = "443";
                    }
                    else
                    {
                    serviceInfo.Port = arrStrLocation[1];
                    }
                    // Endpoints without extensions are still added, with only host and port
                    // filled.
                    if (edm.Extensions != null && edm.Extensions.Count > 0)
                    {
                        // When an endpoint has one or two extensions, the whole method returns
                        // null and discards the entries already collected.
                        if (edm.Extensions.Count < 3)
                            return null;

                        // Status, version and type are read from the third extension, and only
                        // when it is named "server".
                        XElement element = edm.Extensions[2];
                        if ((element != null) && (element.Name == "server"))
                        {
                            XAttribute attr = element.Attribute("status");
                            if (attr != null)
                            {
                                serviceInfo.Status = attr.Value;
                            }
                            attr = element.Attribute("rmversion");
                            if (attr != null)
                            {
                                serviceInfo.RMVersion = attr.Value;
                            }
                            attr = element.Attribute("type");
                            if (attr != null)
                            {
                                serviceInfo.Type = attr.Value;
                            }
                        }
                    }
                    endpointInfo.Add(serviceInfo);
                }
            }

            // Empty when the find failed or matched nothing. Null only when an endpoint had one or
            // two extensions.
            return endpointInfo;
        }

        /// <summary>
        /// Get the RM System Discovery Info
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication if using username authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">Onetime password</param>
        /// <returns>RMSystemDiscoveryInfo</returns>
        public static RMSystemDiscoveryInfo GetRMSystemDiscoveryInfo(
            string currentUserType, string authType,
            string discoveryHost, int discoveryPort,
            string pac = "", string userName = null, SecureString pswd = null, bool activating = false, string oneTimePassword = "")
        {
            // Stays null when the find failed or returned no endpoint.
            RMSystemDiscoveryInfo info = null;

            //create a discovery client
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient =
                GetDiscoveryClient(currentUserType, authType, discoveryHost,
                discoveryPort, pac, userName, pswd, activating, oneTimePassword);

            // get discoveryServer's ServerInfo endpoint
            Collection<Uri> scopes = new Collection<Uri>();
            scopes.Add(new Uri("rm://discovery/type/RMDiscoveryServer"));
            // The scopes select the discovery server endpoint that publishes ServerInfo; at most
            // one endpoint is read.
            scopes.Add(new Uri("rm://discovery/info/ServerInfo"));
            Collection<System.ServiceModel.Discovery.EndpointDiscoveryMetadata> edmCollection =
                                GetDiscoveryMetadata(discoveryClient, scopes, 1);
            // A result object is created for any non-empty result, even one that carries no usable
            // scopes or extensions.
            if (edmCollection != null && edmCollection.Count > 0)
            {
                //create RMSystemDiscoveryInfo
                info = new RMSystemDiscoveryInfo();

                foreach (Uri uri in edmCollection[0].Scopes)
                {
                    if ((uri != null) && (uri.AbsolutePath != null))
                    {
                        // The scope path must have at least three segments, or UriFormatException
                        // is thrown. There is no break here, so when "host" or "rmversion" appears
                        // in several scopes, the last one wins.
                        string[] arrScopeUriParts = uri.AbsolutePath.Split('/');
                        if (arrScopeUriParts.Length < 3)
                        {
                            throw new UriFormatException("Invalid Uri format in Scope");
                        }

                        switch (arrScopeUriParts[1])
                        {
                            case "host":
                                info.DiscoveryServerHost = arrScopeUriParts[2];
                                break;
                            case "rmversion":
                                info.RMVersion = arrScopeUriParts[2];
                                break;
                        }
                    }
                }

                if (edmCollection[0].Extensions != null && edmCollection[0].Extensions.Count > 0)
                {
                    // Unlike the other readers, every extension is examined. A later element with
                    // the same name overwrites values written by an earlier one.
                    foreach (XElement element in edmCollection[0].Extensions)
                    {
                        if (element.Name == "DatabaseConnection")
                        {
                            XAttribute attr = element.Attribute("rmversion");
                            if (attr != null)
                            {
                                // The values go into the DBConnectionInfo object held by info. The
                                // attributes are copied without trimming, and a missing attribute
                                // leaves its value unchanged.
                                info.DBConnectionInfo.RMVersion = attr.Value;
                            }
                            attr = element.Attribute("host");
                            if (attr != null)
                            {
                                info.DBConnectionInfo.Host = attr.Value;
                            }
                            attr = element.Attribute("instance");
                            if (attr != null)
                            {
                                info.DBConnectionInfo.Instance = attr.Value;
                            }
                            attr = element.Attribute("dbname");
                            if (attr != null)
                            {
                                info.DBConnectionInfo.DBName = attr.Value;
                            }
                        }
                        else if (element.Name == "UpgradePath")
                        {
                            // The UpgradePath element fills the nested UpgradePathInfo in the same
                            // way; other element names are ignored.
                            XAttribute attr = element.Attribute("rmversion");
                            if (attr != null)
                            {
                                info.UpgradePathInfo.RMVersion = attr.Value;
                            }
                            attr = element.Attribute("autoupdate");
                            if (attr != null)
                            {
                                info.UpgradePathInfo.AutoUpdate = attr.Value;
                            }
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// This method retrieves discovery metadata
        /// </summary>
        /// <param name="discoveryClient"></param>
        /// <param name="scopes"></param>
        /// <param name="maxResults"></param>
        /// <returns></returns>
        static Collection<EndpointDiscoveryMetadata> GetDiscoveryMetadata(
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient,
            Collection<Uri> scopes, int maxResults = 1)
        {
            // Stays null when the client is null or when the find fails with a swallowed error.
            Collection<EndpointDiscoveryMetadata> edmCollection = null;

            if (discoveryClient != null)
            {
                try
                {
                    FindCriteria criteria = new FindCriteria();
                    // With null scopes the criteria carry no scope filter, and every endpoint the
                    // service answers with can match.
                    if (scopes != null)
                    {
                        foreach (Uri scope in scopes)
                        {
                            criteria.Scopes.Add(scope);
                        }
                    }
                    // -1 or below leaves MaxResults at its default. Zero and positive values are
                    // applied as given.
                    if (maxResults > -1)
                    {
                        criteria.MaxResults = maxResults;
                    }

                    // DiscoveryFind may reimport the client certificate when a cryptographic error
                    // is buried in a TargetInvocationException, and then rethrows that exception.
                    edmCollection = DiscoveryFind(discoveryClient, criteria).Endpoints;
                }
                catch (CommunicationObjectFaultedException) { throw; }
                catch (TargetInvocationException t)
                {
                    // A TargetInvocationException is rethrown only when its direct inner exception
                    // is a CommunicationObjectFaultedException. Any other
                    // TargetInvocationException is swallowed, and the method returns null.
                    if (t.InnerException != null && t.InnerException is CommunicationObjectFaultedException)
                    {
                        throw;
                    }

                } //nothing to do here, just return null result
                catch (Exception err)
                {
                    // All other errors are only written to the console, together with the inner
                    // exception's message if there is one; the method then returns null.
                    Console.WriteLine("This client was unable to connect to the Discovery Service: {0}", err.Message);
                    if (err.InnerException != null)
                    {
                        Console.WriteLine(" Inner exception: {0}", err.InnerException.Message);
                    }
                }
            }

            return edmCollection;
        }

        /// <summary>
        /// Check Certificate Configuration
        /// </summary>
        /// <param name="currentUserType"></param>
        /// <param name="certList"></param>
        static void ValidateCertConfiguration(string currentUserType, List<CertificateObj> certList)
        {
            // Lazy query over the caller's list of entries whose certificateType is exactly
            // "ClientCertificate". Count() and First() each run it again.
            var certConsideredList = certList
                .Where(p => p.certificateType == "ClientCertificate");

            CertificateObj certConsidered = null;

            // With more than one client certificate entry, every entry must name a clientType,
            // otherwise CertificateNameMismatched is thrown. The entry is then chosen by the
            // user-type GUID. A GUID not listed below leaves certConsidered null.
            if (certConsideredList.Count() > 1)
            {
                ValidateClientType(certConsideredList);

                // Each GUID is paired with one clientType value: CPS, PROXY, CRUNCHER, JOBSERVER,
                // RMSERVER, DBSERVER or RMSERVERUTILITY. The first entry with that clientType is
                // taken.
                if (currentUserType == "{8442AEE9-C610-4FEB-8577-2977C98C6DE2}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "CPS");
                }
                else if (currentUserType == "{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "PROXY");
                }
                else if (currentUserType == "{63F60FC3-5285-4062-9230-78CF8AF47B84}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "CRUNCHER");
                }
                else if (currentUserType == "{9C00CBC0-0A69-4A17-B396-C8F96218EB42}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "JOBSERVER");
                }
                else if (currentUserType == "{0F779104-6291-4621-B5BD-FF72D7161D8F}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "RMSERVER");
                }
                else if (currentUserType == "{5177A281-6C74-4B5B-AD75-7C57CF2C56A3}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "DBSERVER");
                }
                else if (currentUserType == "{1EA8321A-374A-4888-880A-70F4617F53E6}")
                {
                    certConsidered = certList.Find(p =>
                    p.certificateType == "ClientCertificate"
                    && p.clientType == "RMSERVERUTILITY");
                }
            }
            else
            {
                    // With exactly one entry, that entry is used without checking its clientType.
                    // With none, First throws InvalidOperationException.
                    certConsidered = certConsideredList.First();
            }

            //add ClientCertificate only into the certListConsidered List
            certList.Clear();
            // The caller's list is changed in place to hold exactly one element, the chosen entry,
            // which is null when no GUID branch matched. ValidateCertificate relies on that single
            // entry.
            certList.Add(certConsidered);
        }

        /// <summary>
        /// Check Certificate
        /// </summary>
        /// <param name="certList"></param>
        private static void ValidateClientType(IEnumerable<CertificateObj> certList)
        {
            // Only the client certificate entries are passed in here. A null or empty clientType
            // on any of them stops the selection.
            foreach (CertificateObj certObj in certList)
            {
                if (String.IsNullOrEmpty(certObj.clientType))
                {
                    throw new CommonException(CommonErrorCode.CertificateNameMismatched);
                }
            }
        }

        /// <summary>
        /// Validate client Certificate.
        /// </summary>
        /// <param name="currentUserType">Client Id</param>
        public static void ValidateCertificate(string currentUserType)
        {
            // The section is copied into a new list because ValidateCertConfiguration clears and
            // refills the list it is given. Working on the section's own list would change the
            // configuration data that later calls read.
            List<CertificateObj> certList =
                new List<CertificateObj>((List<CertificateObj>)ConfigurationManager.GetSection("CertificateSection"));

            //Validate the cert configuration
            ValidateCertConfiguration(currentUserType, certList);

            // Checks the one entry that remains after the configuration step.
            ValidateCertificate(certList, currentUserType);
        }

        /// <summary>
        /// Validate client Certificate.
        /// </summary>
        /// <param name="certList"></param>
        /// <param name="currentUserType">Client Id</param>
        private static void ValidateCertificate(List<CertificateObj> certList, string currentUserType)
        {
            // After ValidateCertConfiguration the list holds a single entry, so Find returns that
            // entry if its type is ClientCertificate.
            CertificateObj certObj = certList.Find(p => p.certificateType == "ClientCertificate");
            //find the client certificate
            if (certObj.storeLocation.ToString().Equals("CurrentUser"))
            {
                // Four user types, with a CurrentUser store location, go through the import path.
                // Every other combination falls through to the lookup by findType below.
                if (currentUserType.Equals("{8442AEE9-C610-4FEB-8577-2977C98C6DE2}") ||
                    currentUserType.Equals("{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}") ||
                    currentUserType.Equals("{63F60FC3-5285-4062-9230-78CF8AF47B84}") ||
                    //LRTestClient and PKITestClient CurrentUserType
                    currentUserType.Equals("{1EA8321A-374A-4888-880A-70F4617F53E6}"))
                {
                    //Check client cert in CommonCPSCLient store (store location = CurrentUser) 
                    //for CommonCPS, Proxy and Cruncher client and also for these two users.
                    if (!SamlTokenCertificateUtility.IsCustomerCertificateInStore(
                        certObj.storeLocation, certObj.storeName,
                        certObj.value.ToString()))
                    {
                        // A missing certificate is imported from disk, using the configured value
                        // as the certificate name. Only CLIENT_CERT_256_Name can be imported; any
                        // other name throws CertificatePathNotFound.
                        ImportClientCertificate(certObj.value.ToString());
                    }
                    // After the existence check or the import, the method returns and skips the
                    // findType lookup below.
                    return;
                }
            }

            // The store is searched with the configured storeLocation, storeName, findType and
            // value. A miss throws CertificateNotFound, with no import attempt.
            if (!SamlTokenCertificateUtility.IsCertificateInStore(
                        certObj.storeLocation, certObj.storeName, certObj.findType,
                        certObj.value.ToString()))
            {
                throw new CommonException(CommonErrorCode.CertificateNotFound);
            }
        }

        /// <summary>
        /// Import a certificate file if it's for client and not existed in CommonCPSClient store
        /// The cert file should be put in default path
        /// The password is retrieved from internal api
        /// The cert name will be verified if it's compliant to a fixed name.
        /// </summary>
        /// <param name="certificateName"></param>
        /// <param name="forceReplace"></param>
        public static void ImportClientCertificate(string certificateName, bool forceReplace = false)
        {
            // The certificate folder lies under the all-users application data folder.
            // Path.Combine does not check that it exists.
            string certDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pritatro\\CommonCPS");
            // A missing folder throws CertificatePathNotFound, with the folder path in the
            // message.
            if (!String.IsNullOrEmpty(certDir) && Directory.Exists(certDir))
            {
                string filePath = null;
                // check cert name
                if (certificateName == CLIENT_CERT_256_Name)
                {
                    // Only the one known name gets a file path. For any other name filePath stays
                    // null, File.Exists(null) is false, and the next check throws.
                    filePath = System.IO.Path.Combine(certDir, CLIENT_CERT_256_FileName);
                }


                //verify certificate path
                if (!File.Exists(filePath))
                {
                    // The message shows the path that was checked, which is empty when filePath is
                    // null.
                    throw new CommonException(CommonErrorCode.CertificatePathNotFound,
                        string.Format(CultureInfo.InvariantCulture, "cert path part not found {0}", filePath));
                }

                //verify cert name
                using (SecureString secPswd = SamlTokenCertificateUtility.GetClientCertPassword(certDir))
                {
                    // The password comes from the certificate folder through GetClientCertPassword
                    // and is disposed when the using block ends. The file is imported into the
                    // CurrentUser My store, and forceReplace is passed through. If the name
                    // returned by the import differs from the requested one (ordinal,
                    // case-sensitive), CertificateNameMismatched is thrown.
                    if (!certificateName.Equals(SamlTokenCertificateUtility.ImportCertificateToStore(
                        filePath, secPswd, "CurrentUser", "My", forceReplace)))
                    {
                        throw new CommonException(CommonErrorCode.CertificateNameMismatched,
                            string.Format(CultureInfo.InvariantCulture, "Import certificate {0} failed", certificateName));
                    }
                }
            }
            else
            {
                // Thrown when the all-users application data folder has no certificate folder.
                throw new CommonException(CommonErrorCode.CertificatePathNotFound,
                    string.Format(CultureInfo.InvariantCulture, "incorrect certDir {0}", certDir));
            }
        }

        /// <summary>
        /// Create a discovey client
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="discoveryHost">The Host of the Discovery Service.</param>
        /// <param name="discoveryPort">The Port of the Discovery Service.</param>
        /// <param name="pac">The Processing Assignment Context.</param>
        /// <param name="userName">The user name used for authentication if using username authentication.</param>
        /// <param name="pswd">The password used for authenticaion.</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <param name="reviseBootSerialNumber"> True means return revised SN </param>
        /// <returns></returns>
        static System.ServiceModel.Discovery.DiscoveryClient GetDiscoveryClient(
            string currentUserType, string authType, string discoveryHost, int discoveryPort,
            string pac, string userName, SecureString pswd, bool activating, string oneTimePassword, bool reviseBootSerialNumber = false)
        {
            // discoveryClient is returned to the caller. discoveryClientObj exists only while the
            // client is being set up, so that the finally block can close a half-built client.
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient = null;
            System.ServiceModel.Discovery.DiscoveryClient discoveryClientObj = null;

            // An unknown user type throws InvalidUserType before any configuration is read.
            ValidateUserType(currentUserType);

            // Platforms older than the NetFx45 stack level throw PlatformNotSupportedException at
            // the end of this method.
            if (IsPlatformSupported())
            {
                // retrieve binding
                string bindingName = "customBinding";
                DiscoveryEndpointInfo discoveryEndpointinfo = null;
                // The DiscoverySection configuration section is cast to
                // List<DiscoveryEndpointInfo>. The first entry whose binding is exactly
                // "customBinding" (ordinal) is used.
                var section = (List<DiscoveryEndpointInfo>)ConfigurationManager.GetSection("DiscoverySection");
                foreach (var info in section)
                {
                    if (String.Equals(info.binding, bindingName, StringComparison.Ordinal))
                    {
                        discoveryEndpointinfo = info;
                        break;
                    }
                }

                if(discoveryEndpointinfo == null)
                {
                    // Thrown as a plain Exception, so the callers' wrapping decides the error code
                    // the user sees.
                    throw new Exception("Invalid DiscoveryEndpoint configuration!");
                }

                // The CustomBinding(string) constructor loads the named binding configuration as a
                // new instance on each call. AddCustomAttribute then adds exactly one Custom
                // element, with RMDiscoveryServer as the relying party type and the discovery host
                // and port as the token issuer location. GetDiscoveryAddress moves the configured
                // discovery address to the same host and port.
                CustomBinding customBinding = new CustomBinding(discoveryEndpointinfo.bindingConfiguration);

                // add custom element
                AddCustomAttribute(customBinding, currentUserType, authType, "RMDiscoveryServer", discoveryHost, discoveryPort, pac, activating, oneTimePassword, reviseBootSerialNumber);

                //retrieve discovery address
                EndpointAddress discoveryAddress = GetDiscoveryAddress(discoveryEndpointinfo, discoveryHost, discoveryPort);
                
                // The try ensures that a client whose credential setup fails is closed before the
                // exception leaves this method.
                try
                {
                    //create discovery client
                    discoveryClientObj = new System.ServiceModel.Discovery.DiscoveryClient(
                        new System.ServiceModel.Discovery.DiscoveryEndpoint(customBinding, discoveryAddress));
                    // Certificate and UserName are matched exactly, as in the factory methods.
                    // UserName requires a non-empty userName, otherwise RMServiceUnavailable is
                    // thrown with an ArgumentException inside. A null password then throws
                    // ArgumentNullException.
                    if (authType == "Certificate")
                    {
                        // Set the Client Certificate
                        discoveryClientObj.SetCertificate();
                    }
                    else if (authType == "UserName")
                    {
                        // Set the Client User Credentials - used for LRTestClient
                        if (String.IsNullOrEmpty(userName))
                        {
                            throw new CommonException(CommonErrorCode.RMServiceUnavailable, new ArgumentException("userName"));
                        }

                        SetClientCredentials(discoveryClientObj.ChannelFactory, userName, pswd);
                    }

                    // Revocation checking of the service certificate is turned off for every
                    // authType, not only for UserName.
                    discoveryClientObj.ChannelFactory.Credentials.ServiceCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
                    discoveryClient = discoveryClientObj;
                    // Clearing the local hands ownership to the caller, so the finally block will
                    // not close the client that is returned.
                    discoveryClientObj = null;
                }
                finally
                {
                    // Reached with a non-null client only when setup threw after the client was
                    // constructed.
                    if (discoveryClientObj != null)
                    {
                        discoveryClientObj.Close();
                    }
                }
            }
            else
            {
                // Thrown after the user type check, so an unknown user type is reported first even
                // on an unsupported platform.
                throw new PlatformNotSupportedException("This platform is not supported.");
            }
            // The caller owns the returned client and must close it.
            return discoveryClient;
        }

        /// <summary>
        /// Get the Service Endpoints from the DiscoveryClient
        /// </summary>
        /// <param name="discoveryClient">The DiscoveryClient</param>
        /// <param name="contractType">The type of communication contract to search</param>
        /// <param name="svcType">The endpoint type to search</param>
        /// <param name="maxResults">The maximum number of results to return</param>
        /// <returns></returns>
        static Collection<EndpointDiscoveryMetadata> GetServiceEndpoints(
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient,
            Type contractType, string svcType, int maxResults = 2)
        {
            // Stays null when the client is null or when a swallowed error occurs.
            Collection<EndpointDiscoveryMetadata> edmCollection = null;

            if (discoveryClient != null)
            {
                Collection<Uri> scopes = new Collection<Uri>();
                // The scope for svcType comes from TypeConverter. The service must match all three
                // scopes: its type, Online status, and ServiceEndpoint information.
                string endpointScopes = TypeConverter.GetServerScopeFromServiceTypeName(svcType);
                string statusScopes = "rm://discovery/status/Online";
                string infoScopes = "rm://discovery/info/ServiceEndpoint";
                scopes.Add(new Uri(endpointScopes));
                scopes.Add(new Uri(statusScopes));
                scopes.Add(new Uri(infoScopes));
                try
                {
                    // The criteria match only endpoints that publish the contract of contractType,
                    // which the callers pass as typeof(TChannel).
                    FindCriteria criteria = new FindCriteria(contractType);

                    if (scopes != null)
                    {
                        foreach (Uri scope in scopes)
                        {
                            criteria.Scopes.Add(scope);
                        }
                    }
                    // The default of 2 stops the find after two matching endpoints.
                    // GetCompatibleEndpoint then chooses between them in response order.
                    criteria.MaxResults = maxResults;

                    // A fault from the token request can surface here directly, or wrapped in a
                    // TargetInvocationException raised during Find.
                    edmCollection = DiscoveryFind(discoveryClient, criteria).Endpoints;
                }
                catch (FaultException) { throw; }
                catch (CommunicationObjectFaultedException) { throw; }
                catch (TargetInvocationException t)
                {
                    // Three fault reasons and a faulted channel are rethrown, still wrapped, so
                    // the duplex callers can read them from InnerException. An
                    // EndpointNotFoundException becomes CommonException
                    // DiscoveryServerUnreachable, which keeps the unreachable case distinct.
                    if (t.InnerException != null)
                    {
                        if (t.InnerException is FaultException &&
                            ((FaultException)t.InnerException).Reason.ToString() == "USER_NOT_ACTIVATED")
                        {
                            throw;
                        }
                        else if (t.InnerException is FaultException &&
                        ((FaultException)t.InnerException).Reason.ToString() == "MACHINE_NOT_ACTIVATED")
                        {
                            throw;
                        }
                        else if(t.InnerException is FaultException &&
                        ((FaultException)t.InnerException).Reason.ToString() == "SECURITY_TOKEN_REQUEST_WAS_DENIED")
                        {
                            throw;
                        }
                        else if (t.InnerException is CommunicationObjectFaultedException)
                        {
                            throw;
                        }
                        else if (t.InnerException is EndpointNotFoundException)
                        {
                            //Throw a new exception to return in the error code in the ERROR Message.
                            throw new CommonException(CommonErrorCode.DiscoveryServerUnreachable, t);
                        }                        
                    }
                    // Any other TargetInvocationException, including one that carries a
                    // FINGERPRINT_VALIDATE_FAILED fault, is rethrown as it is. The duplex callers
                    // find the fault one level down.
                    throw;
                }
                catch (Exception err)
                {
                    // Other errors are written to the console and the log, and the method returns
                    // null. Callers treat null as "nothing found" and try again after their sleep.
                    Console.WriteLine("This client was unable to connect to the Discovery Service: {0}", err.Message);
                    if (err.InnerException != null)
                    {
                        Console.WriteLine(" Inner exception: {0}", err.InnerException.Message);
                    }
                    LogManager.GetLogger("SamTokenHelper").Error(err, err.Message);
                }
            }

            return edmCollection;
        }

        /// <summary>
        /// Validates that the user type is a known one
        /// </summary>
        /// <param name="userType">Client Id.</param>
        private static void ValidateUserType(string userType)
        {
            // The user type must appear, with an exact match, in the list returned by
            // EnvironmentUtility.GetUserTypeList; otherwise InvalidUserType is thrown.
            if (!SamlCommonUtility.EnvironmentUtility.GetUserTypeList().Contains(userType))
            {
                throw new CommonException(CommonErrorCode.InvalidUserType);
            }
        }

        /// <summary>
        /// Checks whether the given host is the local machine
        /// </summary>
        /// <param name="targetHost">The host name or IP address</param>
        /// <returns></returns>
        private static bool IsLocalHost(string targetHost)
        {
            // A null host throws CommonException wrapping ArgumentNullException. Any error raised
            // by the lookup is written to the console and answered with false.
            bool isLocal = false;
            if (targetHost == null)
            {
                throw new CommonException("No hostname or IPAddress provided", new ArgumentNullException("targetHost"));
            }

            try
            {
                isLocal = NetworkInfoUtility.IsLocalHost(targetHost);
            }
            catch (Exception err)
            {
                Console.WriteLine("Error validating the server address. Assuming the address is not local... " + err.Message);
            }

            return isLocal;
        }
        #endregion

        #region Authentication method methods
        /// <summary>
        /// Get the default authentication method
        /// </summary>
        /// <param name="clientType"></param>
        /// <returns></returns>
        public static string GetDefaultAuthenticationMethod(string clientType)
        {
            // Certificate for all client but CPS
            string defAuthMethod = "Certificate";
            // The default is Windows only for the one GUID that ValidateCertConfiguration pairs
            // with clientType CPS, compared ordinally. Every other value, including null, gets
            // Certificate.
            if (String.Equals(clientType, "{8442AEE9-C610-4FEB-8577-2977C98C6DE2}"))
            {
                defAuthMethod = "Windows";
            }
            return defAuthMethod;
        }

        /// <summary>
        /// set the authentication method for the specified client type
        /// </summary>
        /// <param name="clientType"></param>
        /// <param name="methodValue"></param>
        /// <returns></returns>
        public static bool SaveAuthenticationMethod(string clientType, string methodValue)
        {
            // The value is validated first. An invalid method returns false without touching the
            // registry.
            if (ValidateAuthenticationMethod(methodValue))
            {
                try
                {
                    // Stays null for user types that have no registry value name, which makes the
                    // method return false.
                    string name = null;

                    // write to registry
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(ClientAuthMethodRegistryKey.BasePath, true);

                    // The key under HKLM is opened for writing. A missing key gives null and the
                    // result false; missing write access makes OpenSubKey throw, and that is
                    // logged and answered with false.
                    if (regKey != null)
                    {
                        // Only three user-type GUIDs have registry value names here: those
                        // ValidateCertConfiguration pairs with CPS, PROXY and CRUNCHER.
                        switch (clientType)
                        {
                            case "{8442AEE9-C610-4FEB-8577-2977C98C6DE2}":
                                name = ClientAuthMethodRegistryKey.CPS;
                                break;
                            case "{FBE8DAE5-28F6-4854-A6C6-C1388FECFF6A}":
                                name = ClientAuthMethodRegistryKey.PROXY;
                                break;
                            case "{63F60FC3-5285-4062-9230-78CF8AF47B84}":
                                name = ClientAuthMethodRegistryKey.CRUNCHER;
                                break;
                        }
                        if (name != null)
                        {
                            // The method value is stored exactly as given, in whatever case the
                            // caller used.
                            regKey.SetValue(name, methodValue);
                            return true;
                        }
                    }
                }
                catch(Exception err)
                {
                    // Any exception is written to the console and the method returns false.
                    Console.WriteLine("Can not set authentication method: " + err.Message);
                }
            }
            return false;
        }

        /// <summary>
        /// This method validates auth method
        /// </summary>
        /// <param name="authMethod"></param>
        /// <returns></returns>
        public static bool ValidateAuthenticationMethod(string authMethod)
        {
            // Accepts Windows, UserName or Certificate in any case. The factory methods compare
            // authType case-sensitively, so a value such as "certificate" passes here but does not
            // select the certificate branch there.
            bool valid = false;
            if (!String.IsNullOrEmpty(authMethod))
            {
                if (authMethod.Equals("Windows", StringComparison.OrdinalIgnoreCase) ||
                    authMethod.Equals("UserName", StringComparison.OrdinalIgnoreCase) ||
                    authMethod.Equals("Certificate", StringComparison.OrdinalIgnoreCase))
                {
                    valid = true;
                }
            }
            return valid;
        }
        #endregion
        #endregion

        #region private methods
        #region Get EndpointAddress of Discovery/Token Issue/WS_PKI Server

        /// <summary>
        /// Get discovery endpoint address 
        /// </summary>
        /// <param name="discoveryEnpointInfo"></param>
        /// <returns></returns>
        private static EndpointAddress GetDiscoveryAddress(DiscoveryEndpointInfo discoveryEnpointInfo, string targetHost, int targetPort)
        {
            // Builds the discovery address from the configured address, with the caller's host and
            // port. The identity of the address comes from the shared server identity provider.
            EndpointAddress address = null;

            // An entry or address that is null throws "Invalid Discovery Client Address!". An
            // address that is not a valid absolute URI throws UriFormatException from new Uri.
            if (discoveryEnpointInfo != null && discoveryEnpointInfo.address != null)
            {
                Uri uri = new Uri(discoveryEnpointInfo.address);
                // Set the URL to the passed in Host and Port - but retain the URL from the config file.
                if (uri.Host != targetHost || uri.Port != targetPort)
                {
                    if (uri.Scheme.Equals("net.pipe", StringComparison.OrdinalIgnoreCase))
                    {
                        uri = new Uri(string.Format(CultureInfo.InvariantCulture, "{0}://{1}{2}", uri.Scheme, targetHost, uri.AbsolutePath));
                    }
                    else
                    {
                        uri = new Uri(string.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}{3}", uri.Scheme, targetHost, targetPort, uri.AbsolutePath));
                    }
                }

                // The identity is taken from the provider each call, and the resulting address
                // replaces any identity in configuration.
                EndpointIdentity identity = CryptographyFacade.GetServerIdentityProvider().Get();
                address = new EndpointAddress(uri, identity);
            }
            else
            {
                throw new Exception("Invalid Discovery Client Address!");
            }
            return address;
        }

        /// <summary>
        /// Get token issue endpoint address
        /// </summary>
        /// <param name="issuerInfo"></param>
        /// <returns></returns>
        private static EndpointAddress GetTokenIssuerAddress(TokenIssuerInfo issuerInfo, string targetHost, int targetPort)
        {
            // Same host and port rewrite as GetDiscoveryAddress, for the token issuer, but the
            // resulting address carries no identity.
            EndpointAddress address = null;

            // A missing issuer entry, which happens when no TokenIssuerSection entry matched
            // authType, ends here with "Invalid Token Issuer Address!".
            if (issuerInfo != null && issuerInfo.address != null)
            {
                Uri uri = new Uri(issuerInfo.address);
                // Set the URL to the passed in Host and Port - but retain the URL from the config file.
                if (uri.Host != targetHost || uri.Port != targetPort)
                {
                    if (String.Equals(uri.Scheme, "net.pipe", StringComparison.OrdinalIgnoreCase))
                    {
                        uri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}{2}", uri.Scheme, targetHost, uri.AbsolutePath));
                    }
                    else
                    {
                        uri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}:{2}{3}", uri.Scheme, targetHost, targetPort, uri.AbsolutePath));
                    }
                }
                address = new EndpointAddress(uri);
            }
            else
            {
                throw new Exception("Invalid Token Issuer Address!");
            }
            return address;
        }

        /// <summary>
        /// Get Token Issuer Binding
        /// </summary>
        /// <param name="issuerInfo"></param>
        /// <returns></returns>
        private static Binding GetTokenIssuerBinding(TokenIssuerInfo issuerInfo)
        {
            // The issuer binding is chosen by name and built from the named configuration section.
            // Both names must be non-empty.
            Binding binding = null;

            if (issuerInfo != null && !String.IsNullOrEmpty(issuerInfo.binding)
                    && !String.IsNullOrEmpty(issuerInfo.bindingConfiguration))
            {
                // The names are compared case-sensitively; any other binding name throws. Each
                // constructor loads the named section and throws if that section is missing.
                if (issuerInfo.binding == "ws2007HttpBinding")
                {
                    binding = new WS2007HttpBinding(issuerInfo.bindingConfiguration);
                }
                else if (issuerInfo.binding == "wsHttpBinding")
                {
                    binding = new WSHttpBinding(issuerInfo.bindingConfiguration);
                }
                else if (issuerInfo.binding == "netTcpBinding")
                {
                    binding = new NetTcpBinding(issuerInfo.bindingConfiguration);
                }
                else if (issuerInfo.binding == "wsFederationHttpBinding")
                {
                    binding = new WSFederationHttpBinding(issuerInfo.bindingConfiguration);
                }
                else if (issuerInfo.binding == "ws2007FederationHttpBinding")
                {
                    binding = new WS2007FederationHttpBinding(issuerInfo.bindingConfiguration);
                }
                else
                {
                    throw new Exception("The Issuer Binding - " + issuerInfo.binding + " is not supported");
                }
            }
            else
            {
                // A null issuer entry or an empty binding name or configuration name ends here.
                throw new Exception("Invalid Token Issuer Binding!");
            }
            return binding;
        }
        #endregion

        /// <summary>
        /// Get Custom Request Parameters
        /// </summary>
        /// <param name="currentUserType">Client Id.</param>
        /// <param name="authType">Client Authentication Mode.</param>
        /// <param name="rpType">The  relying party type. (Hostname of the server for PKI-Server which is used for a cache look-up in the STS store 
        /// and svcType for all other clients which is used by the STS to identify the service type.</param>
        /// <param name="pac">Processing Assignment Context</param>
        /// <param name="oneTimePassword">The one time password</param>
        /// <param name="activating">It's activating or not.</param>
        /// <param name="reviseBootSerialNumber"> True means return revised SN </param>
        /// <returns></returns>
        private static XmlElement GetCustomRequestParameters(string currentUserType, string authType, string rpType, string pac, string oneTimePassword="", bool activating=false, bool reviseBootSerialNumber = false)
        {
            // Get User Name
            string userName = WindowsIdentity.GetCurrent().Name;

            // Get Machine Name
            string hostName = System.Net.Dns.GetHostName();

            // Get Machine SID
            string hostSid = String.Empty;

            // The user name sent in the request is the Windows account of the running process,
            // from WindowsIdentity.GetCurrent, not the userName used for UserName login. The
            // activating flag is sent as the text True or False.
            string activatingStr = activating ? Boolean.TrueString : Boolean.FalseString;

            // Get Fingerprint
            string fingerPrint = string.Empty;
            // The store path comes from pac and the user type, and is fed to the fingerprint hash.
            // Errors here are not caught and stop the request.
            string ptc = SamlCommonUtility.EnvironmentUtility.GetCurrentStorePath(pac, currentUserType);
            try
            {
                // reviseBootSerialNumber is true only on the retry that follows a
                // FINGERPRINT_VALIDATE_FAILED fault.
                fingerPrint = OSUtility.GetHostIDHash(ptc, reviseBootSerialNumber);
            }
            catch
            {
                // Any failure of the fingerprint hash sends an empty fingerprint instead of
                // stopping the request.
                fingerPrint = String.Empty;
            }
            try
            {
                string valueType;
                // The SID is looked up for the host name followed by "$", the name form of a
                // computer account. When the name cannot be resolved, the SID stays empty.
                SecurityIdentifier scurIdentifier = NameResolver.ResolveName(null, hostName + "$", out valueType);
                if (scurIdentifier != null)
                {
                    hostSid = scurIdentifier.Value;
                }
            }
            catch
            {
                // A lookup error also leaves the SID empty.
                hostSid = String.Empty;
            }

            // Set the Custom Request Attributes
            XmlElement xmlCustomRequestParameter = new XmlDocument().CreateElement("cps", "Custom", "http://commoncps/RMIdP/sts/claims");
            // Each attribute lives in its own namespace, built from the claims namespace plus the
            // claim name. The relying party type is svcType, the discovered type, or
            // RMDiscoveryServer for discovery clients. The one-time password is empty unless the
            // caller gave one.
            xmlCustomRequestParameter.SetAttribute("AppId", "http://commoncps/RMIdP/sts/claims/AppId", currentUserType);
            xmlCustomRequestParameter.SetAttribute("Hostname", "http://commoncps/RMIdP/sts/claims/Hostname", hostName);
            xmlCustomRequestParameter.SetAttribute("Username", "http://commoncps/RMIdP/sts/claims/Username", userName);
            xmlCustomRequestParameter.SetAttribute("AuthCredentialTypeName", "http://commoncps/RMIdP/sts/claims/AuthCredentialTypeName", authType);
            xmlCustomRequestParameter.SetAttribute("OneTimePasswordTypeName", "http://commoncps/RMIdP/sts/claims/OneTimePasswordTypeName", oneTimePassword);
            xmlCustomRequestParameter.SetAttribute("RelyingPartyType", "http://commoncps/RMIdP/sts/claims/RelyingPartyType", rpType);
            xmlCustomRequestParameter.SetAttribute("HostSidTypeName", "http://commoncps/RMIdP/sts/claims/HostSidTypeName", hostSid);
            xmlCustomRequestParameter.SetAttribute("FingerprintTypeName", "http://commoncps/RMIdP/sts/claims/FingerprintTypeName", fingerPrint);
            xmlCustomRequestParameter.SetAttribute("ActivatingName", "http://commoncps/RMIdP/sts/claims/ActivatingName", activatingStr);

            // The element belongs to a throwaway XmlDocument. AddCustomAttribute places it in the
            // issued token's additional request parameters.
            return xmlCustomRequestParameter;
        }

        /// <summary>
        /// Update the Proxy Address using the passed in targetHost and targetPort
        /// </summary>
        /// <param name="proxy">The proxy to be updated</param>
        /// <param name="targetHost">The targetHost passed in from the calling method</param>
        /// <param name="targetPort">The targetPort passed in from the calling method</param>
        private static void UpdateProxyAddress(ChannelFactory proxy, string targetHost, int targetPort)
        {
            // Rewrites only when host or port differ from the caller's. Example: a configured
            // net.tcp address on another port keeps its scheme and path and takes the caller's
            // host and port. A net.pipe address takes only the host.
            Uri uri = proxy.Endpoint.Address.Uri;
            // Set the URL to the passed in Host and Port - but retain the URL from the config file.
            if (uri.Host != targetHost || uri.Port != targetPort)
            {
                Uri newProxyUri = null;
                if (String.Equals(uri.Scheme, "net.pipe", StringComparison.OrdinalIgnoreCase))
                {
                    newProxyUri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}{2}", uri.Scheme, targetHost, uri.AbsolutePath));
                }
                else
                {
                    newProxyUri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}:{2}{3}", uri.Scheme, targetHost, targetPort, uri.AbsolutePath));
                }

                // The existing identity is kept, so a DNS or certificate identity from
                // configuration survives the move.
                proxy.Endpoint.Address = new EndpointAddress(newProxyUri, proxy.Endpoint.Address.Identity);
            }
        }

        /// <summary>
        /// Return an updating address if the original address matches localhost and targethost
        /// the new address has host name updated
        /// if address matches remote host, address is returned
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        static EndpointAddress UpdateEndpointAddress(EndpointAddress address, string newHost)
        {
            // A null address gives null, and the callers then create a factory with that null
            // address.
            EndpointAddress endpointAddress = null;

            if (address != null)
            {
                Uri uri = null;
                // The host is always replaced, even when it already equals newHost. A net.pipe
                // address gets no port. Other schemes keep the port of the discovered address,
                // because only the host is taken from the caller.
                if (String.Equals(address.Uri.Scheme, "net.pipe", StringComparison.OrdinalIgnoreCase))
                {
                    uri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}{2}", address.Uri.Scheme, newHost, address.Uri.AbsolutePath));
                }
                else
                {
                    uri = new Uri(String.Format(CultureInfo.InvariantCulture,"{0}://{1}:{2}{3}", address.Uri.Scheme, newHost, address.Uri.Port, address.Uri.AbsolutePath));
                }

                // The discovered identity is kept here. The private factory overloads later
                // replace it with the provider's identity.
                endpointAddress = new EndpointAddress(uri, address.Identity);
            }

            return endpointAddress;
        }

        /// <summary>
        /// This method validates if deployed platform is supported by Security Token Service
        /// </summary>
        /// <returns></returns>
        private static bool IsPlatformSupported()
        {
            // Compares OSUtility.GetOSVersion with the enum member NetFx45 by enum order.
            return OSUtility.GetOSVersion() >= NwStackMode.NetFx45;
        }

        /// <summary>
        /// This method validate if deployed platform is supported for websocket channels
        /// </summary>
        /// <returns></returns>
        private static bool IsWebsocketSupported()
        {
            // Websocket channels require the stack level reported as Wcf48 or higher.
            // IsEndpointCompatible uses this to drop https endpoints on older stacks.
            return OSUtility.GetOSVersion() >= NwStackMode.Wcf48;
        }

        /// <summary>
        /// This method validates the client
        /// </summary>
        /// <param name="endpointName"></param>
        /// <returns></returns>
        private static bool ValidateClient(string currentUserType, string endpointName)
        {
            // The order is fixed: platform first, then user type, then the endpoint configuration.
            // Each failure raises its own exception type before the factory exists.
            bool needFed = false;
            if (IsPlatformSupported())
            {
                ValidateUserType(currentUserType);

                needFed = ValidateFederatedEndpointConfiguration(endpointName);
            }
            else
            {
                throw new PlatformNotSupportedException("This platform is not supported.");
            }

            // false means no usable federated endpoint of that name, and every caller turns it
            // into "Improperly configured endpoint !".
            return needFed;
        }

        /// <summary>
        /// This method validates the endpoint configuration
        /// </summary>
        /// <returns></returns>
        private static bool ValidateFederatedEndpointConfiguration(string endpointName)
        {
            // Returns true when a client endpoint of this name (case-insensitive) exists and its
            // binding is not netNamedPipeBinding (case-sensitive). A null name matches no
            // endpoint.
            bool needFed = false;
            try
            {
                System.ServiceModel.Configuration.ClientSection clientSection =
                    ConfigurationManager.GetSection("system.serviceModel/client") as System.ServiceModel.Configuration.ClientSection;

                if (clientSection != null)
                {
                    var endpointList = clientSection.Endpoints;
                    if (endpointList != null)
                    {
                        foreach (System.ServiceModel.Configuration.ChannelEndpointElement ep in endpointList)
                        {
                            // The first endpoint with a matching name decides the result, and the
                            // loop stops there.
                            if (string.Equals(ep.Name, endpointName, StringComparison.OrdinalIgnoreCase)
                                && !string.Equals(ep.Binding, "netNamedPipeBinding", StringComparison.Ordinal))
                            {
                                needFed = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Configuration.ConfigurationErrorsException ex)
            {
                // if any stuffs failed - throw an exception
                throw new CommonException("Error in client endpoint configuration", ex);
            }

            return needFed;
        }

        /// <summary>
        /// get best matched endpoint from list
        /// </summary>
        /// <param name="edmCollection"></param>
        /// <returns></returns>
        private static EndpointDiscoveryMetadata GetCompatibleEndpoint(Collection<EndpointDiscoveryMetadata> edmCollection, string currentUserType)
        {
            // Only the first endpoint that passes IsEndpointCompatible is examined. Later
            // endpoints are never considered, even if this one turns out to be rejected.
            EndpointDiscoveryMetadata discoveredEDM = null;

            // Get the version of the executing assembly
            var executingAssemblyName = Assembly.GetExecutingAssembly().GetName();
            Version assemblyVersion = executingAssemblyName.Version;
            // Get client type from current User type
            string clientType = SamlCommonUtility.EnvironmentUtility.GetClientTypeFromCurrentUserTypeName(currentUserType);

            // Endpoints are checked in the order the find returned them.
            foreach (EndpointDiscoveryMetadata edm in edmCollection)
            {
                //use metadata compatible flag as the first condition
                if (IsEndpointCompatible(edm))
                {
                    // The result depends on the order of the extensions. Every extension that is
                    // not CompatibleClients sets the result to this endpoint. A CompatibleClients
                    // element ends the scan: a matching client either sets the result or returns
                    // null, and without a match the result keeps only what earlier extensions set.
                    foreach (XElement ele in edm.Extensions)
                    {
                        // Get Compatible element
                        if (ele.Name.LocalName == "CompatibleClients")
                        {
                            //Get compatible clients
                            var compatibleClients = ele.Elements("CompatibleClient");
                            foreach (XElement client in compatibleClients)
                            {
                                // The client type from EnvironmentUtility is compared with the
                                // trimmed type attribute, ignoring case. Only the first matching
                                // CompatibleClient is used.
                                if (client.Attribute("type") != null
                                    && string.Equals(client.Attribute("type").Value.Trim(),
                                    clientType, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (client.Attribute("minrmversion") != null)
                                    {
                                        // An empty or blank minrmversion throws CommonException
                                        // rather than being skipped.
                                        if (String.IsNullOrWhiteSpace(client.Attribute("minrmversion").Value))
                                        {
                                            throw new CommonException("minrmversion must be provided for Compatible client");
                                        }
                                        Version minVersion;
                                        try
                                        {
                                            minVersion = new Version(client.Attribute("minrmversion").Value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new CommonException("Invalid version in the Compatible client list");
                                        }

                                        // A version below the minimum rejects the whole search and
                                        // returns null, without trying other endpoints.
                                        if (assemblyVersion < minVersion)
                                        {
                                            return null;
                                        }

                                        // A missing or blank maxrmversion means no upper bound.
                                        if (client.Attribute("maxrmversion") != null
                                         && !String.IsNullOrWhiteSpace(client.Attribute("maxrmversion").Value))
                                        {
                                            Version maxVersion;
                                            try
                                            {
                                                maxVersion = new Version(client.Attribute("maxrmversion").Value);
                                            }
                                            catch (Exception)
                                            {
                                                throw new CommonException("Invalid client version format in the Compatible client list");
                                            }
                                            // A version above the maximum also returns null for
                                            // the whole method.
                                            if (assemblyVersion > maxVersion)
                                            {
                                                return null;
                                            }
                                        }

                                        if (client.Attribute("excludedrmversions") != null)
                                        {
                                            string[] arrExcludedRMVersions = client.Attribute("excludedrmversions")
                                                .Value.Trim().Split(';');
                                            foreach (string verStr in arrExcludedRMVersions)
                                            {
                                                if (!String.IsNullOrWhiteSpace(verStr))
                                                {
                                                    try
                                                    {
                                                        var excludedVersion = new Version(verStr);
                                                        if (excludedVersion == assemblyVersion)
                                                        {
                                                            return null;
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                        throw new CommonException("Invalid client version format in the Compatible client list");
                                                    }
                                                }
                                            }
                                        }

                                    }
                                    else //no compatible client list is found to have a match with assemblyVersion
                                    {
                                        // A matching client entry without minrmversion is treated
                                        // as incompatible.
                                        return null;
                                    }
                                    // All checks have passed, so this endpoint becomes the result
                                    // and the search over CompatibleClient elements stops.
                                    discoveredEDM = edm;
                                    break;
                                }
                            }
                            break;
                        }
                        discoveredEDM = edm;
                    }
                    // Exits after the first compatible endpoint. An endpoint with no extensions
                    // leaves the result null.
                    break;
                }
            }
            return discoveredEDM;
        }

        /// <summary>
        /// Get a discovery service
        /// </summary>
        /// <param name="discoveryClient"></param>
        /// <param name="findCriteria"></param>
        /// <returns></returns>
        private static FindResponse DiscoveryFind(
            System.ServiceModel.Discovery.DiscoveryClient discoveryClient, FindCriteria findCriteria)
        {
            // Stays null only when Find throws, and in that case this method rethrows.
            FindResponse findResp = null;

            try
            {
                // Find blocks until its duration ends or MaxResults endpoints have answered.
                findResp = discoveryClient.Find(findCriteria);
            }
            catch (TargetInvocationException tgtEx1)
            {
                Exception ex = tgtEx1 as Exception;
                // Walks the chain of inner exceptions down to the first CryptographicException, or
                // to the innermost exception if there is none.
                while (ex.InnerException != null && !(ex is System.Security.Cryptography.CryptographicException))
                {
                    ex = ex.InnerException;
                }

                if (ex is System.Security.Cryptography.CryptographicException)
                {
                    // On a cryptographic error, the client certificate named by the CN of the
                    // current client certificate is reimported with forceReplace. The original
                    // exception is still rethrown, so this attempt fails and a later attempt can
                    // use the replaced certificate.
                    ImportClientCertificate(
                        certificateName: SamlTokenCertificateUtility.GetCNfromDN(discoveryClient.ClientCredentials.ClientCertificate.Certificate.SubjectName),
                        forceReplace: true);

                    //let the exception throw
                    throw;
                }

                // Any other TargetInvocationException is rethrown without change for
                // GetServiceEndpoints or GetDiscoveryMetadata to classify.
                throw;
            }

            return findResp;
        }

        /// <summary>
        /// This method checks whether the endpoint's channel type can be used on this platform
        /// </summary>
        /// <param name="edm"></param>
        /// <returns></returns>
        private static bool IsEndpointCompatible(EndpointDiscoveryMetadata edm)
        {
            // An endpoint is compatible unless a "server" extension rules it out. An endpoint
            // without such an element is always compatible.
            bool compatible = true;

            foreach (XElement ele in edm.Extensions)
            {
                // Get server element
                if (ele.Name.LocalName == "server")
                {
                    bool suportWebsocket = true;
                    // websocketEnabled defaults to true. Boolean.Parse accepts only true or false,
                    // in any case, and throws FormatException for any other text.
                    if (ele.Attribute("websocketEnabled") != null)
                    {
                        suportWebsocket = Boolean.Parse(ele.Attribute("websocketEnabled").Value.Trim());
                    }
                    // When the stack level is below Wcf48, https endpoints are rejected and every
                    // other scheme is accepted.
                    if (!IsWebsocketSupported())
                    {
                        //websocket endpoints can't be used on this platform, so mark them as not compatible
                        if(String.Compare(edm.Address.Uri.Scheme, "https",StringComparison.Ordinal) == 0)
                        {
                            compatible = false;
                            break;
                        }
                        else
                            continue;
                    }
                    else if ((suportWebsocket && String.Compare(edm.Address.Uri.Scheme, "net.tcp",StringComparison.Ordinal) == 0)
                        || (!suportWebsocket && String.Compare(edm.Address.Uri.Scheme, "https",StringComparison.Ordinal) == 0))
                    {
                        compatible = false;
                        break;
                    }
                    
                }
            }

            // Decided by the first server element that rules the endpoint out. Otherwise the
            // endpoint stays compatible.
            return compatible;
        }
        #endregion
    }
}
