/*
 * Drives firmware download jobs on a GDS server over HTTPS. It uploads a firmware bundle, confirms
 * the server holds it, opens a broadcast session for a talkgroup, ends that session, and lists
 * active or recent inactive sessions. The job methods pass data forward through a shared GdsJob:
 * UploadFirmwareFile sets GdsFileId, GetFirmwareFileInfo and StartGdgBroadcast read it,
 * StartGdgBroadcast sets GdsJobSessionID, and StopGdgBroadcast builds its URI from that ID. Every
 * request goes through SendAsyncWithRetries, which builds a fresh HttpClient and retries only on
 * transport exceptions. Job methods report failure by returning false and writing the reason to
 * the job through ProcessGdgError, while the two listing methods throw instead.
 */
using AcpCryptoLib;
using Pritatro.Common.CommonLog;
using Pritatro.Common.Communication;
using Pritatro.Common.Communication.Pba;
using Pritatro.Common.CommonConfigFiles;
using Pritatro.Common.CustomException;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Pritatro.CommonCPS.ResourceRepository;
using Pritatro.DPCommon.CommonUtility;
using CommonUtil = Pritatro.Common.Communication.CommonUtil;

namespace Pritatro.Common.ProxyCore.FWDL
{
  /// <summary>
  /// Class to create http connection with GDS for initiating GDG session for FWDL
  /// </summary>
  public class ASTRO_GDS_Controller :IASTRO_GDS_Controller
  {
    /// <summary>
    /// Base address for every request: the URL and port joined by a colon. It is set once in the
    /// constructor and also used as the HttpClient BaseAddress.
    /// </summary>
    private string m_gdsUri;
    /// <summary>
    /// Sent on every request as the clientHostname header.
    /// </summary>
    private string m_clientHostName;
    private string m_gdsPort;
    private readonly AppConfiguration _appConfiguration;
    private readonly ICommonLog _logger;
    #region Properties
    /// <summary>
    /// Number of times to retry connection to GDS.
    /// </summary>
    public uint GdgRequestRetryCount { get; set; }

    /// <summary>
    /// Delay time in ms between GDS connection retries.
    /// </summary>
    public uint GdgRetryDelayTimeInMs { get; set; }
    private string m_gdsUrl;
    /// <summary>
    /// When non-null, SendAsyncWithRetries builds the HttpClient on it instead of on its own
    /// handler, so the certificate store lookup and the server certificate check are skipped.
    /// </summary>
    private HttpMessageHandler _httpMessageHandler;
    #endregion Properties

    #region Public methods

    /// <summary>
    /// Constructor for the Http connection to GDG.
    /// </summary>
    public ASTRO_GDS_Controller(string clientHostName, string activeGDSUrl, string activeGDSPort, AppConfiguration appConfiguration, ICommonLog logger, HttpMessageHandler httpMessageHandler = null)
    {
      m_clientHostName = clientHostName;
      m_gdsUrl = activeGDSUrl;
      m_gdsPort = activeGDSPort;
      _appConfiguration = appConfiguration;
      m_gdsUri = m_gdsUrl + ":" + m_gdsPort;
      // The retry delay and count are copied once from configuration. Both setters stay public, so
      // a caller may change them later, and each new request array is sized from the count at that
      // moment.
      GdgRetryDelayTimeInMs = appConfiguration.FwdlGdGJobRadioWaitDurationInMs;
      GdgRequestRetryCount = appConfiguration.FwdlGdgJobRetryCount;
      _logger = logger;
      _httpMessageHandler = httpMessageHandler;
    }

