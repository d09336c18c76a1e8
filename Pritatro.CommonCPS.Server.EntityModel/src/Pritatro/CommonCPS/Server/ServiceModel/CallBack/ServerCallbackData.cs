/*
 * Carries server events to clients: a ServerEventInfo batches event entries together with the
 * sender ID, a PAC identifier, where the batch was sent from and when it fired. Each
 * ServerEventEntry pairs an event type with an untyped argument object, and ToEventEntry converts
 * it to a client-side entry by matching enum names. Because that argument is typed as object, the
 * KnownType list is what lets the serializer write and read the concrete entity types that may
 * travel in it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;

namespace Pritatro.CommonCPS.Server.ServiceModel.CallBack
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class ServerEventInfo
    {
        /// <summary>
        /// Gives a new batch an empty list to add entries to, while a deserialized batch gets its
        /// list from the payload because DataContractSerializer does not call this constructor.
        /// </summary>
        public ServerEventInfo()
        {
            EventEntries = new List<ServerEventEntry>();
        }

        [DataMember]
        public string SenderId { get; set; }
        [DataMember]
        public PacIdentifier Pac { get; set; }
        [DataMember]
        public SendFrom SendFrom { get; set; }

        [DataMember]
        public List<ServerEventEntry> EventEntries { get; set; }

        [DataMember]
        public DateTime FireDatetime { get; set; }

    }

    // Any type that may appear as EventArgs must be listed here, and without another resolver, an
    // argument of an unlisted type makes DataContractSerializer throw.
    [Serializable]
    [KnownType(typeof (List<KeyValuePair<int, long>>))]
    [KnownType(typeof (EntityModel.MatrixSymmetricKey))]
    [KnownType(typeof (EntityModel.MatrixRASKey))]
    [KnownType(typeof (EntityModel.MatrixPrivacyKey))]
    [KnownType(typeof (EntityModel.MatrixOTAPKey))]
    [KnownType(typeof (EntityModel.MatrixKey))]
    [KnownType(typeof (EntityModel.MatrixTemplate))]
    [KnownType(typeof (EntityModel.APXTemplate))]
    [KnownType(typeof (EntityModel.Template))]
    [KnownType(typeof (EntityModel.Package))]
    [KnownType(typeof (EntityModel.Job))]
    [KnownType(typeof (EntityModel.JobContainer))]
    [KnownType(typeof (EntityModel.APXDataProfile))]
    [KnownType(typeof (EntityModel.APXRadioSystem))]
    [KnownType(typeof (EntityModel.PCRRadioSystem))]
    [KnownType(typeof (EntityModel.PCRSiteSelection))]
    [KnownType(typeof (EntityModel.PCRSiteSelectionList))]
    [KnownType(typeof (EntityModel.MatrixCodeplug))]
    [KnownType(typeof (EntityModel.APXCodeplug))]
    [KnownType(typeof (EntityModel.PBBCodeplug))]
    [KnownType(typeof (EntityModel.Codeplug))]
    [KnownType(typeof (EntityModel.MatrixRadio))]
    [KnownType(typeof (EntityModel.APXRadio))]
    [KnownType(typeof (EntityModel.PBBRadio))]
    [KnownType(typeof (EntityModel.Radio))]
    [KnownType(typeof (EntityModel.Group))]
    [KnownType(typeof (EntityModel.IEntity))]
    [KnownType(typeof (EntityModel.RadioFeature))]
    [KnownType(typeof (EntityModel.Configuration))]
    [KnownType(typeof (EntityModel.JobContainerSummary))]
    [KnownType(typeof (EntityModel.JobSummaryViewEntity))]
    [KnownType(typeof (EntityModel.ReadWriteJobViewSummary))]
    [KnownType(typeof (EntityModel.BatchOpJobViewSummary))]
    [KnownType(typeof (EntityModel.RadioSummary))]
    [KnownType(typeof (EntityModel.APXRadioSummary))]
    [KnownType(typeof (EntityModel.MatrixRadioSummary))]
    [KnownType(typeof (EntityModel.PBBRadioSummary))]
    [KnownType(typeof (EntityModel.PBBPassword))]
    [KnownType(typeof (Pritatro.CommonCPS.Server.EntityModel.CallBacks.DBMigrationEventArgs))]
    [KnownType(typeof (Pritatro.CommonCPS.Server.EntityModel.CallBacks.DBMigrationProgress))]
    [DataContract(IsReference = true)]
    public class ServerEventEntry
    {
        public ServerEventEntry(ServerEventType eventType, Object eventArgs)
        {
            EventType = eventType;
            EventArgs = eventArgs;
        }
        [DataMember]
        public ServerEventType EventType { get; set; }
        // Public field rather than a property, which DataContractSerializer still serializes
        // because it is marked DataMember.
        [DataMember]
        public object EventArgs;
        public Pritatro.CommonCPS.Server.EntityModel.CallBacks.ClientEventEntry ToEventEntry()
        {
            // Maps by name, not by number: the name of EventType is parsed as a ClientEventType,
            // so a server event named X becomes client event X whatever its numeric value, and
            // Enum.Parse throws ArgumentException if the client enum has no member with that name.
            var clientEventType = (ClientEventType)ClientEventType.Parse(typeof(ClientEventType), EventType.ToString());
            bool isTypeEqual = clientEventType.ToString() == EventType.ToString();
            var clientEventEntry = new Pritatro.CommonCPS.Server.EntityModel.CallBacks.ClientEventEntry(clientEventType, EventArgs);
            return clientEventEntry;
        } 
    }
}
