/*
 * Maps a stored set record, with its XML data and field lists, and converts it to RecordSummary
 * for callers. The RS extension is held as an object in RsExtention. It reaches storage as
 * compressed bytes through InternalRsExtentions, which serializes and deserializes through
 * ConfigurationDataModelUtils on each access.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels
{
    public class SetEntity
    {

        [Key]
        public Guid EntityUuid { get; set; }

        [MaxLength(800)]
        public string Comments { get; set; }

        [Column(TypeName = "DateTime2")]
        public DateTime LastModifiedDate { get; set; }

        [MaxLength(200)]
        public string SetName { get; set; }

        [MaxLength(200)]
        public string SetType { get; set; }
        /// <summary>
        /// A Timestamp column holds a database-generated row version. ConvertToRecordSummary hands
        /// this same array to the summary.
        /// </summary>
        [Column(TypeName = "Timestamp")]
        public Byte[] Timestamp { get; set; }
        [Column("XmlData", TypeName = "XML")]
        public string XmlData { get; set; }

        public string MvoDefaultFields { get; set; }

        public string PrependFields { get; set; }

        [Column(TypeName = "DateTime2")]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Not mapped, so it stays 0 unless the caller fills it in.
        /// </summary>
        [NotMapped]
        public int ReferedCount { get; set; }

        [NotMapped]
        public RSExtentions RsExtention { get; set; }

        /// <summary>
        /// Yields null both when RsExtention is null and when its IsNeedSerialize is false, so such
        /// an extension is stored as nothing. On write, null and an empty array both clear
        /// RsExtention. Any other bytes must decode as RSExtentions, or the setter throws.
        /// </summary>
        public byte[] InternalRsExtentions
        {
            get
            {
                if (RsExtention != null && RsExtention.IsNeedSerialize)
                {
                    return ConfigurationDataModelUtils.SerializeAndZip(RsExtention);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (value != null && value.Length > 0)
                {
                    RsExtention = ConfigurationDataModelUtils.DeserializeAndUnzip<RSExtentions>(value);
                }
                else
                {
                    RsExtention = null;
                }
            }
        }

        public RecordSummary ConvertToRecordSummary()
        {
            // UUID is the Guid as text in the default hyphenated 8-4-4-4-12 form.
            return new RecordSummary()
            {
                Timestamp = this.Timestamp,
                UUID = this.EntityUuid.ToString(),
                Comments = this.Comments,
                LastModifiedDate = this.LastModifiedDate,
                RecordType = this.SetType,
                SetName=this.SetName,
                ReferedCount=this.ReferedCount,
                Extention=this.RsExtention
            };
        }

        /// <summary>
        /// Null and empty input both return a new empty list, never null.
        /// </summary>
        public static List<RecordSummary> ConvertToRecordSummaries(List<SetEntity> Sets)
        {
            if (Sets != null && Sets.Count> 0)
            {
                return Sets.Select(s => s.ConvertToRecordSummary()).ToList();
            }
            return new List<RecordSummary>();
        }

        /// <summary>
        /// MemberwiseClone copies field values only, so the copy shares the Timestamp array and the
        /// RsExtention object with this entity. A change made to either through one entity is seen
        /// through the other.
        /// </summary>
        public SetEntity ShallowCopy()
        {
            return this.MemberwiseClone() as SetEntity;
        }
    }
}