    /// <summary>
    /// Start Download session radio to talkgroup.
    /// </summary>
    /// <param name="fwdlJob"> ASTRO FWDL job object.</param>
    /// <returns>Status of the Start GDG session in GDS.</returns>
    public async Task<bool> StartGdgBroadcast(GdsJob fwdlJob)
    {
      bool started = false;
      JavaScriptSerializer serializer = new JavaScriptSerializer();

      _logger.Loging(string.Format("FWDL : Attempting to start the GDG session: {0}", fwdlJob.GdsJobSessionID), LogLevel.INFO);

      try
      {
        string requestUri = m_gdsUri + ASTRO_FWDL_GdsSessionRequest.GetRequestUri();
        // One message is built per attempt because HttpClient cannot send the same
        // HttpRequestMessage twice. SendAsyncWithRetries uses index n for attempt n, so the array
        // length must equal GdgRequestRetryCount.
        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {
          httpRequestMessageArray[index] = new HttpRequestMessage
            (HttpMethod.Post, requestUri);
          ASTRO_FWDL_GdsSessionRequest sessionRequest =
            new ASTRO_FWDL_GdsSessionRequest
            { 
              fileID = fwdlJob.GdsFileId.ToString(),
              resourceID= fwdlJob.GdsTalkGroupID.ToString(), 
            };

          // The body carries the uploaded file ID and the talkgroup as resource ID, so GdsFileId
          // must already hold the server's file ID, as UploadFirmwareFile sets it on success.
          httpRequestMessageArray[index].Content = new StringContent(serializer.Serialize(sessionRequest));
          // A custom ContentType request header is added alongside the real Content-Type content
          // header set on the next line; both say JSON.
          httpRequestMessageArray[index].Headers.Add("ContentType", "application/json");
          httpRequestMessageArray[index].Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }
        // Only a transport failure on every attempt raises here; any HTTP status, including error
        // statuses, comes back as a response and is handled below.
        HttpResponseMessage startResp = await this.SendAsyncWithRetries(httpRequestMessageArray);
        string contents = await startResp.Content.ReadAsStringAsync();
        // Only status 200 counts as success; any other status, even another 2xx, goes to the last
        // branch and is parsed as an error object.
        if (startResp.StatusCode == HttpStatusCode.OK)
        {
          ASTRO_FWDL_GdsSessionReply sessionReply = new ASTRO_FWDL_GdsSessionReply();
          // The server replies with a JSON array and only its first entry is checked. An empty
          // array leaves started false without calling ProcessGdgError, so the job gets no new
          // detail text but is still stopped in the finally block.
          List<ASTRO_FWDL_GdsSessionReply> sessionReplyList = serializer.Deserialize<List<ASTRO_FWDL_GdsSessionReply>>(contents);

          if (sessionReplyList.Count > 0)
          {
            sessionReply = sessionReplyList[0];
            // A session counts as started only while the server reports it as PENDING_START; any
            // other status is recorded as a failure.
            if (sessionReply.status == GdgResponseStates.PENDING_START.ToString())
            {
              // A non-numeric fileID or resourceID makes int.Parse throw, which the outer catch
              // turns into the generic request error.
              int result1 = int.Parse(sessionReply.fileID);
              int result2 = int.Parse(sessionReply.resourceID);
              if (result1 == fwdlJob.GdsFileId && result2 == fwdlJob.GdsTalkGroupID)
              {
                // The session ID stored here is the one StopGdgBroadcast later places in its
                // DELETE URI.
                fwdlJob.GdsJobSessionID = int.Parse(sessionReply.sessionID);
                DateTime result3;
                bool success = DateTime.TryParse(sessionReply.startedOn, out result3);
                // If startedOn is missing or cannot be parsed, the local time at the moment this
                // reply is handled is recorded instead.
                fwdlJob.GdsJobStartTime = new DateTime?(success ? result3 : DateTime.Now);

                started = true;
                _logger.Loging("FWDL : GDG Start Firmware Download Session Successful on Talkgroup: " + fwdlJob.GdsTalkGroupID.ToString(), LogLevel.INFO);
              }
              else
              {
                string errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_ReplyContentMismatch);
                string logMsg = string.Format("FWDL : GDG Http Reply content didn't match expected, expected fileID {0}, actual fileID {1}, expected TGID {2} actual TGID {3}",
                  fwdlJob.GdsFileId.ToString(), sessionReply.fileID, fwdlJob.GdsTalkGroupID.ToString(), sessionReply.resourceID);
                ProcessGdgError(errorMsg, logMsg, fwdlJob);
              }
            }
            else
            {
              string errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_ReplyErrorJobNotPending);
              string logMsg = string.Format("FWDL : The GDG job status in GDG Http reply was {0} but expected PENDING", sessionReply.status);
              ProcessGdgError(errorMsg, logMsg, fwdlJob);
            }
          }
        }
        else if (startResp.StatusCode == HttpStatusCode.InternalServerError)
        {
          // A 500 reply is not parsed as JSON; its raw body goes into the message unchanged.
          string errorMsg = Resources.GDG_HttpResponse_Error_Info + " " + startResp.StatusCode
            + " : " + contents.ToString() + " || This is due to the ResourceID either not matching or already be taken such as if another machine is programming FWDL jobs using the same GDG";
          ProcessGdgError(errorMsg, string.Empty, fwdlJob);
        }
        else
        {
          // For other statuses the body is parsed as a single error object, unlike
          // StopGdgBroadcast, which expects a list. A body that does not parse throws into the
          // catch below.
          var errorResp = serializer.Deserialize<ASTRO_FWDL_GdsErrorResponse>(contents);
          var errorMsg = Resources.GDG_HttpResponse_Error_Info + " : " + startResp.StatusCode.ToString() + " : " + errorResp.errorCode + " : " + errorResp.errorString + " : " + contents.ToString();
          ProcessGdgError(errorMsg, string.Empty, fwdlJob);
        }
      }
      catch (Exception)
      {
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        ProcessGdgError(errorMsg, string.Empty, fwdlJob);
      }
      finally
      {
        // Every path that did not set started, including exceptions, mismatched replies and empty
        // replies, moves the job's GDS state with the Stop action, so the job is stopped whenever
        // this returns false.
        if (!started)
          fwdlJob.CurrentGdsState = fwdlJob.MoveNext(CommonUtil.enumGdsAction.Stop);
      }

