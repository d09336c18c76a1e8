/*
 * Sends group-management requests through an injected IHttpHandler and reports each outcome as a
 * bool, with details in ResponseMessage and ErrorMessage. One constructor prepares an instance for
 * creating a group, and the other prepares one for adding or removing a single member. Delete and
 * the connectivity check need only the endpoint, token and key. Every operation builds its URI and
 * decrypts the key again on each attempt, and makes up to three attempts. A 500 or 503 waits for
 * Retry-After or 3 seconds, a null response retries at once, and HttpRequestException or
 * TaskCanceledException is retried and then rethrown.
 */
using Pritatro.ExternalServices.OAuth;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace Pritatro.ExternalServices.MGM
{
    /// <summary>
    /// State is shared across calls. Each operation overwrites ResponseMessage and sets
    /// ErrorMessage only on failure paths, so a message from an earlier failed attempt remains
    /// after a later success.
    /// </summary>
    public class MGMRequestor : IMGMRequestor
    {
        /// <summary>
        /// Body of the create request. Only the first constructor sets it, and only
        /// CreateApplicationGroupAsync reads it.
        /// </summary>
        private IMGMRequestParams group { get; set; }
        /// <summary>
        /// Member that AddRadioToApplicationGroupAsync serializes and
        /// RemoveRadioFromApplicationGroupAsync appends to the URI. Only the second constructor
        /// sets it.
        /// </summary>
        private IMGMRequestParams groupMemberId { get; set; }
        /// <summary>
        /// All HTTP calls go through this handler. It may return null, and every operation treats
        /// null as a failed attempt.
        /// </summary>
        private readonly IHttpHandler httpHandler;
        readonly APIKeyHandler apiKeyHandler;
        private string imwEndpointUri;
        /// <summary>
        /// Used both as the header name and as the query parameter name for the decrypted key.
        /// </summary>
        private readonly string apiKey = "ApiKey";
        private readonly string accessToken;
        /// <summary>
        /// Upper bound on attempts per operation; each loop runs while its counter is below this
        /// value.
        /// </summary>
        private readonly int maxConnRetries = 3;
        /// <summary>
        /// Scratch fields for parsing the create response. The second constructor leaves them null,
        /// and CreateApplicationGroupAsync reassigns them before reading them.
        /// </summary>
        Dictionary<string, object> groupResponse;
        ArrayList groupMembers;
        Dictionary<string, object> memberIds;
        Dictionary<string, object> errorCodes;
        
        /// <summary>
        /// Prepares an instance for CreateApplicationGroupAsync. The two overloads differ by
        /// argument order: here the access token comes before the handler. A null keyHandler is
        /// replaced by a new APIKeyHandler.
        /// </summary>
        public MGMRequestor(IMGMRequestParams parameters, string uri, string accessToken, IHttpHandler handler, APIKeyHandler keyHandler = null)
        {
            this.group = parameters;
            this.imwEndpointUri = uri;
            this.accessToken = accessToken;
            this.groupResponse = new Dictionary<string, object>();
            this.groupMembers = new ArrayList();
            this.memberIds = new Dictionary<string, object>();
            this.httpHandler = handler;
            apiKeyHandler = keyHandler ?? new APIKeyHandler();            
        }
                
        /// <summary>
        /// Prepares an instance for adding or removing a member, with the handler before the access
        /// token. The parsing fields stay null.
        /// </summary>
        public MGMRequestor(IMGMRequestParams param, string uri, IHttpHandler handler, string accessToken, APIKeyHandler keyHandler = null)
        {
            this.groupMemberId = param;
            this.imwEndpointUri = uri;            
            this.httpHandler = handler;            
            this.accessToken = accessToken;
            apiKeyHandler = keyHandler ?? new APIKeyHandler();                       
        }

        /// <summary>
        /// Exposes the decrypted key. Any certificate or decryption failure arrives as a
        /// CryptographicException.
        /// </summary>
        public string KeyAccessor()
        {
            return apiKeyHandler.getAPIKey();
        }

        /// <summary>
        /// Last response received by any operation, including a failed one. It is null if the
        /// handler returned null.
        /// </summary>
        public HttpResponseMessage ResponseMessage { get; private set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Count of members in the create response that carried a resourceURL.
        /// </summary>
        public int NumberOfRadiosAddedToGroup { get; private set; }
        /// <summary>
        /// Maps member id to service error text for members the create response rejected. It is
        /// replaced only when the response contains a group object.
        /// </summary>
        public Dictionary<string, string> RadiosNotAddedToGroup { get; private set; }

        /// <summary>
        /// Posts the serialized group and returns true when the server answers 201 with a group
        /// whose members all succeeded, or when at least one member is reported as rejected. Other
        /// 2xx answers, a 201 without members or body, and non-retryable errors all end with false.
        /// </summary>
        public async Task<bool> CreateApplicationGroupAsync()
        {
            bool groupSuccessfullyCreated = false;
            string responseContent = "";
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            int retries = 0;            
            while (retries < maxConnRetries)
            {
                try
                {
                    // The body and key header are rebuilt on every attempt, so the key is
                    // decrypted again each time.
                    var wrapparGroup = new RequestWrapper<IMGMRequestParams>(this.group);
                    string serializedData = serializer.Serialize(wrapparGroup);
                    var content = new ByteArrayContent(Encoding.UTF8.GetBytes(serializedData));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.Add(apiKey, apiKeyHandler.getAPIKey());
                    // The access token travels as a query parameter, while the key goes in a
                    // header.
                    string createGroupURI = imwEndpointUri + "?access_token=" + accessToken;
                    // Sets the static, process-wide default protocol to TLS 1.2 before each send.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ResponseMessage = await httpHandler.PostAsync(createGroupURI, content);                    
                    // A null response counts as a failed attempt and is retried at once, with no
                    // delay.
                    if (ResponseMessage == null)
                    {
                        groupSuccessfullyCreated = false;
                        ErrorMessage = "Unable to connect to server.";                        
                        retries++;
                        continue;
                    }

                    if (ResponseMessage.IsSuccessStatusCode)
                    {
                        // Only 201 Created is parsed. A 200 or any other success code skips the
                        // parsing and breaks out with false.
                        if (ResponseMessage.StatusCode == System.Net.HttpStatusCode.Created)
                        {
                            if(ResponseMessage.Content != null)
                            {
                                responseContent = await ResponseMessage.Content.ReadAsStringAsync();
                            }
                            if (!String.IsNullOrEmpty(responseContent))
                            {
                                // JavaScriptSerializer turns nested JSON objects into
                                // Dictionary<string, object> and arrays into ArrayList, and the
                                // as-casts below depend on this. A different shape yields null,
                                // and the next member access throws into the general catch.
                                groupResponse = serializer.Deserialize<Dictionary<string, object>>(responseContent);
                                if (groupResponse.ContainsKey("group"))
                                {
                                    // From here groupResponse is the inner group object, and its
                                    // groupId is used in the message below.
                                    groupResponse = groupResponse["group"] as Dictionary<string, object>;
                                    RadiosNotAddedToGroup = new Dictionary<string, string>();
                                    if (groupResponse.ContainsKey("members"))
                                    {
                                        groupMembers = groupResponse["members"] as ArrayList;                                        
                                        NumberOfRadiosAddedToGroup = 0;

                                        // A member with resourceURL is counted, a member with
                                        // serviceError is recorded, and any other member is
                                        // ignored. For example, three members with two resourceURL
                                        // entries and one serviceError give a count of 2 and one
                                        // rejected entry.
                                        foreach (var member in groupMembers)
                                        {
                                            memberIds = member as Dictionary<string, object>;
                                            if (memberIds.ContainsKey("resourceURL"))
                                            {
                                                NumberOfRadiosAddedToGroup++;
                                            }
                                            else if (memberIds.ContainsKey("serviceError"))
                                            {
                                                errorCodes = new Dictionary<string, object>();
                                                errorCodes = memberIds["serviceError"] as Dictionary<string, object>;
                                                // A repeated memberId among rejected members makes
                                                // Add throw, and the exception reaches the general
                                                // catch.
                                                RadiosNotAddedToGroup.Add(memberIds["memberId"] as string, errorCodes["text"] as string);
                                            }
                                        }
                                        // In the example above 2 != 3, so the result stays false
                                        // here. An empty members array gives 0 == 0 and true.
                                        if (NumberOfRadiosAddedToGroup == groupMembers.Count)
                                        {
                                            groupSuccessfullyCreated = true;
                                        }

                                    }
                                    // Any rejected member still marks the group as created, so
                                    // true can mean partial success; ErrorMessage and
                                    // RadiosNotAddedToGroup tell the cases apart. A member with
                                    // neither key lowers the count without adding an entry, which
                                    // leaves the result false.
                                    if (RadiosNotAddedToGroup.Any())
                                    {
                                        groupSuccessfullyCreated = true;
                                        ErrorMessage = "Group: " + (groupResponse["groupId"]) + " created in IMW, but not all radios were successfully added to group.";
                                    }

                                }
                            }
                        }
                        // Any 2xx answer ends the loop whatever the parse produced, so success
                        // codes are never retried.
                        break;
                        
                    }                    
                    else if(ResponseMessage.StatusCode == HttpStatusCode.InternalServerError || ResponseMessage.StatusCode == HttpStatusCode.ServiceUnavailable)
                    {
                        groupSuccessfullyCreated = false;
                        ErrorMessage = ResponseMessage.ReasonPhrase;
                        // Only the delta form of Retry-After is used. An absolute date, or no
                        // header at all, falls back to a 3000 ms wait.
                        if (ResponseMessage.Headers != null && ResponseMessage.Headers.RetryAfter != null && ResponseMessage.Headers.RetryAfter.Delta.HasValue)
                        {
                            await Task.Delay(ResponseMessage.Headers.RetryAfter.Delta.Value);
                        }
                        else
                        {
                            await Task.Delay(3000);
                        }
                        // A 500 or 503 on the third attempt waits, then exits the loop and returns
                        // false instead of throwing.
                        retries++;
                        continue;
                    }
                    else
                    {
                        // Other error codes, such as 400 or 401, are not retried.
                        ErrorMessage = ResponseMessage.ReasonPhrase;
                        break;
                    }                    
                }
                catch (HttpRequestException httpRequestException)
                {
                    ErrorMessage = httpRequestException.Message;
                    // With maxConnRetries at 3, failures at counters 0 and 1 retry at once with no
                    // delay, and a failure at counter 2 is rethrown. A persistent transport error
                    // therefore makes three attempts and then reaches the caller.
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
                catch (TaskCanceledException taskCanceledException)
                {
                    ErrorMessage = taskCanceledException.Message;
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
                catch (CryptographicException cryptoException)
                {
                    // Failures to load or decrypt the key are recorded and rethrown at once,
                    // without a retry.
                    ErrorMessage = cryptoException.Message;
                    throw;                    
                }
                catch (Exception)
                {
                    // Any other exception, including one raised while parsing the response,
                    // records a generic message and is rethrown without a retry.
                    ErrorMessage = "There was a problem when trying to connect to the IMW server.";                    
                    throw;
                }
            }
            // Reached after a break, or after three attempts that each ended in a null response or
            // a 500 or 503 answer.
            return groupSuccessfullyCreated;
        }

        /// <summary>
        /// Treats 204 No Content and 404 Not Found as success, so deleting a group that is already
        /// gone returns true. A 200 OK falls to the last else branch and returns false.
        /// </summary>
        public async Task<bool> DeleteApplicationGroupAsync()
        {
            bool bDeleteApplicationGroup = false;
            int retries = 0;
            while (retries < maxConnRetries)
            {
                try
                {
                    // Unlike the create request, this one appends the decrypted key to the query
                    // string under the ApiKey name.
                    string deleteGroupURI = imwEndpointUri + "?access_token=" + accessToken + "&" + apiKey + "=" + apiKeyHandler.getAPIKey();
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ResponseMessage = await httpHandler.DeleteAsync(deleteGroupURI);
                    if (ResponseMessage != null)
                    {
                        if (ResponseMessage.StatusCode == HttpStatusCode.NoContent || ResponseMessage.StatusCode == HttpStatusCode.NotFound)
                        {
                            bDeleteApplicationGroup = true;
                            break;
                        }
                        else if (ResponseMessage.StatusCode == HttpStatusCode.InternalServerError || ResponseMessage.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            if (ResponseMessage.Headers != null && ResponseMessage.Headers.RetryAfter != null && ResponseMessage.Headers.RetryAfter.Delta.HasValue)
                            {
                                await Task.Delay(ResponseMessage.Headers.RetryAfter.Delta.Value);
                            }
                            else
                            {
                                await Task.Delay(3000);
                            }
                            retries++;
                            continue;
                        }
                        else
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            break;
                        }                        
                    }
                    else
                    {
                        ErrorMessage = "Unable to connect to IMW server. No Response received from IMW";                        
                        // The loop condition is checked again with the raised counter, and no
                        // delay is applied.
                        retries++;
                    }                    
                }
                catch (HttpRequestException httpRequestException)
                {
                    ErrorMessage = httpRequestException.Message;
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
                catch (TaskCanceledException taskCanceledException)
                {
                    ErrorMessage = taskCanceledException.Message;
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
                catch (CryptographicException cryptoException)
                {
                    ErrorMessage = cryptoException.Message;
                    throw;
                }
                catch
                {
                    ErrorMessage = "There was a problem when trying to connect to the IMW server";                    
                    throw;
                }
            }
            return bDeleteApplicationGroup;
        }

        /// <summary>
        /// Returns true on any 2xx answer. A 500 or 503 is retried after a wait, and other codes
        /// end with false.
        /// </summary>
        public async Task<bool> AddRadioToApplicationGroupAsync()
        {
            bool bAddRadio = false;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // The URI is built once outside the loop, but the key is still decrypted on every
            // attempt.
            string addRadioURI = imwEndpointUri + "?access_token=" + accessToken;
            int retries = 0;
            while (retries < maxConnRetries)
            {
                try
                {
                    // Serializes every public property of the runtime parameter object, not only
                    // MemberId. The string concatenation then nests that JSON under a groupmember
                    // key.
                    string serializedData = serializer.Serialize(groupMemberId);
                    serializedData = "{\"groupmember\":" + serializedData + "}";
                    var content = new StringContent(serializedData, Encoding.UTF8, "application/json");
                    content.Headers.Add(apiKey, apiKeyHandler.getAPIKey());
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ResponseMessage = await httpHandler.PostAsync(addRadioURI, content);
                    if (ResponseMessage != null)
                    {
                        if (ResponseMessage.IsSuccessStatusCode)
                        {
                            bAddRadio = true;
                            break;
                        }
                        else if(ResponseMessage.StatusCode == HttpStatusCode.InternalServerError || ResponseMessage.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            if (ResponseMessage.Headers != null && ResponseMessage.Headers.RetryAfter != null && ResponseMessage.Headers.RetryAfter.Delta.HasValue)
                            {
                                await Task.Delay(ResponseMessage.Headers.RetryAfter.Delta.Value);
                            }
                            else
                            {
                                await Task.Delay(3000);
                            }
                            retries++;
                            continue;
                        }
                        else
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            break;
                        }                        
                    }
                    else
                    {
                        ErrorMessage = "Unable to connect to IMW server. No Response received from IMW";                        
                        retries++;
                    }
                }
                catch (HttpRequestException httpRequestException)
                {
                    ErrorMessage = httpRequestException.Message;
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
                catch (TaskCanceledException taskCanceledException)
                {
                    ErrorMessage = taskCanceledException.Message;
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
                catch (CryptographicException cryptoException)
                {
                    ErrorMessage = cryptoException.Message;
                    throw;
                }
                catch
                {
                    ErrorMessage = "There was a problem when trying to connect to the IMW server";                    
                    throw;
                }
            }
            return bAddRadio;
        }

        /// <summary>
        /// Returns true as soon as any response arrives, whatever its status code, so a 401 or 500
        /// still counts as reachable. Three null responses return false, and transport exceptions
        /// follow the same retry-then-rethrow rule as the other operations.
        /// </summary>
        public async Task<bool> CanConnectToMGMAsync()
        {            
            bool bCanConnectToMGM = false;
            int retries = 0;
            while (retries < maxConnRetries)
            {
                // The URI is built before the try, so a CryptographicException from decrypting the
                // key leaves the method directly and is not recorded in ErrorMessage.
                string getAdminConsoleURI = imwEndpointUri + "?access_token=" + accessToken + "&" + apiKey + "=" + apiKeyHandler.getAPIKey();
                try
                {
                    ResponseMessage = await httpHandler.GetAsync(getAdminConsoleURI);
                    if (ResponseMessage != null)
                    {
                        bCanConnectToMGM = true;
                        break;
                    }
                    else
                    {
                        ErrorMessage = "Unable to connect to IMW server. No Response received from IMW";                        
                        retries++;
                    }
                }
                catch (HttpRequestException httpRequestException)
                {
                    ErrorMessage = httpRequestException.Message;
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
                catch (TaskCanceledException taskCanceledException)
                {
                    ErrorMessage = taskCanceledException.Message;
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
                catch (CryptographicException cryptoException)
                {
                    ErrorMessage = cryptoException.Message;
                    throw;
                }
                catch
                {
                    ErrorMessage = "There was a problem when trying to connect to the IMW server";                    
                    throw;
                }
            }
            return bCanConnectToMGM;            
        }

        /// <summary>
        /// Removes one member by appending its id as a path segment. Any 2xx counts as removed, a
        /// 500 or 503 is retried after a wait, and other codes end with false.
        /// </summary>
        public async Task<bool> RemoveRadioFromApplicationGroupAsync()
        {
            bool bRemoveRadio = false;
            int retries = 0;
            while (retries < maxConnRetries)
            {
                try
                {
                    // Only the second constructor sets groupMemberId. On an instance built by the
                    // first constructor it is null, and this line throws into the general catch.
                    string removeRadioURI = imwEndpointUri + "/" + groupMemberId.MemberId + "?access_token=" + accessToken + "&" + apiKey + "=" + apiKeyHandler.getAPIKey();
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ResponseMessage = await httpHandler.DeleteAsync(removeRadioURI);
                    if (ResponseMessage != null)
                    {
                        if (ResponseMessage.IsSuccessStatusCode)
                        {
                            bRemoveRadio = true;
                            break;
                        }
                        else if (ResponseMessage.StatusCode == HttpStatusCode.InternalServerError || ResponseMessage.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            if (ResponseMessage.Headers != null && ResponseMessage.Headers.RetryAfter != null && ResponseMessage.Headers.RetryAfter.Delta.HasValue)
                            {
                                await Task.Delay(ResponseMessage.Headers.RetryAfter.Delta.Value);
                            }
                            else
                            {
                                await Task.Delay(3000);
                            }
                            retries++;
                            continue;
                        }
                        else
                        {
                            ErrorMessage = ResponseMessage.ReasonPhrase;
                            break;
                        }                        
                    }
                    else
                    {
                        ErrorMessage = "Unable to connect to IMW server. No Response received from IMW";                        
                        retries++;
                    }                    
                }
                catch (HttpRequestException httpRequestException)
                {
                    ErrorMessage = httpRequestException.Message;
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
                catch (TaskCanceledException taskCanceledException)
                {
                    ErrorMessage = taskCanceledException.Message;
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
                catch (CryptographicException cryptoException)
                {
                    ErrorMessage = cryptoException.Message;
                    throw;
                }
                catch
                {
                    ErrorMessage = "There was a problem when trying to connect to the IMW server";                    
                    throw;
                }
            }
            return bRemoveRadio;
        }
    }
}
