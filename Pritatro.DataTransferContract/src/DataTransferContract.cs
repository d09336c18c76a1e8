/*
 * Declares a WCF service operation that passes text with a ConsoleColor, plus a data-contract
 * record holding a name and process ID that is sent alongside it.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Pritatro.DataTransferContract
{
    [DataContract]
    public class ExecutorInfo
    {
        [DataMember]
        public string ExecutorName { get; set; }

        [DataMember]
        public int ExecutorProcessID { get; set; }
    }

    [ServiceContract]
    public interface IDataTransfer
    {
        [OperationContract]
        void WriteData(string data, ConsoleColor color, ExecutorInfo executorInfo);
    }
}