      return started;
    }

    /// <summary>
    /// GDG Upload firmware
    /// </summary>
    /// <param name="fwdlJob"> GDS FWDL job object.</param>
    /// <returns>Status of the Upload firmware command</returns>
    public async Task<bool> UploadFirmwareFile(GdsJob fwdlJob)
    {
      bool uploaded = false;
      JavaScriptSerializer serializer = new JavaScriptSerializer();
      // Raised to int.MaxValue because the request carries the whole firmware bundle as base64,
      // which can exceed the serializer's default length limit and make Serialize throw.
      serializer.MaxJsonLength = int.MaxValue;

      _logger.Loging(string.Format("FWDL : Begin uploading FW File for FW Version: {0}", fwdlJob.FirmwareVersion), LogLevel.INFO);

      try
      {
        string requestUri = m_gdsUri + ASTRO_FWDL_GdsUploadFirmwareRequest.GetRequestUri();
        /*Note that FirmwareVersion always has a leading 'R' in the string, need to remove it */
        string fwVersion = fwdlJob.FirmwareVersion.Substring(1);

        // A flavor with no mapping gives an empty type string, and the reply check below compares
        // against that.
        string fwType = GetFirmwareType(fwdlJob.FirmwareFlavor);

        // Returns null when the firmware file is missing or any step of building the bundle fails;
        // that null is turned into an exception that the catch below handles.
        byte[] fwFileRawData = GetFirmwareBundleRawData(fwdlJob);

        if (fwFileRawData == null)
        {
          _logger.Loging(string.Format("FWDL : Error uploading FW File for FW Version: {0}", fwdlJob.FirmwareVersion), LogLevel.ERROR);
          // Thrown inside the try, so it lands in the catch below, where the job gets the generic
          // request error and this exception's message is logged as detail.
          throw new CommonException(Resources.UpdateDevice_Astro_InvalidFlashData);
        }

        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {
          httpRequestMessageArray[index] = new HttpRequestMessage(HttpMethod.Post, requestUri);
          // The file name keeps the version's leading R, while the version field drops it: flavor
          // PORTABLE and version "R01.02" give file name "PORTABLE_R01.02.bbf" and version
          // "01.02". Convert runs on each loop pass, so every attempt's request holds its own
          // base64 copy of the bundle.
          ASTRO_FWDL_GdsUploadFirmwareRequest uploadFirmwareRequest =
            new ASTRO_FWDL_GdsUploadFirmwareRequest
            {
              filename = fwdlJob.FirmwareFlavor.ToString() + "_" + fwdlJob.FirmwareVersion + ".bbf",
              firmwareType = fwType,
              version = fwVersion,
              rawDataBase64 = Convert.ToBase64String(fwFileRawData)
              
            };

          httpRequestMessageArray[index].Content = new StringContent(serializer.Serialize(uploadFirmwareRequest));

          httpRequestMessageArray[index].Headers.Add("ContentType", "application/json");
          httpRequestMessageArray[index].Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }

        HttpResponseMessage uploadFirmwareResponse = await this.SendAsyncWithRetries(httpRequestMessageArray);

        string uploadFirmwareContents = await uploadFirmwareResponse.Content.ReadAsStringAsync();

        // Only status 200 is treated as success; every other status is parsed as an error object.
        if (uploadFirmwareResponse.StatusCode == HttpStatusCode.OK)
        {
          ASTRO_FWDL_GdsFirmwareResponse firmwareReply = new ASTRO_FWDL_GdsFirmwareResponse();
          // As in StartGdgBroadcast, an empty reply array returns false and writes no error text
          // on the job.
          List<ASTRO_FWDL_GdsFirmwareResponse> firmwareReplyList = serializer.Deserialize<List<ASTRO_FWDL_GdsFirmwareResponse>>(uploadFirmwareContents);

          if (firmwareReplyList.Count > 0)
          {
            firmwareReply = firmwareReplyList[0];

            // The reply must echo both the flavor code and the version without its R; only then is
            // its fileID taken as the job's file ID.
            if (firmwareReply.firmwareType == fwType && firmwareReply.version == fwVersion)
            {
              // A non-numeric fileID throws here and is reported through the catch as the generic
              // request error.
              int fileId = int.Parse(firmwareReply.fileID);
              // The GdsFileId set here is what GetFirmwareFileInfo puts in its URI and what
              // StartGdgBroadcast sends as fileID.
              fwdlJob.GdsFileId = fileId;
              _logger.Loging("FWDL : GDG Upload Firmware File Successful: " + fwdlJob.GdsFileId.ToString(), LogLevel.INFO);
              uploaded = true;
            }
            else
            {
              var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_ReplyContentMismatch);
              var logMsg = string.Format("FWDL : GDG Http Reply content didn't match expected, expected version {0}, actual version {1}, expected firmware type {2} actual firmware type {3}",
                            fwVersion, firmwareReply.version, fwType, firmwareReply.firmwareType);
              ProcessGdgError(errorMsg, logMsg, fwdlJob);
            }
          }
        }
        else
        {
          // A body that is not a JSON error object throws, and the catch then records the generic
          // error with the parse exception's message.
          var errorResp = serializer.Deserialize<ASTRO_FWDL_GdsErrorResponse>(uploadFirmwareContents);
          var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_HttpResponse_Error_Info + " " + uploadFirmwareResponse.StatusCode.ToString() + ": " + errorResp.errorCode + ": " + errorResp.errorString);
          ProcessGdgError(errorMsg, string.Empty, fwdlJob);
        }
      }
      catch (Exception ex)
      {
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        ProcessGdgError(errorMsg, ex.Message, fwdlJob);
      }

      // Unlike StartGdgBroadcast, a failed upload leaves the job's GDS state unchanged.
      return uploaded;
    }

    /// <summary>
    /// Stop Download session radio to talkgroup.
    /// </summary>
    /// <param name="fwdlJob"> GDS FWDL job object.</param>
    /// <returns>Status of the Stop GDS session in GDS.</returns>
    public async Task<bool> StopGdgBroadcast(GdsJob fwdlJob)
    {
      bool stopped = false;
      JavaScriptSerializer serializer = new JavaScriptSerializer();

      _logger.Loging(string.Format("FWDL : Attempting to stop the GDG session: {0}", fwdlJob.GdsJobSessionID), LogLevel.INFO);

      try
      {

        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {

          ASTRO_FWDL_GdsStopSessionRequest stopSessionRequest = new ASTRO_FWDL_GdsStopSessionRequest();
          // The session ID is appended to the path. With session ID 42, for example, the URI is
          // m_gdsUri, then GdgStopBcstUri, then "42". GdsJobSessionID must hold the ID
          // StartGdgBroadcast stored.
          string requestUri = m_gdsUri + stopSessionRequest.GdgStopBcstUri + fwdlJob.GdsJobSessionID.ToString();
          httpRequestMessageArray[index] = new HttpRequestMessage(System.Net.Http.HttpMethod.Delete, requestUri);
          httpRequestMessageArray[index].Content = new StringContent(serializer.Serialize(stopSessionRequest));

          httpRequestMessageArray[index].Headers.Add("ContentType", "application/json");
          httpRequestMessageArray[index].Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }

        HttpResponseMessage startResp = await this.SendAsyncWithRetries(httpRequestMessageArray);

        string contents = await startResp.Content.ReadAsStringAsync();

        // Only status 200 counts as a clean stop; other statuses go through the error list below.
        if (startResp.StatusCode == HttpStatusCode.OK)
        {
          // On status 200 the job moves to its ended state with the EndSession action before true
          // is returned.
          fwdlJob.CurrentGdsState = fwdlJob.MoveNext(CommonUtil.enumGdsAction.EndSession);
          _logger.Loging(string.Format("FWDL : The GDG session: {0} has been ended successfully", fwdlJob.GdsJobSessionID), LogLevel.INFO);
          stopped = true;
        }
        else
        {

          // Error Case
          var errorResp = new ASTRO_FWDL_GdsErrorResponse();
          // Error bodies here are parsed as a JSON array and only the first entry is used. An
          // empty array returns false without changing the job's state or details.
          var errorResponseList = serializer.Deserialize<List<ASTRO_FWDL_GdsErrorResponse>>(contents);
          if (errorResponseList.Count > 0)
          {
            errorResp = errorResponseList[0];

            // A 404, or a 500 whose error code is one of the five listed, is treated as stopped:
            // the job is ended and true is returned. Any other error returns false.
            if (startResp.StatusCode == HttpStatusCode.InternalServerError || startResp.StatusCode == HttpStatusCode.NotFound)
            {
              if (errorResp.errorCode == GdgErrorResponseStates.SESSION_ALREADY_TERMINATED.ToString()
                || errorResp.errorCode == GdgErrorResponseStates.START_FAILED.ToString()
                || errorResp.errorCode == GdgErrorResponseStates.BROADCAST_END_MISMATCH.ToString()
                || errorResp.errorCode == GdgErrorResponseStates.SESSION_DOES_NOT_EXIST.ToString()
                || errorResp.errorCode == GdgErrorResponseStates.START_IN_PROGRESS.ToString()
                || startResp.StatusCode == HttpStatusCode.NotFound)
              {
                fwdlJob.CurrentGdsState = fwdlJob.MoveNext(CommonUtil.enumGdsAction.EndSession);
                stopped = true;
              }
            }
            // The error text is recorded on the job even when the stop was accepted above, so
            // MoreDetails can hold an error for a call that returned true.
            var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_HttpResponse_Error_Info + " " + startResp.StatusCode.ToString() + ": " + errorResp.errorCode + ": " + errorResp.errorString);
            ProcessGdgError(errorMsg, string.Empty, fwdlJob);
          }
        }
      }
      catch (Exception)
      {
        // Any exception, including the CommonException raised when no attempt got a reply, still
        // ends the job and returns true. An unreachable server or an unparsable reply therefore
        // yields true here rather than false.
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        ProcessGdgError(errorMsg, string.Empty, fwdlJob);

        fwdlJob.CurrentGdsState = fwdlJob.MoveNext(CommonUtil.enumGdsAction.EndSession);
        stopped = true;
      }
      return stopped;
    }

    /// <summary>
    /// Get All Active Jobs of the RMW from the GDG in an Async Http call
    /// </summary>
    /// <returns></returns>
    public async Task<List<ASTRO_FWDL_GdsSessionReply>> getAllActiveJobsFromGDG()
    {
      // Filled only from a status 200 reply; any other status returns this list empty and logs
      // nothing further.
      List<ASTRO_FWDL_GdsSessionReply> gdsActiveSessions = new List<ASTRO_FWDL_GdsSessionReply>();

      JavaScriptSerializer serializer = new JavaScriptSerializer();

      _logger.Loging(string.Format("FWDL : Attempting to get all active jobs from GDG"), LogLevel.INFO);

      try
      {
        /*Build up the URI for the GET call*/
        string requestUri = m_gdsUri + ASTRO_FWDL_GdsSessionRequest.GetAllActiveSessions();
        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {
          httpRequestMessageArray[index] = new HttpRequestMessage(System.Net.Http.HttpMethod.Get, requestUri);
        }
        HttpResponseMessage startResp = await this.SendAsyncWithRetries(httpRequestMessageArray);

        string contents = await startResp.Content.ReadAsStringAsync();

        if (startResp.StatusCode == HttpStatusCode.OK)
        {
          // Entries whose sessionID is null are dropped, so each returned entry has a session ID.
          List<ASTRO_FWDL_GdsSessionReply> sessionReplyList = serializer.Deserialize<List<ASTRO_FWDL_GdsSessionReply>>(contents);
          _logger.Loging("FWDL : Received active jobs from GDG SUCCESSFULLY", LogLevel.INFO);
          foreach (ASTRO_FWDL_GdsSessionReply sessionReply in sessionReplyList)
          {
            if (sessionReply.sessionID != null)
            {
              gdsActiveSessions.Add(sessionReply);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The error is logged and rethrown as a CommonException carrying only the original
        // message, so callers must catch it.
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        _logger.Loging(errorMsg, LogLevel.ERROR);

        throw new CommonException(ex.Message);
      }
      return gdsActiveSessions;
    }

    /// <summary>
    /// Get All inactive Jobs from the GDG in an Async Http call
    /// </summary>
    /// <returns></returns>
    public async Task<List<ASTRO_FWDL_GdsSessionReply>> getAllInActiveJobsFromGDG()
    {
      // Follows the same flow as getAllActiveJobsFromGDG but queries a different path with a day
      // count appended after "=".
      List<ASTRO_FWDL_GdsSessionReply> gdsInActiveSessions = new List<ASTRO_FWDL_GdsSessionReply>();

      // To minimize the load on GDS which stores all the jobs from the beginning of the time
      // the number of days for which the jobs are fetched is limited.
      // This value is 15 days
      int maxNumberOfDays = 15;

      JavaScriptSerializer serializer = new JavaScriptSerializer();

      _logger.Loging(string.Format("FWDL : Attempting to get all inactive jobs from GDG (Jobs older than [" + maxNumberOfDays + "] days)"), LogLevel.INFO);

      try
      {

        /*Build up the URI for the GET call*/
        string requestUri = m_gdsUri + ASTRO_FWDL_GdsSessionRequest.GetAllInActiveSessionsForLastNDays() + "=" + maxNumberOfDays;
        // With maxNumberOfDays at 15, the URI is m_gdsUri, then the path from
        // GetAllInActiveSessionsForLastNDays, then "=15".
        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {
          httpRequestMessageArray[index] = new HttpRequestMessage(System.Net.Http.HttpMethod.Get, requestUri);
        }
        HttpResponseMessage startResp = await this.SendAsyncWithRetries(httpRequestMessageArray);

        string contents = await startResp.Content.ReadAsStringAsync();

        if (startResp.StatusCode == HttpStatusCode.OK)
        {
          List<ASTRO_FWDL_GdsSessionReply> sessionReplyList = serializer.Deserialize<List<ASTRO_FWDL_GdsSessionReply>>(contents);
          _logger.Loging("FWDL : Received inactive jobs from GDG SUCCESSFULLY", LogLevel.INFO);
          foreach (ASTRO_FWDL_GdsSessionReply sessionReply in sessionReplyList)
          {
            if (sessionReply.sessionID != null)
            {
              gdsInActiveSessions.Add(sessionReply);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Failures are logged and rethrown as CommonException, the same as in the active-jobs
        // query.
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        _logger.Loging(errorMsg, LogLevel.ERROR);
        throw new CommonException(ex.Message);
      }
      return gdsInActiveSessions;
    }

    #endregion Public methods

    #region Private Methods

    /// <summary>
    /// Returns true when the certificate's simple name or DNS name equals the host, ignoring case,
    /// or is the host's full name as DNS gives it. For example, a certificate for
    /// "gdg01.site.local" matches host "gdg01" when DNS names gdg01 so. A null certificate or an
    /// empty host always returns false.
    /// </summary>
    private static bool CertificateNameMatchesHost(X509Certificate certificate, string host)
    {
      if (certificate == null || string.IsNullOrEmpty(host))
      {
        return false;
      }
      // GetNameInfo needs an X509Certificate2, so a plain X509Certificate is wrapped in one.
      X509Certificate2 cert2 = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
      string[] names = new string[] { cert2.GetNameInfo(X509NameType.SimpleName, false), cert2.GetNameInfo(X509NameType.DnsName, false) };
      foreach (string name in names)
      {
        if (string.IsNullOrEmpty(name))
        {
          continue;
        }
        // Because of short-circuit evaluation, Dns.GetHostEntry runs only when a certificate name
        // starts with the host plus a dot, so a direct match needs no lookup. A failed lookup
        // throws out of this method.
        if (string.Equals(name, host, StringComparison.OrdinalIgnoreCase)
          || (name.StartsWith(host + ".", StringComparison.OrdinalIgnoreCase)
            && string.Equals(name, Dns.GetHostEntry(host).HostName, StringComparison.OrdinalIgnoreCase)))
        {
          return true;
        }
      }
      return false;
    }

    private void ProcessGdgError(string errorInfo, string logInfo, GdsJob job)
    {
      // Overwrites any earlier detail text on the job, so only the most recent error is kept
      // there.
      job.MoreDetails = errorInfo;

      // The job gets only the user-facing text, while the log gets that text plus the technical
      // detail on the next line; an empty detail leaves a trailing line break.
      string logMsg = errorInfo + Environment.NewLine + logInfo;
      _logger.Loging(logMsg, LogLevel.ERROR);
    }

    private async Task<HttpResponseMessage> SendAsyncWithRetries(HttpRequestMessage[] request)
    {
      // A new HttpClient and handler are created on each call, so the certificate lookup and
      // header setup repeat for every request and no connection state carries across calls.
      HttpClient m_httpclient;
      // This certificate validation will only be overriden during unit testing because this shouldn't ever be an issue in the field as both GDG and CommonCps both have the correct certificates generated and installed correctly.
      if(_httpMessageHandler == null)
      {
        X509Certificate2 clientCert = null;
        // Looks up the client certificate by exact subject distinguished name in the local
        // machine's personal store; when none is found, clientCert stays null.
        X509Certificate2Collection cc = GetCertificatesFromStore(StoreLocation.LocalMachine, StoreName.My, X509FindType.FindBySubjectDistinguishedName, "OU=COMMON_CPS, C=US, O=Pritatro_Solutions_LMR, CN=CommonCps256Client");
        if (cc != null && cc.Count > 0)
        {
          clientCert = cc[0];
        }

        // Validate the server certificate
        WebRequestHandler httpClientMessageHandler = new WebRequestHandler();
        // The certificate found above is offered to the server as this side's client certificate
        // during the TLS handshake.
        httpClientMessageHandler.ClientCertificates.Add(clientCert);

        // Chain errors are always rejected. A pure name mismatch is accepted only when a name on
        // the certificate equals the configured host or the host's full DNS name.
        // Any combination of several error flags matches none of the branches and is rejected.
        httpClientMessageHandler.ServerCertificateValidationCallback = (sndr, cert, chain, sslPolicyErrors) =>
        {
          var isValid = false;

          // Each branch compares against one exact flag value; RemoteCertificateNotAvailable on
          // its own also matches no branch and is rejected.
          if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
          {
            isValid = true;
          }
          else if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors)
          {
            isValid = false;
          }
          else if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch)
          {
            if (null != m_gdsUri)
            {
              isValid = CertificateNameMatchesHost(cert, m_gdsUrl.Replace("https://", ""));
            }
          }
          return isValid;
        };
        m_httpclient = new HttpClient(httpClientMessageHandler);
      }
      else
      {
        m_httpclient = new HttpClient(_httpMessageHandler);
      }

      // Each request already holds an absolute URI built from m_gdsUri, so this base address
      // matches them rather than supplying the prefix.
      m_httpclient.BaseAddress = new Uri(m_gdsUri);
      // The configured seconds cap each attempt separately. An attempt that runs past it is
      // cancelled by HttpClient with a TaskCanceledException, which counts as a retryable failure
      // below.
      m_httpclient.Timeout = new TimeSpan(0, 0, (int)_appConfiguration.GdgHttpRequestTimeoutInSec);
      m_httpclient.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
      // These default headers go on every attempt; the Accept header asks for JSON replies.
      m_httpclient.DefaultRequestHeaders.Add("clientHostname", m_clientHostName);
      m_httpclient.DefaultRequestHeaders.Add("ContentType", "application/json");
      /*Submit the request via HTTP.
       * Retry logic for incase GDG is not responding or is unavailable. 
       * If either of these scenario occurs, retry after retryTime for retryCount until succesful.*/
      HttpResponseMessage startResp = null;
      bool retry = false;
      // count is both the index of the next message to send and the number of failed attempts so
      // far.
      int count = 0;
      do
      {
        retry = false;
        try
        {
          // Any reply with a status, success or not, ends the loop at once; only exceptions lead
          // to another attempt.
          startResp = await m_httpclient.SendAsync(request[count]);
          break;
        }
        catch (HttpRequestException)
        {
          // With a retry count of 3, failures raise count to 1, 2 and 3. The first two allow a
          // retry after a delay and the third ends the loop, giving three attempts and two delays
          // in total.
          retry = ++count < GdgRequestRetryCount;
          _logger.Loging("FWDL : HTTP Request Exception from PM", LogLevel.ERROR);
        }
        catch (TaskCanceledException)
        {
          retry = ++count < GdgRequestRetryCount;
          _logger.Loging("FWDL : GDG is available but not responding to the request", LogLevel.ERROR);
        }
        catch (Exception)
        {
          // no-op;
        }
        if (retry)
        {
          // The delay runs only between attempts, never after the last failed one.
          await Task.Delay((int)GdgRetryDelayTimeInMs);
        }
      } while (retry);

      // No reply remains after every attempt fails in transport, or after any other exception,
      // which ends the loop without retrying. With a retry count of zero, indexing the empty array
      // also ends up here.
      if (null == startResp)
      {
          // StartGdgBroadcast, UploadFirmwareFile and GetFirmwareFileInfo catch this and return
          // false, StopGdgBroadcast catches it and returns true, and the listing methods rethrow
          // it as a new CommonException.
          throw new CommonException(Resources.GDG_Did_Not_Respond);          
      }

      return startResp;
    }


    /// <summary>
    /// Function to map the firmware flavor.
    /// </summary>
    /// <returns>String of the firmware type value mapped for the firmware flavor.</returns>
    private string GetFirmwareType(CommonUtil.enumFirmwareFlavor fwFlavor)
    {
      // The server must echo these codes in firmwareType for UploadFirmwareFile and
      // GetFirmwareFileInfo to accept a reply; an unmapped flavor yields an empty string.
      string type = "";
      if (fwFlavor == CommonUtil.enumFirmwareFlavor.PORTABLE)
      {
        type = 7.ToString(CultureInfo.InvariantCulture);
      }
      else if (fwFlavor == CommonUtil.enumFirmwareFlavor.MOBILE)
      {
        type = 9.ToString(CultureInfo.InvariantCulture);
      }
      else if (fwFlavor == CommonUtil.enumFirmwareFlavor.COMBO_PORTABLE)
      {
        type = 11.ToString(CultureInfo.InvariantCulture);
      }
      else if (fwFlavor == CommonUtil.enumFirmwareFlavor.COMBO_MOBILE)
      {
        type = 13.ToString(CultureInfo.InvariantCulture);
      }

      return type;
    }

    private byte[] GetFirmwareBundleRawData(GdsJob fwdlJob)
    {
      byte[] bundleRawData = null;

      _logger.Loging(string.Format("FWDL : Attempting to get the FW bundle"), LogLevel.INFO);
      /*
       * 1. Get the firmware flavor
       * 2. Use the Image Pool to obtain the right bin file for that flavor
       * 3. Read the binary content from the file ; example : Each flavor is same as CPS
       *    For example, for User Scenario 1; Firmware auto ingested is Portable. So the firmware upgrade binary file obtained is .SUS file
       *    Please refer to the Master PBA / Feature Matrix for more details
       * 4. If language packs are present, append them and a checksum of the combined data.
       */
      try
      {

        RadioImage image = RadioImage.GetImageFromList(fwdlJob.UpgradeImages, RadioImage.UpdateFileType.FIRMWARE);
        byte[] binFileRawData = null;

        // A missing file leaves binFileRawData null, which falls to the else branch and returns
        // null.
        if (File.Exists(image.FilePath) == true)
          binFileRawData = File.ReadAllBytes(image.FilePath);

        // With language packs, the bundle is the firmware bytes, then all language pack bytes,
        // then a four-byte CRC32 over both. Without packs, the firmware bytes are returned
        // unchanged and get no checksum.
        if ((binFileRawData != null) && (fwdlJob.LangPacks != null) && (fwdlJob.LangPacks.Count > 0))
        {
          byte[] langPackRawData = GetLanguagePackRawData(fwdlJob.LangPacks);

          // If the packs cannot be read, the whole bundle is null, not just the packs, so the
          // upload fails rather than sending the firmware alone.
          if (langPackRawData != null)
          {
            bundleRawData = ByteArrayHelper.CombineArrays<byte>(new byte[][] { binFileRawData, langPackRawData });
          }

          if (bundleRawData != null)
          {
            // The checksum is computed over firmware plus packs only and is appended after them.
            byte[] checkSumRawData = CalculateCheckSum(bundleRawData);

            if (checkSumRawData != null)
            {
              bundleRawData = ByteArrayHelper.CombineArrays<byte>(new byte[][] { bundleRawData, checkSumRawData });
            }
            else
            {
              // A failed checksum discards the whole bundle, which makes UploadFirmwareFile fail.
              bundleRawData = null;
            }
          }
        }
        else
        {
          bundleRawData = binFileRawData;
        }
      }
      catch (Exception)
      {
        bundleRawData = null;
      }
      return bundleRawData;
    }
    private byte[] GetLanguagePackRawData(List<LanguagePackBase> langPackList)
    {
      byte[] langPackFileRawData = null;

      _logger.Loging(string.Format("FWDL : Attempting to parse LP files"), LogLevel.INFO);

      /*
       * 1. Get all the .lp files of the job
       * 2. Read the binary content of each file
       * 3. Combine the contents when there is more than one file
       */

      try
      {
        if ((langPackList != null) && (langPackList.Count > 0))
        {
          // There is one slot per pack, filled in list order, so the combined data keeps the order
          // of LangPacks.
          var fileRawData = new byte[langPackList.Count][];

          int index = 0;
          foreach (var langPack in langPackList)
          {
            /*Currently we only get one file per image so currently do not loop through to get the CollectionImages property*/
            fileRawData[index++] = GetFileData(langPack.sourceFilePath);
          }

          // A single pack's bytes are returned as they are, without copying; a pack whose file
          // could not be read leaves null in its slot.
          if (langPackList.Count == 1)
          {
            langPackFileRawData = fileRawData[0];
          }
          else
          {
            langPackFileRawData = ByteArrayHelper.CombineArrays<byte>(fileRawData);
          }
        }
      }
      catch (Exception)
      {
        langPackFileRawData = null;
      }
      return langPackFileRawData;
    }

    private byte[] GetFileData(string filePath)
    {
      try
      {
        // Any read failure, such as a missing file or denied access, comes back as null instead of
        // an exception.
        return File.ReadAllBytes(filePath);
      }
      catch (Exception)
      {
        return null;
      }
    }

    private byte[] CalculateCheckSum(byte[] totalData)
    {
      // The result holds exactly four bytes; a hash longer than that overruns the index, and the
      // catch then returns null.
      byte[] checkSumRawData = new byte[4];
      try
      {
        using (Crc32 crc32 = new Crc32())
        {
          // The hash bytes are copied in the order ComputeHash returns them.
          byte[] hash = crc32.ComputeHash(totalData);
          int index = 0;
          foreach (byte b in hash)
          {
            checkSumRawData[index] = b;
            index++;
          }
        }
      }

      catch (Exception)
      {
        checkSumRawData = null;
      }

      return checkSumRawData;
    }

    /// <summary>
    /// Function to get the firmware reply information.
    /// </summary>
    /// <param name="fwdlJob"> GDS FWDL job object.</param>
    /// <returns>Whether the firmware file matching the job was found.</returns>
    public async Task<bool> GetFirmwareFileInfo(GdsJob fwdlJob)
    {
      // Reads GdsFileId, so it must already be set, as UploadFirmwareFile does on success. On
      // failure the job's MoreDetails is the only thing this method changes.
      bool foundFile = false;
      JavaScriptSerializer serializer = new JavaScriptSerializer();

      _logger.Loging(string.Format("FWDL : Attempting to retrieve specific FW Data"), LogLevel.INFO);
      try
      {
        /*Note that FirmwareVersion always has a leading 'R' in the string, need to remove it */
        string fwVersion = fwdlJob.FirmwareVersion.Substring(1);
        string fwType = GetFirmwareType(fwdlJob.FirmwareFlavor);

        HttpRequestMessage[] httpRequestMessageArray = new HttpRequestMessage[GdgRequestRetryCount];
        for (int index = 0; index < GdgRequestRetryCount; index++)
        {
          ASTRO_FWDL_GdsGetFirmwareFileInfoRequest getFwInfoRequest =
              new ASTRO_FWDL_GdsGetFirmwareFileInfoRequest();
          // The file ID is appended directly to the path from GetRequestUri; this GET sends no
          // body.
          string requestUri = m_gdsUri + ASTRO_FWDL_GdsGetFirmwareFileInfoRequest.GetRequestUri()
            + fwdlJob.GdsFileId.ToString();
          httpRequestMessageArray[index] = new HttpRequestMessage(
            System.Net.Http.HttpMethod.Get, requestUri);

          // Only the custom ContentType header is set, since there is no content to carry a real
          // Content-Type.
          httpRequestMessageArray[index].Headers.Add("ContentType", "application/json");
        }

        HttpResponseMessage startResp = await this.SendAsyncWithRetries(httpRequestMessageArray);

        /*Convert the HTTP Response into content*/
        string contents = await startResp.Content.ReadAsStringAsync();

        if (startResp.StatusCode == HttpStatusCode.OK)
        {
          ASTRO_FWDL_GdsFirmwareResponse firmwareReply =
            new ASTRO_FWDL_GdsFirmwareResponse();

          List<ASTRO_FWDL_GdsFirmwareResponse> firmwareReplyList =
            serializer.Deserialize<List<ASTRO_FWDL_GdsFirmwareResponse>>(contents);

          if (firmwareReplyList.Count > 0)
          {
            firmwareReply = firmwareReplyList[0];

            // All three fields must match: the flavor code, the version without its leading R, and
            // the file ID. A non-numeric fileID throws and reaches the catch.
            if (firmwareReply.firmwareType == fwType &&
                firmwareReply.version == fwVersion &&
                 int.Parse(firmwareReply.fileID) == fwdlJob.GdsFileId)
            {
              _logger.Loging("FWDL : GDG FW file information successfully retrieved: " + fwdlJob.GdsFileId.ToString(), LogLevel.INFO);
              foundFile = true;
            }
            else
            {
              var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_ReplyContentMismatch);
              var logMsg = string.Format("FWDL : GDG Http Reply content didn't match expected, expected version {0}, actual version {1}, expected firmware type {2} actual firmware type {3}, expected fileID {4} actual fileID {5}",
                            fwVersion, firmwareReply.version, fwType, firmwareReply.firmwareType, fwdlJob.GdsFileId, firmwareReply.fileID);
              ProcessGdgError(errorMsg, logMsg, fwdlJob);
            }
          }
        }
        else
        {
          /* Response was not a successful connection request*/
          var errorResp = serializer.Deserialize<ASTRO_FWDL_GdsErrorResponse>(contents);
          // A non-200 body is parsed as one error object; if it does not parse, the exception goes
          // to the catch and the generic error is recorded instead.
          var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_HttpResponse_Error_Info + " " + startResp.StatusCode.ToString() + ": " + errorResp.errorCode + ": " + errorResp.errorString);
          ProcessGdgError(errorMsg, string.Empty, fwdlJob);
        }
      }
      catch (Exception)
      {
        /* Response parse error or http error*/
        var errorMsg = string.Format(CultureInfo.InvariantCulture, Resources.GDG_RequestReponse_Error);
        ProcessGdgError(errorMsg, string.Empty, fwdlJob);
      }
      return foundFile;
    }

    static X509Certificate2Collection GetCertificatesFromStore(StoreLocation storeLocation, StoreName storeName, X509FindType findType, string findValue)
    {
      // Add initialization to avoid warning. It will never be returned as null because if not found, it will create an empty collection
      X509Certificate2Collection found = null;
      // The store is closed in finally even when Open or Find throws; such an exception then
      // propagates out of SendAsyncWithRetries to its caller.
      X509Store store = new X509Store(storeName, storeLocation);
      try
      {
        store.Open(OpenFlags.ReadOnly);
        // validOnly is false, so expired or untrusted certificates with a matching subject are
        // returned too.
        found = store.Certificates.Find(findType, findValue, false);
      }
      finally
      {
        store.Close();
      }
      return found;
    }

    #endregion
  }
}
