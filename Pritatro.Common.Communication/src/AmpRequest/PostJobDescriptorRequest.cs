/*
 * Sends a job descriptor to the device as JSON with a POST to the job path and reads back a
 * PostJobDescriptorResponse. The body is built once in the constructor. HandleResponseStatusCode
 * turns 406 and 409 into CommonException and passes every other code to HttpAmpMessageBase.
 * HandleResponse deserializes the body after the base handling has run.
 */
using Pritatro.Common.CustomException;
using Pritatro.Common.Communication.AmpRequest.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Pritatro.Common.Communication.AmpRequest
{
    public class PostJobDescriptorRequest : HttpAmpMessageBase
    {
        public PostJobDescriptorResponse ResponseData { get; set; }

        public PostJobDescriptorRequest(HttpJobDescriptor jobDescriptor) : base(HttpMethod.Post, "job")
        {
            //Clear all headers to avoid sending default values that
            //is not expected by the device
            RequestMessage.Headers.Accept.Clear();
            //Add only MediaType Json that is excepted by the device ?
            RequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            RequestMessage.Content = CreateRequestContent(jobDescriptor);
            // Set here because the static CreateRequestContent cannot set the instance flag
            // itself.
            HasContent = true;
        }

        public override void HandleResponse(HttpResponseMessage response)
        {
            base.HandleResponse(response);

            // Any failure while reading or parsing, including a null Content, is rethrown as
            // NotSupported carrying only the original message.
            try
            {
                string responseData = response.Content.ReadAsStringAsync().Result;
                ResponseData = JsonConvert.DeserializeObject<PostJobDescriptorResponse>(responseData);
            }
            catch (Exception e)
            {
                throw new CommonException(CommonErrorCode.NotSupported, e.Message);
            }
        }

        private static HttpContent CreateRequestContent(HttpJobDescriptor jobDescriptor)
        {
            // Camel-case naming turns JobUuid into jobUuid and UserDefersAllowed into
            // userDefersAllowed. StringEnumConverter writes JobType, Action and FileType as member
            // names instead of numbers.
            var contractResolver = new CamelCasePropertyNamesContractResolver();
            var convertor = new JsonSerializerSettings
            {
                ContractResolver = contractResolver,
                Converters = new List<JsonConverter>() { new StringEnumConverter() }
            };

            string json = JsonConvert.SerializeObject(jobDescriptor, convertor);
            // ContentLength counts UTF-8 bytes rather than characters, so a name containing é adds
            // two bytes.
            var content = new StringContent(json, Encoding.UTF8, "application/json") { Headers = { ContentLength = Encoding.UTF8.GetByteCount(json) } };

            return content;
        }

        protected override void HandleResponseStatusCode(HttpResponseMessage response)
        {
            // Success codes also fall to the default branch, and the base handler does not throw
            // for them.
            switch (response.StatusCode)
            {
                case HttpStatusCode.NotAcceptable:
                    HandleNotAcceptableResponse(response);
                    break;
                case HttpStatusCode.Conflict:
                    HandleConflictResponse(response);
                    break;
                default:
                    base.HandleResponseStatusCode(response);
                    break;
            }
        }

        /// <summary>
        /// Uses a fixed message; the body is not read.
        /// </summary>
        private void HandleConflictResponse(HttpResponseMessage response)
        {
            string errorMessage = "Device needs to time out a job request after a period with no communication and not completing the job";
            throw new CommonException(CommonErrorCode.NotSupported, errorMessage);
        }

        private void HandleNotAcceptableResponse(HttpResponseMessage response)
        {
            // Starts with the status code alone and adds Reason and StatusInfo only when the body
            // parses as NotAcceptableResponse. It always throws.
            string errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode}";

            NotAcceptableResponse notAcceptableResponse = JSONHelper.TryDeserializeJson<NotAcceptableResponse>(response.Content?.ReadAsStringAsync().Result);
            if (notAcceptableResponse != null)
            {
                errorMessage = $"Unexpected HTTP response status code: {(int)response.StatusCode} with reason: {notAcceptableResponse.Reason} and status: {notAcceptableResponse.StatusInfo}";
            }

            throw new CommonException(CommonErrorCode.NotSupported, errorMessage);
        }
    }
}
