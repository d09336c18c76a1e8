/*
 * Defines the WCF contracts for a service that reports its version, delivers files, gives
 * installer links, accepts uploaded system keys and changes a password. File delivery uses message
 * contracts: a FileRequest comes in and a FileReply goes out, with metadata in SOAP headers and
 * the content as a stream in the body. FileLinkReply carries the same kind of metadata plus a Url,
 * with no stream. Key uploads return a list of per-system results and can fail with a typed fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using Pritatro.Common.CustomException;
using System.Runtime.Serialization;
using ASK.Interface;

namespace Pritatro.CommonCPS.Server.RMDiscoveryServiceInterface
{
    [MessageContract]
    public class FileRequest
    {
        /// <summary>
        /// FileName and PAC are both body members, so this request message has no headers.
        /// </summary>
        [MessageBodyMember]
        public string FileName;
        [MessageBodyMember]
        public string PAC;
    }

    // Set MustUnderstand explicitly to true if the client needs to be able to process 
    // the message header in order to understand the entire message
    [MessageContract]
    public class FileReply : IDisposable
    {
        // These properties are written to the SOAP 
        // message headers
        [MessageHeader(MustUnderstand = true)]
        public string FileName;
        /// <summary>
        /// FileLength travels as a header beside the stream, so a receiver can read the size before
        /// it reads the body.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long FileLength;
        [MessageHeader(MustUnderstand = true)]
        public string Version;
        [MessageHeader(MustUnderstand = true)]
        public string CommandLineArguments;
        [MessageHeader(MustUnderstand = true)]
        public string Hash;
        [MessageHeader(MustUnderstand = true)]
        public string ExecutableName;

        // The ReplyFileStream field is written into the body of 
        // the SOAP message
        [MessageBodyMember(Order = 1)]
        public System.IO.Stream ReplyFileStream;

        public void Dispose()
        {
            // Disposing the reply is how the holder releases the stream in the body.
            Dispose(true);            
        }

        /// <summary>
        /// Closes the stream whatever the value of disposing, then clears the field, so a second
        /// Dispose call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (ReplyFileStream != null)
            {
                ReplyFileStream.Close();
                ReplyFileStream = null;
            }
        }
    }

    [MessageContract]
    public class FileLinkRequest
    {
        [MessageBodyMember]
        public string FileName;
        [MessageBodyMember]
        public string PAC;
        [MessageBodyMember]
        public string Family;
    }

    [MessageContract]
    public class FileLinkReply
    {
        // These properties are written to the SOAP 
        // message headers
        [MessageHeader(MustUnderstand = true)]
        public string Url;
        [MessageHeader(MustUnderstand = true)]
        public string FileName;
        [MessageHeader(MustUnderstand = true)]
        public long FileLength;
        [MessageHeader(MustUnderstand = true)]
        public string Version;
        [MessageHeader(MustUnderstand = true)]
        public string Hash;
        [MessageHeader(MustUnderstand = true)]
        public string CommandLineArguments;
        [MessageHeader(MustUnderstand = true)]
        public string ExecutableName;
    }

    /// <summary>
    /// Pairs a system id with the error code reported for that system.
    /// </summary>
    [DataContract]
    [Serializable]
    public class SystemKeyOperationResult
    {
        [DataMember]
        public int SystemId { get; set; }

        [DataMember]
        public CommonErrorCode ErrorCode { get; set; }
    }

    [ServiceContract]
    public interface IRMServiceManagement
    {
        [OperationContract]
        string GetVersion();

        [OperationContract]
        FileReply GetFileContentEnhancement(FileRequest request);

        [OperationContract]
        FileLinkReply GetInstallerLink(FileLinkRequest request);

        /// <summary>
        /// A failure can come back as a SOAP fault that carries CommonExceptionData under the given
        /// Action.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData),Action="http://PritatroRMServer/CustomExceptionAction")]
        List<SystemKeyOperationResult> UpLoadSystemKeys(List<SystemKeyPermissionData> sysKeys);

        [OperationContract]
        int ChangePassword(string oldPassword, string newPassword);
    }
}
