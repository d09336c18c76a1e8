/*
 * Defines the payload of a client event notification: a ClientEventInfo names the sender and holds
 * a list of ClientEventEntry items, each pairing a ClientEventType with an argument of any type.
 * Because EventArgs is declared as object, the data contract serializer can only rebuild it as one
 * of the types listed in the KnownType attributes on ClientEventEntry. No constructor sets
 * SourcePac or FireDatetime, so the caller must assign them.
 */
namespace Pritatro.CommonCPS.Server.EntityModel.CallBacks
{
    using CommonDBConstants;
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;
    using System.Runtime.Serialization;


    // Base types such as Codeplug and Radio are listed beside their subclasses, along with generic
    // lists. Each concrete runtime type placed in EventArgs must appear here, not just its base
    // class.
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(List<JobSummary>))]
    [KnownType(typeof(JobSummary))]
    [KnownType(typeof(List<KeyValuePair<int, long>>))]
    [KnownType(typeof(GroupRadioAssociationObjs))]
    [KnownType(typeof(MatrixSymmetricKey))]
    [KnownType(typeof(MatrixRASKey))]
    [KnownType(typeof(MatrixPrivacyKey))]
    [KnownType(typeof(MatrixOTAPKey))]

    [KnownType(typeof(MatrixKey))]
    [KnownType(typeof(MatrixTemplate))]
    [KnownType(typeof(APXTemplate))]
    [KnownType(typeof(Template))]
    [KnownType(typeof(Package))]
    [KnownType(typeof(Job))]
    [KnownType(typeof(JobContainer))]
    [KnownType(typeof(APXDataProfile))]
    [KnownType(typeof(APXRadioSystem))]
    [KnownType(typeof(PCRRadioSystem))]
    [KnownType(typeof(PCRSiteSelection))]
    [KnownType(typeof(PCRSiteSelectionList))]
    [KnownType(typeof(MatrixCodeplug))]
    [KnownType(typeof(APXCodeplug))]
    [KnownType(typeof(PBBCodeplug))]
    [KnownType(typeof(Codeplug))]
    [KnownType(typeof(MatrixRadio))]
    [KnownType(typeof(APXRadio))]
    [KnownType(typeof(PBBRadio))]
    [KnownType(typeof(Radio))]
    [KnownType(typeof(Group))]
    [KnownType(typeof(IEntity))]
    [KnownType(typeof(Configuration))]
    [KnownType(typeof(RadioFeature))]
    [KnownType(typeof(JobContainerSummary))]
    [KnownType(typeof(JobSummaryViewEntity))]
    [KnownType(typeof(ReadWriteJobViewSummary))]
    [KnownType(typeof(BatchOpJobViewSummary))]
    [KnownType(typeof(RadioSummary))]
    [KnownType(typeof(APXRadioSummary))]
    [KnownType(typeof(MatrixRadioSummary))]
    [KnownType(typeof(PBBRadioSummary))]
    [KnownType(typeof(PBBPassword))]
    [KnownType(typeof(DBMigrationEventArgs))]
    [KnownType(typeof(DBMigrationProgress))]

    public class ClientEventEntry
    {
        public ClientEventEntry(ClientEventType eventType, object eventArgs)
        {
            this.EventType = eventType;
            this.EventArgs = eventArgs;
        }

        [DataMember]
        public ClientEventType EventType { get; set; }

        // This is a public field rather than a property, and it is still serialized because it
        // carries DataMember.
        [DataMember]
        public object EventArgs;
    }
    [Serializable]
    [DataContract(IsReference = true)]
    public class ClientEventInfo
    {
        /// <summary>
        /// SenderId starts as an empty string rather than null. EventEntries always starts as an
        /// empty list, so callers can Add without a null check.
        /// </summary>
        public ClientEventInfo()
        {
            SenderId = string.Empty;
            EventEntries = new List<ClientEventEntry>();

        }

        public ClientEventInfo(string senderId)
        {
            SenderId = senderId;
            EventEntries = new List<ClientEventEntry>();
        }

        /// <summary>
        /// A null eventEntry is added as a null element, giving a list with Count 1.
        /// </summary>
        public ClientEventInfo(string senderId, ClientEventEntry eventEntry)
        {
            SenderId = senderId;
            EventEntries = new List<ClientEventEntry>();
            EventEntries.Add(eventEntry);
        }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public PacIdentifier SourcePac { get; set; }

        [DataMember]
        public List<ClientEventEntry> EventEntries { get; set; }

        /// <summary>
        /// Stays at DateTime's default, MinValue, unless set after construction.
        /// </summary>
        [DataMember]
        public DateTime FireDatetime { get; set; }
    }
}
