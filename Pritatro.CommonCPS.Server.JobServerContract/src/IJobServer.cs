/*
 * Declares the WCF service the device programmer calls on the RM job server, with IServerCallback
 * as the duplex channel through which the server pushes events back. SessionMode.Allowed lets a
 * session form when the binding supports one. The operations fall into session calls, DP job
 * listing and status changes, block-wise file transfer, and ASTRO package calls. Every operation
 * except CloseSession and Ping declares a CommonExceptionData fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using Pritatro.CommonCPS.ServerCallbackContract;

namespace Pritatro.CommonCPS.Server.JobServerContract
{
    /// <summary>
    /// Contract of the RM job server as the device programmer calls it: a session per channel, the DP job
    /// lists and state changes, files moved in blocks, and the package calls of the ASTRO implementors.
    /// Server errors come back as CommonExceptionData faults.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed, CallbackContract = typeof(IServerCallback))]
    public interface IJobServer
    {
        #region Session

        /// <summary>
        /// WCF needs a distinct name for each operation, so the two OpenSession overloads are
        /// exposed as OpenDPSession and OpenJPSession; the type of the client info picks the
        /// overload.
        /// </summary>
        [OperationContract(Name = "OpenDPSession")]
        [FaultContract(typeof(CommonExceptionData))]
        void OpenSession(string clientUuid, DPInfo clientInfo, bool isMainChannel);

        [OperationContract(Name = "OpenJPSession")]
        [FaultContract(typeof(CommonExceptionData))]
        void OpenSession(string clientUuid, JPInfo clientInfo, bool isMainChannel);

        /// <summary>
        /// CloseSession and Ping declare no fault contract, so a server error in them does not
        /// reach the client as a typed CommonExceptionData fault.
        /// </summary>
        [OperationContract]
        void CloseSession();

        [OperationContract]
        void Ping();

        #endregion

        #region DP jobs

        /// <summary>
        /// pageIndex and pageSize page the pending list; connectionMethods is passed as a plain
        /// int.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<JobSummary> ListPendingDPJobs(int connectionMethods, int pageIndex, int pageSize);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<JobSummary> ListRunningOtapJobs();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<JobSummary> ListRunningFwdlDPJobs();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<JobSummary> ListWiredPendingAndSchedulingDPJob();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        JobSummary GetJobSummaryForDP(Guid jobUuid);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<DPJobQueryResult> QueryPendingDPJobByID(DeviceIDType idType, List<string> idList);

        /// <summary>
        /// This call and the status calls below take the job's timeStamp bytes along with its uuid;
        /// DPLockJob reports its outcome as a bool, while DPUnlockJob returns nothing.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        bool DPLockJob(Guid jobUuid, byte[] timeStamp);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        void DPUnlockJob(Guid jobUuid, byte[] timeStamp);

        /// <summary>
        /// Start, pend, move-to-pending and FWDL progress each return a JobStatusUpdateResult,
        /// while DPFinishJob returns nothing; of these, only DPStartJob takes autoRevertJobStatus.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        JobStatusUpdateResult DPStartJob(Guid jobUuid, byte[] timeStamp, bool autoRevertJobStatus);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        JobStatusUpdateResult DPPendJob(Guid jobUuid, byte[] timeStamp);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        JobStatusUpdateResult MoveDpJobToPending(Guid jobUuid, byte[] timeStamp);

        /// <summary>
        /// DPFinishJob and DPUpdateFWDLProgressJob carry their details in an UpdateJobRequest.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        void DPFinishJob(Guid jobUuid, byte[] timeStamp, UpdateJobRequest request);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        JobStatusUpdateResult DPUpdateFWDLProgressJob(Guid jobUuid, byte[] timeStamp, UpdateJobRequest request);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        byte[] DPDeleteCompletedWriteTask(Guid jobUuid, Guid taskUuid, int sessionId);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        void JobFailed(Guid jobUuid, int errorCode);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        bool CheckRadioFeatures(string radioSN, List<int> featureNames);

        /// <summary>
        /// WCF sends an out parameter back in the reply message, so the license bytes arrive in
        /// response even though the method is void.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        void GetLicense(string id, out byte[] response);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        Guid ReplaceCVNWithOMAP(Guid cvnFileUuid);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<KeyValuePair<int, long>> ListOTAPKeyKettle();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<Group> ListGroups();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        Dictionary<string, string> ListPreSharedKeyKettle();

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        bool PerformAutoAddDevice(AutoAddRadioRequest request);

        /// <summary>
        /// Of the given job uuids, those the server has canceled or removed
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<string> CheckCanceledOrRemovedJobs(List<string> jobUuids);

        #endregion

        #region Files

        /// <summary>
        /// The RMFile returned here is the kind of value GetFileContentEnhancement takes when
        /// reading the content.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        RMFile GetFile(Guid fileUuid);

        /// <summary>
        /// Up to maxCount bytes of the file from offset
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        byte[] GetFileContentEnhancement(RMFile file, int offset, int maxCount);

        /// <summary>
        /// One block of a file upload; the hash is the upper hex SHA-256 of the whole file
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        RMFile AddFileEnhancement(Guid jobUuid, FileType fileType, Guid fileUuid, int offset, byte[] blockData, int blockLength, int totalLength, string hashCode);

        #endregion

        #region ASTRO packages

        /// <summary>
        /// AddASTROPackage and PackageExist both take an ASTROPackage and return the base Package
        /// type; overwrite travels only with the add.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        Package AddASTROPackage(ASTROPackage package, bool overwrite);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        Package PackageExist(ASTROPackage package);

        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        void UpdateASTROPackage(ASTROPackage package);

        /// <summary>
        /// The list changed since token, or null when unchanged; token gets the current one
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<ASTROPackage> JPListASTROVA(ref Guid token);

        /// <summary>
        /// Like JPListASTROVA, this takes the token by ref, which WCF carries in both the request
        /// and the reply, so the caller reads the new token from the same variable.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<ASTROPackage> JPListASTROCACertificates(ref Guid token);

        /// <summary>
        /// Uses the same ref-token signature as the two list calls above, here for the DVRS files.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(CommonExceptionData))]
        List<ASTROPackage> JPListASTRODVRSFiles(ref Guid token);

        #endregion
    }
}
