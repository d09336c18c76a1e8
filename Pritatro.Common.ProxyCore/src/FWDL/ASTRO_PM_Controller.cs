/*
 * Drives a Provisioning Manager web service over HTTPS with Basic authentication and a client
 * certificate taken from the local machine store, and parses the XML it returns. AddRemoveRadio
 * snapshots a job, builds one POST, PUT or DELETE DataGroupRadioAssignment request per allowed
 * attempt, and sends them through SendAsyncWithRetries. On success it asks the manager to
 * distribute the change, and it returns the resulting assignment ID, or -1 after a delete or an
 * exception. populateTrunkingList reads the database and data versions first, then fetches the
 * trunking data group list for those versions and loads it into ASTRO_FWDL_TrunkingDataGroupList.
 */
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.ResourceRepository;
using Force.DeepCloner;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Pritatro.Common.ProxyCore.FWDL
{
    /// <summary>
    ///  Controller for the ASTRO Provisioning Manager
    /// </summary>
    public class ASTRO_PM_Controller : IASTRO_PM_Controller
    {
        /// <summary>
        /// Base address for every request, built once in the constructor as the URL, a colon and
        /// the port; the certificate callbacks also match server certificate subjects against this
        /// text.
        /// </summary>
        private string m_pmUri;
        private readonly AppConfiguration _appConfiguration;
        private readonly ICommonLog _logger;
        private string m_clientHostName;
        private string m_pmUrl;
        private string m_pmPort;
        /// <summary>
        /// Deep copy of the job passed to the latest AddRemoveRadio call, replaced at the start of
        /// each call; request bodies and the returned ID are read from it, not from the caller's
        /// job.
        /// </summary>
        private GdsJob bufferedGdsJob;

        /// <summary>
        /// Size of the request array and the maximum number of send attempts in
        /// SendAsyncWithRetries; seeded from configuration in the constructor.
        /// </summary>
        public uint GdgRequestRetryCount { get; set; }
        /// <summary>
        /// Pause between failed send attempts, in milliseconds; seeded from configuration in the
        /// constructor.
        /// </summary>
        public uint GdgRetryDelayTimeInMs { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ASTRO_PM_Controller"/> class.
        /// </summary>
        /// <param name="clientHostName">Name of the client host.</param>
        /// <param name="activeGDSUrl">The active GDS URL.</param>
        /// <param name="activeGDSPort">The active GDS port.</param>
        /// <param name="appConfiguration">The configuration file for the application</param>
        /// <param name="logger">Logger instance for application</param>
        public ASTRO_PM_Controller(string clientHostName, string activeGDSUrl, string activeGDSPort, AppConfiguration appConfiguration, ICommonLog logger)
        {
            m_clientHostName = clientHostName;
            m_pmUrl = activeGDSUrl;
            m_pmPort = activeGDSPort;
            _appConfiguration = appConfiguration;
            _logger = logger;
            // For example, URL "X" and port "8443" give "X:8443". Every path appended later starts
            // with a slash.
            m_pmUri = m_pmUrl + ":" + m_pmPort;
            GdgRetryDelayTimeInMs = appConfiguration.FwdlGdGJobRadioWaitDurationInMs;
            GdgRequestRetryCount = appConfiguration.FwdlGdgJobRetryCount;
        }

        /// <summary>
        /// Returns the assignment ID from the manager, the job's existing ID when the manager
        /// rejects the request, or -1 after a successful delete or any exception.
        /// </summary>
        public async Task<int> AddRemoveRadio(GdsJob job, bool removeRadio)
        {
            return await AddRemoveRadioToTrunkingDataGroupAssignment(job, removeRadio);
        }
        /// <summary>
        /// Adds the remove radio to trunking data group assignment.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <param name="removeRadio">if set to <c>true</c> [remove radio], the assignment record is deleted when no radios remain in it.</param>
        /// <returns>
        /// The PM assigned DataGroupRadioAssignmentID
        /// </returns>
        private async Task<int> AddRemoveRadioToTrunkingDataGroupAssignment(GdsJob job, bool removeRadio)
        {
            // Starts as the job's current ID, so a rejected request (neither 201 nor 200) hands
            // that ID back unchanged.
            int DataGroupRadioAssignmentID = job.DataGroupRadioAssignmentID;
            JavaScriptSerializer jsonSer = new JavaScriptSerializer();
            bool deleteDataGroupRadioAssignmentIDinPM = false;
            try
            {
                bufferedGdsJob = new GdsJob();
                if (job != null)
                {
                    // The copy isolates request building from any change the caller makes to the
                    // job while the awaits below are pending.
                    bufferedGdsJob = job.DeepClone();
                }
                #region Build POST 
                // Both URLs start as the same collection path; POST uses it as is, while PUT and
                // DELETE append the assignment ID to removeUrl.
                string addUrl = m_pmUri + PMDataGroupRadioAssignmentRequest.PMDataGroupRadioAssignmentRequestUri;
                string removeUrl = m_pmUri + PMDataGroupRadioAssignmentRequest.PMDataGroupRadioAssignmentRequestUri;
                // One message per attempt, because an HttpRequestMessage cannot be sent twice;
                // SendAsyncWithRetries moves to the next element after each failed attempt.
                HttpRequestMessage[] request = new HttpRequestMessage[GdgRequestRetryCount];

                HttpMethod method;
                // collect the radios to be listed in the assignment
                Dictionary<string, DeviceInfo> radiosToUpdate = new Dictionary<string, DeviceInfo>();
                // Only radios that affiliated with the talkgroup or timed out waiting to affiliate
                // go into the body; radios in any other state are left out of the assignment list.
                foreach (KeyValuePair<string, DeviceInfo> pairRadioInfo in bufferedGdsJob.RadioList)
                {
                    if (pairRadioInfo.Value.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.RadioAffiliatedWithTG
                        || pairRadioInfo.Value.GdgJobRadioStatusInfo.RadioJobState == GdgJobRadioState.RadioDidNotAffiliateWithTgTimeout)
                    {
                        radiosToUpdate.Add(pairRadioInfo.Key, pairRadioInfo.Value);
                    }
                }

                // Every pass builds the same request, because nothing in the loop changes
                // bufferedGdsJob or radiosToUpdate.
                for (int i = 0; i < GdgRequestRetryCount; i++)
                {
                    // ID 0 means the manager has no record for this job yet, so a new one is
                    // created on the collection path.
                    if (bufferedGdsJob.DataGroupRadioAssignmentID == 0)
                    {
                        method = HttpMethod.Post;
                    }
                    else if (!removeRadio || radiosToUpdate.Count >= 1)
                    {
                        // Existing record that is kept: either radios are being added or radios
                        // remain after a removal. For example, ID 31 gives the path ending
                        // "/DataGroupRadioAssignment/31".
                        method = HttpMethod.Put;
                        addUrl = removeUrl + "/" + bufferedGdsJob.DataGroupRadioAssignmentID.ToString();
                    }
                    else
                    {
                        // Removal that leaves no qualifying radios deletes the whole record; the
                        // flag makes a 200 response return -1 instead of the old ID.
                        method = HttpMethod.Delete;
                        addUrl = removeUrl + "/" + bufferedGdsJob.DataGroupRadioAssignmentID.ToString();
                        deleteDataGroupRadioAssignmentIDinPM = true;
                    }

                    request[i] = new HttpRequestMessage(method, addUrl);

                    XNamespace pmi = "pmi/xsd";
                    XNamespace pmiCommon = "pmi/pmiCommon/xsd";
                    XNamespace wscs = "http://astro25.radiovendor.example/webServiceCommonSchema/xsd";
                    // The body lists each radio as "/pmi/IvdRadio/" plus its RadioID (radio 1001
                    // gives "/pmi/IvdRadio/1001"), names the talkgroup as
                    // "/pmi/TrunkingDataGroup/" plus GdsTalkGroupID, and copies the job's security
                    // group reference as is.
                    XDocument pmDataGroupRadioXMLDoc = new XDocument(
                        new XDeclaration("1.0", "UTF-8", "yes"),
                        new XElement(pmi + "DataGroupRadioAssignment",
                            new XAttribute(XNamespace.Xmlns + "pmi", pmi),
                            new XAttribute(XNamespace.Xmlns + "pmiCommon", pmiCommon),
                            new XAttribute(XNamespace.Xmlns + "wscs", wscs),
                            new XElement(pmi + "ivdradioList",
                                radiosToUpdate.Select(x => new XElement(pmi + "ivdradioRefUri", "/pmi/IvdRadio/" + x.Value.RadioID.ToString()))
                            ),
                            new XElement(pmi + "trunkingdatagroupRefUri", "/pmi/TrunkingDataGroup/" + bufferedGdsJob.GdsTalkGroupID.ToString()),
                            new XElement(pmi + "securitygroupRefUri", bufferedGdsJob.pmSecurityRefUri)));

                    string reqContent = pmDataGroupRadioXMLDoc.ToString();

                    // Strips every backslash from the serialized XML before it is sent as the
                    // UTF-8 body.
                    request[i].Content = new StringContent(reqContent.Replace("\\", ""), Encoding.UTF8, "application/xml");
                    request[i].Headers.Add("ContentType", "application/xml; version=pmi-0500");
                    string userPass = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", "radiomgr", "<pm-password>");
                    // HTTP Basic credentials are the Base64 of the ASCII "user:password" pair.
                    string encodedUserPass = Convert.ToBase64String(Encoding.ASCII.GetBytes(userPass));
                    request[i].Headers.Authorization = new AuthenticationHeaderValue("Basic", encodedUserPass);
                }
                // All the messages share one method, so the first one is enough to choose the log
                // line.
                if (request[0].Method == HttpMethod.Post)
                {
                    _logger.Loging("FWDL : First time affiliating radio with talkgroup on PM", LogLevel.Info);
                }
                else if (request[0].Method == HttpMethod.Put)
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "FWDL : affiliating or deaffiliating radio with talkgroup on PM"
                        , bufferedGdsJob.DataGroupRadioAssignmentID.ToString()), LogLevel.Info);
                }
                else if (request[0].Method == HttpMethod.Delete)
                {
                    _logger.Loging(string.Format(CultureInfo.InvariantCulture, "FWDL : deaffiliating radio with talkgroup and delete the DataGroupRadioAssignment record on PM"
                        , bufferedGdsJob.DataGroupRadioAssignmentID.ToString()), LogLevel.Info);
                }
                #endregion Build and Post

                #region Read response, parse Provisioning Manager result
                // Throws CommonException when no attempt got a response; the catch below turns
                // that into -1.
                HttpResponseMessage startResp = await SendAsyncWithRetries(request);
                string returnValue = await startResp.Content.ReadAsStringAsync();
                // 201 Created answers a POST; the new record's path arrives in the url element of
                // the response.
                if (startResp.StatusCode == HttpStatusCode.Created)
                {
                    XDocument ivdDocument = new XDocument();
                    ivdDocument = XDocument.Parse(returnValue, LoadOptions.None);
                    XNamespace wscs = "http://astro25.radiovendor.example/webServiceCommonSchema/xsd";
                    string valuePMUri = ivdDocument.Element(wscs + "url").Value;
                    // Removing the collection prefix leaves only the number, so
                    // "/pmi/DataGroupRadioAssignment/42" gives 42. A response without that element
                    // throws, which the catch turns into -1.
                    DataGroupRadioAssignmentID = int.Parse(valuePMUri.Replace("/pmi/DataGroupRadioAssignment/", ""));
                    // A failed distribution is only logged; the new ID is still returned.
                    if (!DistributeCommit())
                    {
                        _logger.Loging("FWDL : Provisioning Manager was unable to distribute changes", LogLevel.Error);
                    }
                }
                else if (startResp.StatusCode == HttpStatusCode.OK)
                {
                    // 200 OK answers a PUT or DELETE.
                    DataGroupRadioAssignmentID = bufferedGdsJob.DataGroupRadioAssignmentID; //After an update, the PM ID does not change
                    if (deleteDataGroupRadioAssignmentIDinPM)
                    {
                        // -1 tells the caller the record no longer exists on the manager.
                        DataGroupRadioAssignmentID = -1;
                    }
                    if (!DistributeCommit())
                    {
                        _logger.Loging("FWDL : Provisioning Manager was unable to distribute changes", LogLevel.Error);
                    }
                }
                else
                {
                    // Any other status is treated as an error whose body is XML; a body that does
                    // not parse throws into the catch below.
                    XDocument errorDocument = new XDocument();
                    errorDocument = XDocument.Parse(returnValue, LoadOptions.None);
                    XNamespace wc = "http://astro25.radiovendor.example/webServiceCommonSchema/xsd";
                    string errorMessageDesc = "";
                    // Each element named "message", in any namespace, overwrites the last, so the
                    // deepest-last one in document order is kept.
                    foreach (XNode node in errorDocument.DescendantNodes())
                    {
                        if (node is XElement)
                        {
                            XElement e = (XElement)node;
                            if (e.Name.LocalName.Equals("message"))
                            {
                                errorMessageDesc = e.Value;
                            }
                        }
                    }
                    string logInfoErrString = Resources.PM_HttpResponse_Error_Info + " : " + startResp.StatusCode.ToString() + " : " + startResp.StatusCode.ToString()
                        + " : " + startResp.ReasonPhrase + " : " + errorMessageDesc;
                    // Records the text on the caller's job, not on the buffered copy, so the
                    // caller can show it.
                    ProcessGdgError(logInfoErrString, string.Empty, job);
                }

                #endregion Read response, parse Provisioning Manager result
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which for wrapped HTTP failures usually
                // holds the underlying cause.
                string message = String.Empty;
                if (ex.InnerException != null && !String.IsNullOrEmpty(ex.InnerException.Message))
                {
                    message = ex.InnerException.Message;
                }
                else if (!String.IsNullOrEmpty(ex.Message))
                {
                    message = ex.Message;
                }
                _logger.Loging("FWDL : Proxy was unable to update PM record.  " + message, LogLevel.Error);
                // -1 on any failure, the same value used after a successful delete.
                DataGroupRadioAssignmentID = -1;
            }
            return DataGroupRadioAssignmentID;
        }
        /// <summary>
        /// Writes the error text to job.MoreDetails and logs it, with logInfo appended on a new
        /// line.
        /// </summary>
        private void ProcessGdgError(string errorInfo, string logInfo, GdsJob job)
        {
            job.MoreDetails = errorInfo;
            string logMsg = errorInfo + Environment.NewLine + logInfo;
            _logger.Loging(logMsg, LogLevel.Error);
        }
        #region HttpMessageHandler Retries
        /// <summary>
        /// Sends an HTTP request with several retries.  This is used to account for sporadic delays and failures that occur during
        /// normal PM operations
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        private async Task<HttpResponseMessage> SendAsyncWithRetries(HttpRequestMessage[] request)
        {
            // Builds a new handler and client on every call, so each call opens its own connection
            // settings.
            WebRequestHandler handler = new WebRequestHandler();
            X509Certificate2 clientCertificate = null;
            // First certificate in the LocalMachine personal store whose subject matches this
            // distinguished name; with no match, requests go out without a client certificate.
            var certificates = GetCertificatesFromStore(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectDistinguishedName, "OU=COMMON_CPS, C=US, O=Example_Vendor_LMR, CN=CommonCps256Client");
            if (certificates != null && certificates.Count > 0)
            {
                clientCertificate = certificates[0];
            }
            if (clientCertificate != null)
            {
                handler.ClientCertificates.Add(clientCertificate);
            }
            // SslPolicyErrors is a flags value and each test below is an equality, so only a
            // single clean result, or a name mismatch alone whose subject contains m_pmUri, is
            // accepted; any combination of errors returns false.
            handler.ServerCertificateValidationCallback = (s, cert, chain, sslPolicyErrors) =>
            {
                bool bOk = false;
                if (sslPolicyErrors == SslPolicyErrors.None) // Good certificate.
                    bOk = true;
                else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)   // Invalid Certificate Chain
                    bOk = false;
                else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && m_pmUri != null)
                    bOk = (cert.Subject.Contains(m_pmUri));

                return bOk;
            };

            HttpClient client = new HttpClient(handler);
            MediaTypeWithQualityHeaderValue.TryParse("application/xml;version=pmi-0500", out var xmlContentType);
            client.DefaultRequestHeaders.Accept.Add(xmlContentType);

            client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/xml;version=pmi-0500");
            string userPass = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", "radiomgr", "<pm-password>");
            string encodedUserPass = Convert.ToBase64String(Encoding.ASCII.GetBytes(userPass));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encodedUserPass);
            client.BaseAddress = new Uri(m_pmUri);
            // Timeout comes from configuration in whole seconds and applies to each attempt
            // separately.
            client.Timeout = new TimeSpan(0, 0, (int)_appConfiguration.GdgHttpRequestTimeoutInSec);
            HttpResponseMessage startResp = null;
            bool retry = false;
            int count = 0; 
            do
            {
                // Only a transport failure (HttpRequestException) or a timeout
                // (TaskCanceledException) leads to another attempt; any HTTP status, including
                // errors, ends the loop on the first try.
                retry = false;
                try
                {
                    // Uses the count-th prebuilt message, since a message already sent cannot be
                    // reused.
                    startResp = await client.SendAsync(request[count]);
                    break;
                }
                catch (HttpRequestException)
                {
                    // With a retry count of 3, attempts use request[0] to request[2], waiting the
                    // configured delay after the first and second failures only.
                    count++;
                    retry = count < GdgRequestRetryCount;
                }
                catch (TaskCanceledException)
                {
                    count++;
                    retry = count < GdgRequestRetryCount;
                }
                if (retry)
                {
                    await Task.Delay((int)GdgRetryDelayTimeInMs);
                }
            } while (retry);

            // Null here means every attempt failed with a transport error or a timeout.
            if (startResp == null)
            {
                throw new CommonException(Resources.PM_Did_Not_Respond);
            }
            return startResp;
        }
        #endregion HttpMessageHandler Retries
        /// <summary>
        /// Gets the certificates matching the given criteria from a certificate store.
        /// </summary>
        /// <param name="storeLocation">The store location.</param>
        /// <param name="storeName">Name of the store.</param>
        /// <param name="findType">Type of the find.</param>
        /// <param name="findValue">The find value.</param>
        /// <returns></returns>

        private static X509Certificate2Collection GetCertificatesFromStore(StoreLocation storeLocation, StoreName storeName, X509FindType findType, string findValue)
        {
            // Returns all matches, not only valid ones, because the last argument to Find is
            // false.
            X509Certificate2Collection findCollection = null;
            X509Store certStore = new X509Store(storeName, storeLocation);
            try
            {
                // The store is closed in finally even when Find throws.
                certStore.Open(OpenFlags.ReadOnly);
                findCollection = certStore.Certificates.Find(findType, findValue, false);
            }
            finally
            {
                certStore.Close();
            }
            return findCollection;
        }

        // Common function used to communicate with the PM
        // Takes the URL and the appended parameters separately

        private string PMInterface(string URL, string urlVersionParameters, System.Net.Http.HttpMethod method)
        {
            // Sends a request with no body to URL plus "/pm/pmi" plus the given suffix and returns
            // the body only on 200 OK; any other status yields an empty string. It blocks on the
            // result of each asynchronous call.
            string result = string.Empty;
            WebRequestHandler handler = null;
            HttpClient client = null;
            HttpRequestMessage request = null;
            try
            {
                handler = new WebRequestHandler();
                X509Certificate2 clientCertificate = null;
                var certificates = GetCertificatesFromStore(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectDistinguishedName, "OU=COMMON_CPS, C=US, O=Example_Vendor_LMR, CN=CommonCps256Client");
                if (certificates != null && certificates.Count > 0)
                {
                    clientCertificate = certificates[0];
                }
                if (clientCertificate != null)
                {
                    handler.ClientCertificates.Add(clientCertificate);
                }
                handler.ServerCertificateValidationCallback = (s, cert, chain, sslPolicyErrors) =>
                {
                    bool bOk = false;
                    if (sslPolicyErrors == SslPolicyErrors.None) // Good certificate.
                        bOk = true;
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)   // Invalid Certificate Chain
                        bOk = false;
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && m_pmUri != null)
                        bOk = (cert.Subject.Contains(m_pmUri));

                    return bOk;
                };

                // For example, the suffix "/versions" gives the path "/pm/pmi/versions".
                string apiUrl = "/pm/pmi" + urlVersionParameters;
                string addUrl = URL + apiUrl;

                client = new HttpClient(handler);

                request = new HttpRequestMessage(method, addUrl);
                // Add the Header Accept and Authorization to the Request Message
                MediaTypeWithQualityHeaderValue.TryParse("application/xml; version=pmi-0500", out var acceptHeader);
                client.DefaultRequestHeaders.Accept.Add(acceptHeader);
                request.Headers.Add("ContentType", "application/xml; version=pmi-0500");
                string userPass = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", "radiomgr", "<pm-password>");
                string encodedUserPass = Convert.ToBase64String(Encoding.ASCII.GetBytes(userPass));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", encodedUserPass);
                // Waiting on .Result wraps transport failures in AggregateException, which this
                // method does not catch.
                HttpResponseMessage resp = client.SendAsync(request).Result;
                string returnValue = resp.Content.ReadAsStringAsync().Result;

                if (resp.StatusCode == HttpStatusCode.OK)
                {
                    result = returnValue;
                }
            }
            finally
            {
                handler?.Dispose();
                client?.Dispose();
                request?.Dispose();
            }
            return result;
        }
        /// <summary>
        /// Asks the manager to distribute pending changes and returns true only on 200 OK; any
        /// other status or any exception gives false.
        /// </summary>
        private bool DistributeCommit()
        {
            WebRequestHandler handler = null;
            HttpClient client = null;
            HttpRequestMessage request = null;

            try
            {
                handler = new WebRequestHandler();
                X509Certificate2 clientCertificate = null;
                var certificates = GetCertificatesFromStore(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectDistinguishedName, "OU=COMMON_CPS, C=US, O=Example_Vendor_LMR, CN=CommonCps256Client");
                if (certificates != null && certificates.Count > 0)
                {
                    clientCertificate = certificates[0];
                }

                if (clientCertificate != null)
                {
                    handler.ClientCertificates.Add(clientCertificate);
                }

                handler.ServerCertificateValidationCallback = (s, cert, chain, sslPolicyErrors) =>
                {
                    bool bOk = false;
                    if (sslPolicyErrors == SslPolicyErrors.None) // Good certificate.
                        bOk = true;
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors)   // Invalid Certificate Chain
                        bOk = false;
                    else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && m_pmUri != null)
                        bOk = (cert.Subject.Contains(m_pmUri));

                    return bOk;
                };

                string apiUrl = "/pm/pmi/distribute";
                string addUrl = m_pmUri + apiUrl;

                client = new HttpClient(handler);

                request = new HttpRequestMessage(HttpMethod.Post, addUrl);

                MediaTypeWithQualityHeaderValue.TryParse("application/xml; version=pmi-0500", out var acceptHeader);
                client.DefaultRequestHeaders.Accept.Add(acceptHeader);
                
                request.Headers.Add("ContentType", "application/xml; version=pmi-0500");
                string userPass = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", "radiomgr", "<pm-password>");
                string encodedUserPass = Convert.ToBase64String(Encoding.ASCII.GetBytes(userPass));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", encodedUserPass);

                // The body is one empty distributionRequest element in the distribution schema
                // namespace.
                XNamespace pmi = "pmi/pmiDistribution/xsd/0100";
                XDocument pmiDistributionRequestDoc = new XDocument(
                    new XDeclaration("1.0", "UTF-8", "yes")
                    , new XElement(pmi + "distributionRequest"));
                string reqContent = pmiDistributionRequestDoc.ToString();
                request.Content = new StringContent(reqContent.Replace("\\", ""), Encoding.UTF8, "application/xml");
                // Blocks until the manager replies; the body is read but not inspected.
                HttpResponseMessage respDistribute = client.SendAsync(request).Result;
                string returnValue = respDistribute.Content.ReadAsStringAsync().Result;
                if (respDistribute.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                handler?.Dispose();
                client?.Dispose();
                request?.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Reads fixed-width numbers right before the closing tags: the 10 characters before the
        /// databaseVersion close and the 5 before the dataVersion close. For example, "0000001234"
        /// and "00017" give "1234:17".
        /// </summary>
        private string ParsePMIVersion(string versionResponse)
        {
            string tempPMIVersion = versionResponse;
            // If the tag is missing, IndexOf returns -1 and Substring throws; so does a value
            // shorter than the width, because the slice then contains tag characters.
            int dbver = int.Parse(tempPMIVersion.Substring(tempPMIVersion.IndexOf("</pmiCommon:databaseVersion>", StringComparison.Ordinal) - 10, 10), CultureInfo.InvariantCulture);
            int dtver = int.Parse(tempPMIVersion.Substring(tempPMIVersion.IndexOf("</pmiCommon:dataVersion>", StringComparison.Ordinal) - 5, 5), CultureInfo.InvariantCulture);
            return dbver + ":" + dtver.ToString();
        }

        /// <summary>
        /// Two requests in order: the versions first, then the list for exactly those versions.
        /// </summary>
        private string GetTrunkingDataList()
        {
            // An empty string from PMInterface (any non-200 reply) makes ParsePMIVersion throw.
            string[] versions = ParsePMIVersion(PMInterface(m_pmUri, "/versions", HttpMethod.Get)).Split(new char[] { ':' });
            // The split yields the database version then the data version, as ParsePMIVersion
            // joins them.
            string addUrl = "/TrunkingDataGroupList?dbVersion=" + versions[0] + "&dataToVersion=" + versions[1];

            return PMInterface(m_pmUri, addUrl, HttpMethod.Get);
        }

        /// <summary>
        /// Fetches and parses the list in one call; exceptions from either step reach the caller.
        /// </summary>
        public ASTRO_FWDL_TrunkingDataGroupList populateTrunkingList()
        {
            ASTRO_FWDL_TrunkingDataGroupList tdgList = new ASTRO_FWDL_TrunkingDataGroupList();
            // The returned list is ignored because the same items are kept inside tdgList.
            tdgList.createNewList(GetTrunkingDataList()); 
            return tdgList;
        }
    }
    /// <summary>
    /// Used to deserialize the Astro 25 Trunking Data Group List that is returned from the Provisioning Manager
    /// </summary>
    public class ASTRO_FWDL_TrunkingDataGroupList : IEnumerable<TrunkingDataGroupListTrunkingDataGroup>
    {
        /// <summary>
        /// Local element names matched in the "pmi/xsd" namespace in createNewList.
        /// </summary>
        private const string pmiTrunkingDataGroupList = "TrunkingDataGroupList";
        private const string pmiTrunkingDataGroup = "TrunkingDataGroup";
        private const string pmiGroupID = "groupId";
        private const string pmiGroupAlias = "groupAlias";
        private const string pmiFWDLCapable = "fwdlCapable";
        private const string pmiTimestamp = "timestamp";
        private const string pmiObjectID = "objectId";
        private const string pmiSecurityGroupRefURI = "securitygroupRefUri";

        /// <summary>
        /// Backing list for enumeration; createNewList only ever adds to it.
        /// </summary>
        private List<TrunkingDataGroupListTrunkingDataGroup> tdgList = new List<TrunkingDataGroupListTrunkingDataGroup>();

        public ASTRO_FWDL_TrunkingDataGroupList()
        {

        }
        /// <summary>
        /// Each call appends to the existing items, so loading twice into one instance duplicates
        /// them.
        /// </summary>
        public List<TrunkingDataGroupListTrunkingDataGroup> createNewList(string xmlData)
        {
            XDocument doc = ParseXML(xmlData);
            XNamespace astroDev = "pmi/xsd";
            if (doc != null)
            {
                // Matches TrunkingDataGroup elements at any depth, not only direct children of the
                // list element.
                foreach (XElement xe in doc.Descendants(astroDev + pmiTrunkingDataGroup))
                {
                    TrunkingDataGroupListTrunkingDataGroup newItem = new TrunkingDataGroupListTrunkingDataGroup();
                    // Every child is required: a missing one makes .Value throw
                    // NullReferenceException, and a non-numeric groupId or objectId makes
                    // int.Parse throw FormatException.
                    newItem.groupId = int.Parse(xe.Element(astroDev + pmiGroupID).Value, CultureInfo.InvariantCulture);
                    newItem.groupAlias = xe.Element(astroDev + pmiGroupAlias).Value;
                    newItem.fwdlCapable = xe.Element(astroDev + pmiFWDLCapable).Value;
                    newItem.timestamp = xe.Element(astroDev + pmiTimestamp).Value;
                    newItem.objectId = int.Parse(xe.Element(astroDev + pmiObjectID).Value, CultureInfo.InvariantCulture);
                    newItem.securitygroupRefUri = xe.Element(astroDev + pmiSecurityGroupRefURI).Value;
                    tdgList.Add(newItem);
                }
            }
            return tdgList;
        }

        // Determines if the downloaded TrunkingDataGroupList contains the specified talkgroup
        // Returns a boolean value regarding the presence of the specified talkgroup

        public bool ContainsTalkgroup(ASTRO_FWDL_TrunkingDataGroupList trunkingList, int talkgroup)
        {
            // Searches the list passed in, not this instance, and matches the talkgroup against
            // objectId rather than groupId.
            bool containsTG = false;
            foreach (TrunkingDataGroupListTrunkingDataGroup td in trunkingList) 
            {
                // Stops at the first match; an empty list gives false.
                if (td.objectId == talkgroup) 
                {
                    containsTG = true;
                    break;
                }
            }
            return containsTG;
        }
        /// <summary>
        /// Throws XmlException for text that is not well-formed XML, including an empty string.
        /// </summary>
        public XDocument ParseXML(string data)
        {
            XDocument jrXml = new XDocument();
            jrXml = XDocument.Parse(data, LoadOptions.None);
            return jrXml;
        }
        /// <summary>
        /// Enumerates the live list, so items added later by createNewList show up in later
        /// enumerations.
        /// </summary>
        public IEnumerator<TrunkingDataGroupListTrunkingDataGroup> GetEnumerator()
        {
            return tdgList.GetEnumerator();
        }
        /// <summary>
        /// Non-generic form required by IEnumerable; it forwards to the generic enumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    //
    // Summary:
    //     Classes created for the purpose of deserializing of XML result from Provision
    //     Manager
    [XmlType(AnonymousType = true, Namespace = "pmi/xsd")]
    public class TrunkingDataGroupListTrunkingDataGroup
    {

        /// <summary>
        /// Backing fields for the properties below; createNewList fills them directly from the
        /// element values.
        /// </summary>
        private int groupIdField;

        private string groupAliasField;

        private string fwdlCapableField;

        private string timestampField;

        private int objectIdField;

        private string securitygroupRefUriField;

        /// <remarks/>
        public int groupId
        {
            get { return groupIdField; }
            set { groupIdField = value; }
        }

        /// <remarks/>
        public string groupAlias
        {
            get { return groupAliasField; }
            set { groupAliasField = value; }
        }

        /// <remarks/>
        public string fwdlCapable
        {
            get { return fwdlCapableField; }
            set { fwdlCapableField = value; }
        }

        /// <remarks/>
        public string timestamp
        {
            get { return timestampField; }
            set { timestampField = value; }
        }

        /// <remarks/>
        public int objectId
        {
            get { return objectIdField; }
            set { objectIdField = value; }
        }

        /// <remarks/>
        public string securitygroupRefUri
        {
            get { return securitygroupRefUriField; }
            set { securitygroupRefUriField = value; }
        }
    }

    /// <summary>
    /// Plain holder for trunking data group values, with the ID kept as a string and the security
    /// reference as an int.
    /// </summary>
    internal class PMTrunkingDataGroupResonse
    {
        public string groupID { get; set; }
        public string groupAlias { get; set; }
        public string fwdlCapable { get; set; }
        public int objectId { get; set; }
        public int securitygroupRefUri { get; set; }
    }


    /// <summary>
    /// Holds the list path and the two version values used to query the trunking data group list.
    /// </summary>
    internal class PMTrunkingDataGroupRequest
    {
        public string PMTrunkingDataGroupUri { get { return "/pm/pmi/TrunkingDataGroupList"; } } 
        public string dbVersion { get; set; }
        public string dataToVersion { get; set; }
    }

    /// <summary>
    /// Collection path for assignment records; AddRemoveRadio appends it to m_pmUri and, for PUT
    /// and DELETE, adds "/" and the ID.
    /// </summary>
    internal class PMDataGroupRadioAssignmentRequest
    {
        public static string PMDataGroupRadioAssignmentRequestUri { get { return "/pm/pmi/DataGroupRadioAssignment"; } } //pmi/DataGroupRadioAssignment/31
    }

    /// <summary>
    /// Holds an assignment ID as text.
    /// </summary>
    internal class PMDataGroupRadioAssignmentResponse
    {
        public string DataGroupRadioAssignmentID { get; set; }
    }

    /// <summary>
    /// Holds an error code and its text as strings.
    /// </summary>
    internal class ASTRO_FWDL_PMErrorResponse
    {
        public string errorCode { get; set; }
        public string errorString { get; set; }
    }

}
