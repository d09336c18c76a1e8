/*
 * Fetches an OAuth access token by posting the form-encoded parameters from an
 * IOAuthTokenRequestParams to a fixed endpoint through an IHttpHandler, then reading the JSON
 * reply into a string dictionary. GetOAuthTokenAsync makes at most three attempts, retrying on
 * server errors, empty replies and transport exceptions. A 401 reply or any success reply stops
 * the loop at once. After a call, the last reply, the parsed body and any error text stay readable
 * on ResponseMessage, AccessTokenRequestResponse and ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Handles oauth token request processing.
    /// </summary>
    public class OAuthTokenRequestor : IOAuthTokenRequestor
    {
        readonly IOAuthTokenRequestParams tokenRequestParam;
        readonly IHttpHandler httpHandler;
        readonly string tokenEndpointUri;
        /// <summary>
        /// Holds the parsed body of the latest reply. It starts empty and is replaced only when a
        /// body string is read, so an attempt without one leaves the earlier contents in place.
        /// </summary>
        Dictionary<string, string> accessTokenRequestResponse;        
        /// <summary>
        /// Caps the total attempts, not the extra attempts after the first. With 3, the loop runs
        /// for retries 0, 1 and 2.
        /// </summary>
        readonly int maxConnRetries = 3;

        /// <summary>
        /// Class OAuthTokenRequestor Constructor
        /// </summary>
        /// <param name="param">Token request param instance</param>
        /// <param name="uri">Token request endpoint uri</param>
        /// <param name="handler">Http handler interface</param>
        public OAuthTokenRequestor(IOAuthTokenRequestParams param, string uri, IHttpHandler handler)
        {
            tokenRequestParam = param;
            tokenEndpointUri = uri;           
            accessTokenRequestResponse = new Dictionary<string, string>();
            this.httpHandler = handler;
        }

        /// <summary>
        /// Gets or sets the AccessToken Request Response
        /// </summary>
        public Dictionary<string, string> AccessTokenRequestResponse
        {
            get
            {
                return accessTokenRequestResponse;
            }
            set
            {
                accessTokenRequestResponse = value;
            }
        }

        /// <summary>
        /// Gets or sets the HttpResponseMessage class instance
        /// </summary>
        public HttpResponseMessage ResponseMessage { get; set; }

        /// <summary>
        /// Gets or sets the error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets the OAuth token from the token endpoint, retrying on failure
        /// </summary>
        /// <returns>OAuthToken</returns>
        public async Task<string> GetOAuthTokenAsync()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            
            string returnToken = null;

            int retries = 0;

            while (retries < this.maxConnRetries)
            {
                try
                {
                    // Built anew on each attempt from the current parameter dictionary. Values
                    // changed through UpdateRequestParamValue between calls are therefore sent.
                    FormUrlEncodedContent content = new FormUrlEncodedContent(tokenRequestParam.GetTokenRequestParams());

                    // Added after determining after request failure that existing code did not support TLS 1.2
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    ResponseMessage = await httpHandler.PostAsync(tokenEndpointUri,content);

                    if (ResponseMessage != null && ResponseMessage.Content != null)
                    {
                        var responseObject = await ResponseMessage.Content.ReadAsStringAsync();

                        if (responseObject != null)
                        {                            
                            // Parses the JSON body into string keys and values. If parsing throws,
                            // control reaches the general catch below, which sets a generic
                            // message and rethrows without retrying.
                            accessTokenRequestResponse = serializer.Deserialize<Dictionary<string, string>>(responseObject);
                        }

                        // Any 2xx reply ends the loop, even when the body has no access_token. In
                        // that case the method returns null with no ErrorMessage set by this
                        // attempt.
                        if (ResponseMessage.IsSuccessStatusCode)
                        {
                            if (accessTokenRequestResponse.ContainsKey("access_token"))
                            {
                                returnToken = accessTokenRequestResponse["access_token"];
                            }

                            break;
                        }
                        else if (!ResponseMessage.IsSuccessStatusCode && ResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Builds text such as "Unauthorized : invalid client." from the reason
                            // phrase and the server's error_description, or "Unauthorized : ."
                            // without one. A 401 is not retried.
                            ErrorMessage = ResponseMessage.ReasonPhrase + " : " + (accessTokenRequestResponse.ContainsKey("error_description") ? accessTokenRequestResponse["error_description"] : string.Empty) + ".";

                            if (accessTokenRequestResponse.ContainsKey("error"))
                            {
                                returnToken = null;
                            }

                            break;
                        }
                        else if (!ResponseMessage.IsSuccessStatusCode && ResponseMessage.StatusCode != HttpStatusCode.Unauthorized &&
                            (ResponseMessage.StatusCode == HttpStatusCode.InternalServerError || ResponseMessage.StatusCode == HttpStatusCode.ServiceUnavailable))
                        {
                            ErrorMessage = "Unable to connect to server.";
                            returnToken = null;

                            // Waits for the server's Retry-After delay when it is given in
                            // seconds. A Retry-After given as a date has no Delta, so the fixed
                            // wait below is used.
                            if ((ResponseMessage.Headers != null) && (ResponseMessage.Headers.RetryAfter != null) && (ResponseMessage.Headers.RetryAfter.Delta != null))
                            {
                                await Task.Delay(ResponseMessage.Headers.RetryAfter.Delta.GetValueOrDefault());
                            }
                            else
                            {
                                // Falls back to a fixed 3000 ms pause before retrying a 500 or
                                // 503.
                                await Task.Delay(3000);

                            }

                            retries++;
                        }
                        else
                        {
                            // Other failure codes, such as 400 or 404, count as an attempt and are
                            // retried at once with no pause.
                            ErrorMessage = "Unable to connect to server.";
                            returnToken = null;
                            retries++;
                        }
                    }
                    else
                    {
                        ErrorMessage = "Unable to connect to server.";
                        returnToken = null;
                        retries++;
                    }
                }
                catch (HttpRequestException ex)
                {
                    ErrorMessage = ex.Message;

                    // Retries are allowed while fewer than two have been counted. With
                    // maxConnRetries of 3, failures on attempts one and two loop again, and the
                    // third failure rethrows to the caller.
                    if (retries < maxConnRetries - 1)
                    {
                        retries++;
                        continue;
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (TaskCanceledException ex)
                {
                    ErrorMessage = ex.Message;

                    if (retries < maxConnRetries - 1)
                    {
                        retries++;
                        continue;
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception)
                {
                    ErrorMessage = "There was a problem when trying to connect to the Authentication Service.";
                    throw;
                }
            }

            // Reached only after a success or a 401 breaks the loop, or after three non-exception
            // failures exhaust it. In the failure cases the result is null, and ErrorMessage
            // explains why.
            return returnToken;
        }
    }
}
