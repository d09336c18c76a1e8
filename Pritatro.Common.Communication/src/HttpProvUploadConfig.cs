/*
 * Uploads configuration files as one multipart/form-data POST to the config path, with one
 * octet-stream part per dictionary entry. Each key names its part and its file name, and each
 * value is the stream read for that part. The service's numeric failure statuses are turned into
 * specific CommonException codes before the generic check runs.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using Pritatro.Common.CustomException;

namespace Pritatro.Common.Communication
{
    public class HttpProvUploadConfig : HttpMessageBase
    {
        public HttpProvUploadConfig(Dictionary< string, Stream> configFiles) : base(HttpMethod.Post, HttpWrapperConstants.ProvConfig)
        {        
            var content = new MultipartFormDataContent();

            // Each stream is read when the request is sent, so it must stay open and positioned at
            // its data until then. An empty dictionary sends a multipart body with no parts.
            foreach (KeyValuePair<string, Stream> file in configFiles)
            {
                string ID = file.Key;
                var logContent = new StreamContent(file.Value);
                logContent.Headers.ContentType = new MediaTypeHeaderValue(HttpWrapperContentTypes.OctetStream);
                // The key is wrapped in double quotes; for example, key cfg1 gives "cfg1" as both
                // the part name and the file name.
                string hname = "\"" + ID + "\"";
                content.Add(logContent, hname, hname);              
            }
            RequestMessage.Content = content;
        }

        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            // Switching on the int value matches the service's numeric codes directly. For
            // example, 421 throws Err_Rest_ConfigurationServiceBusy and 461 throws
            // ConfigTCOperationFailure.
            switch ((int)response.StatusCode)
            {
                case (int)HttpStatusCode.NotAcceptable:
                    // The message for 406 speaks of the authentication scheme, although the error
                    // code names the Accept header.
                    throw new CommonException(CommonErrorCode.ErrorHttpRestUnsupportedAcceptHeader, "Invalid authentication scheme");
                case 419:
                    throw new CommonException(CommonErrorCode.Err_Rest_ConfigurationServiceRejectedConfigs, "Configuration failed. Config service rejected invalid files.");
                case 421:
                    throw new CommonException(CommonErrorCode.Err_Rest_ConfigurationServiceBusy, "Configuration failed. Config service is busy.");
                case 461:
                    throw new CommonException(CommonErrorCode.ConfigTCOperationFailure, "TC license Operation failed.");
                case 462:
                    throw new CommonException(CommonErrorCode.ConfigTCUpdateFailure, "TC config update failed.");
                case 463:
                    throw new CommonException(CommonErrorCode.ConfigTCRemoteAccessFailure, "Connect to TC failure.");
                case 471:
                    throw new CommonException(CommonErrorCode.MNISOperationFailure, "MNIS license operation failed.");
                case 472:
                    throw new CommonException(CommonErrorCode.MNISUpdateFailure, "MNIS config update failed.");
                case 475:
                    throw new CommonException(CommonErrorCode.VRCGWUpdateFailure, "LCP VRCGW config update failed.");
                case 481:
                    throw new CommonException(CommonErrorCode.ConfigUEMOperationFailure, "UEM license operation failed.");
                case 482:
                    throw new CommonException(CommonErrorCode.ConfigUEMUpdateFailure, "UEM config update failed (FUTURE).");

                case 487:
                    throw new CommonException(CommonErrorCode.CMBUpdateFailure, "CMB config update failed.");
                case 491:
                    throw new CommonException(CommonErrorCode.IPChangeFailure, "IP address change failed.");
                case 492:
                    throw new CommonException(CommonErrorCode.NTPChangeFailure, "NTP address change failure.");
            }
            // Codes not listed, such as 473 or 500, reach the generic check, which throws for any
            // failure and lets successes pass.
            base.HandleResponseStatusCode(response);
        }
    }
}
