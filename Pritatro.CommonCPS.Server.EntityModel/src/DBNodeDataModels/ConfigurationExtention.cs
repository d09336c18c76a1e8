/*
 * Describes the extension row kept for a configuration in the ConfigurationExtention table, along
 * with the SQL that reads, inserts and updates it. The object holds several version stamps, an
 * optional archived file id and the sync data source. The sync data lives in memory as an object
 * and crosses the data contract and the database as compressed bytes through
 * ConfigurationDataModelUtils. FindById only builds a query and its parameters for the caller to
 * run. SaveNew, Update and UpdateVersionStamps execute on a connection the caller supplies and
 * return the affected row count. Each write stamps ModifiedDate with the current UTC time instead
 * of the value held in the object.
 */
using Pritatro.Common.CustomException;
using Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels
{
    /// <summary>
    /// IsReference makes the data contract serializer keep object identity, so a shared instance is
    /// written once and referenced after that.
    /// </summary>
    [Serializable]
    [DataContract(IsReference=true)]
    public class ConfigurationExtention
    {
        [DataMember]
        public Guid ConfigurationUuid { get; set; }

        [DataMember]
        public long VersionStamp { get; set; }

        /// <summary>
        /// Left out of the data contract, yet SaveNew, Update and UpdateVersionStamps all write it
        /// to its column.
        /// </summary>
        [IgnoreDataMember]
        public long CacheVersionStamp { get; set; }

        [DataMember]
        public Guid? ArchivedRMFileGuid { get; set; }

        [DataMember]
        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Every read packs OSyncDataSource again, serializing and compressing it each time, and
        /// every write unpacks the bytes. Null maps to null in both directions. A payload that does
        /// not hold a SyncDataSourceOfConfiguration makes the setter throw from
        /// DeserializeAndUnzip.
        /// </summary>
        [DataMember]
        public byte[] SyncDataSource
        {
            get
            {
                if (OSyncDataSource != null)
                {
                    return ConfigurationDataModelUtils.SerializeAndZip(OSyncDataSource);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    OSyncDataSource = ConfigurationDataModelUtils.DeserializeAndUnzip<SyncDataSourceOfConfiguration>(value);
                }
                else
                {
                    OSyncDataSource = null;
                }
            }
        }

        [DataMember]
        public long SyncDataVersionStamp { get; set; }

        [DataMember]
        public long HOptionVersionStamp { get; set; }

        /// <summary>
        /// The object form behind SyncDataSource. Both serializers ignore it, so the data travels
        /// only once, as bytes.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public SyncDataSourceOfConfiguration OSyncDataSource { get; set; }

        /// <summary>
        /// Travels with the data contract only; none of the SQL here reads or writes it.
        /// </summary>
        [DataMember]
        [XmlIgnore]
        public Dictionary<Guid, SyncDataSourceOfRecord> SyncRecords { get; set; }

        /// <summary>
        /// Returns the select text paired with its single parameter instead of running it, so the
        /// caller chooses the connection and the reader. A Guid.Empty id is refused with a
        /// CommonException.
        /// </summary>
        public static KeyValuePair<string, List<SqlParameter>> FindById(Guid Id)
        {
            if (!Id.Equals(Guid.Empty))
            {
                var sql = @"
                   select 
                    [ConfigurationUuid],
                    [VersionStamp],
                    [ModifiedDate],
                    [SyncDataSource],
                    [SyncDataVersionStamp],
                    [HOptionVersionStamp],
                    [CacheVersionStamp],
                    [ArchivedRMFileGuid]
                   FROM 
                    [ConfigurationExtention] where ConfigurationUuid=@Uuid";

                var paras = new List<SqlParameter> { new SqlParameter { SqlDbType = SqlDbType.UniqueIdentifier, ParameterName = "Uuid", SqlValue = Id } };

                return new KeyValuePair<string, List<SqlParameter>>(sql, paras);
            }
            else
            {
                throw new CommonException("Data model id cannot be null");
            }
        }

        /// <summary>
        /// Inserts target as a new row over the caller's connection and returns the count from
        /// ExecuteNonQuery, which is 1 for one inserted row. A null target throws CommonException
        /// before any SQL is built.
        /// </summary>
        public static int SaveNew(SqlConnection sqlConnect, ConfigurationExtention target)
        {
            int retRows;
            if (target != null)
            {
                var sql = @"
                    insert into ConfigurationExtention
                          (ConfigurationUuid,VersionStamp,CacheVersionStamp,ModifiedDate,SyncDataSource,HOptionVersionStamp,SyncDataVersionStamp,ArchivedRMFileGuid)
                    values(@Uuid,@VersionStamp,@CacheVersionStamp,@ModifiedDate,@SyncDataSource,@HOptionVersionStamp,@SyncDataVersionStamp, @ArchivedRMFileGuid)
                ";
                var realTarget = target;
                using (var cmd = new SqlCommand(sql, sqlConnect))
                {
                    // Types are declared here and values are assigned below by name. The order of
                    // Add calls does not need to follow the column list, because parameters bind
                    // by name.
                    cmd.Parameters.Add("@SyncDataSource", SqlDbType.VarBinary);
                    cmd.Parameters.Add("@Uuid", SqlDbType.UniqueIdentifier);
                    cmd.Parameters.Add("@VersionStamp", SqlDbType.BigInt);
                    cmd.Parameters.Add("@CacheVersionStamp", SqlDbType.BigInt);
                    cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime2);
                    cmd.Parameters.Add("@HOptionVersionStamp", SqlDbType.BigInt);
                    cmd.Parameters.Add("@SyncDataVersionStamp", SqlDbType.BigInt);
                    cmd.Parameters.Add("@ArchivedRMFileGuid", SqlDbType.UniqueIdentifier);
                    cmd.Parameters["@Uuid"].Value = realTarget.ConfigurationUuid;
                    cmd.Parameters["@VersionStamp"].Value = realTarget.VersionStamp;
                    cmd.Parameters["@CacheVersionStamp"].Value = realTarget.CacheVersionStamp;
                    cmd.Parameters["@HOptionVersionStamp"].Value = realTarget.HOptionVersionStamp;
                    cmd.Parameters["@SyncDataVersionStamp"].Value = realTarget.SyncDataVersionStamp;
                    // The getter serializes on every call, so this line packs the sync data once
                    // for the null test and again for the value. Null becomes DBNull, so the
                    // column is stored as SQL NULL.
                    cmd.Parameters["@SyncDataSource"].Value = realTarget.SyncDataSource != null ? realTarget.SyncDataSource : (object)DBNull.Value;
                    //Set the ModifiedDate as CurrentDate Time
                    cmd.Parameters["@ModifiedDate"].Value = DateTime.UtcNow;
                    // A null ArchivedRMFileGuid becomes DBNull; a present one is unwrapped to its
                    // Guid.
                    cmd.Parameters["@ArchivedRMFileGuid"].Value = realTarget.ArchivedRMFileGuid == null ? (object)DBNull.Value : realTarget.ArchivedRMFileGuid.Value;
                    retRows = cmd.ExecuteNonQuery();
                }
            }
            else
            {
                throw new CommonException("target model  cannot be null or target is not a instance of ConfigurationExtention");
            }
            return retRows;
        }

        /// <summary>
        /// Overwrites every column except the key on the row whose ConfigurationUuid matches
        /// target, and returns the affected count. A result of 0 means no such row exists, and no
        /// row is inserted in that case. A null target throws CommonException.
        /// </summary>
        public static int Update(SqlConnection sqlConnect, ConfigurationExtention target)
        {
            int retRows;
            if (target != null)
            {
                var updateSql = @"
                    update
                        ConfigurationExtention
                    set
                        VersionStamp=@VersionStamp,
                        ModifiedDate=@ModifiedDate,
                        SyncDataSource=@SyncDataSource,
                        HOptionVersionStamp=@HOptionVersionStamp,
                        SyncDataVersionStamp=@SyncDataVersionStamp,
                        CacheVersionStamp=@CacheVersionStamp,
                        ArchivedRMFileGuid=@ArchivedRMFileGuid
                    where ConfigurationUuid=@Uuid
                ";
                var target2 = target;

                using (var cmd = new SqlCommand(updateSql, sqlConnect))
                {
                    // A null sync source clears the stored column rather than keeping its old
                    // value.
                    cmd.Parameters.Add("@SyncDataSource", SqlDbType.VarBinary).Value = target2.SyncDataSource != null ? target2.SyncDataSource : (object)DBNull.Value;
                    cmd.Parameters.Add("@Uuid", SqlDbType.UniqueIdentifier).Value = target2.ConfigurationUuid;
                    cmd.Parameters.Add("@VersionStamp", SqlDbType.BigInt).Value = target2.VersionStamp;
                    cmd.Parameters.Add("@CacheVersionStamp", SqlDbType.BigInt).Value = target2.CacheVersionStamp;
                    cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime2).Value = DateTime.UtcNow;
                    //Update now time, so if we modifiy this table, this should be the last time
                    cmd.Parameters.Add("@HOptionVersionStamp", SqlDbType.BigInt).Value = target2.HOptionVersionStamp;
                    cmd.Parameters.Add("@SyncDataVersionStamp", SqlDbType.BigInt).Value = target2.SyncDataVersionStamp;
                    cmd.Parameters.Add("@ArchivedRMFileGuid", SqlDbType.UniqueIdentifier).Value = target2.ArchivedRMFileGuid == null ? (object)DBNull.Value : target2.ArchivedRMFileGuid.Value;

                    retRows = cmd.ExecuteNonQuery();
                }
            }
            else
            {
                throw new CommonException("target model  cannot be null or target is not a instance of ConfigurationExtention");
            }
            return retRows;
        }

        /// <summary>
        /// Writes only the four version stamps and ModifiedDate, leaving SyncDataSource and
        /// ArchivedRMFileGuid in the row as they are, so the sync data is never serialized here.
        /// Returns the affected count, which is 0 when no row has the key. A null target throws
        /// CommonException.
        /// </summary>
        public static int UpdateVersionStamps(SqlConnection sqlConnect, ConfigurationExtention target)
        {
            int retRows;
            if (target != null)
            {
                var updateSql = @"
                    update
                        ConfigurationExtention
                    set
                        VersionStamp=@VersionStamp,
                        CacheVersionStamp=@CacheVersionStamp,
                        HOptionVersionStamp=@HOptionVersionStamp,
                        SyncDataVersionStamp=@SyncDataVersionStamp,
                        ModifiedDate=@ModifiedDate
                    where ConfigurationUuid=@Uuid
                ";
                var target2 = target;

                using (var cmd = new SqlCommand(updateSql, sqlConnect))
                {
                    cmd.Parameters.Add("@Uuid", SqlDbType.UniqueIdentifier).Value = target2.ConfigurationUuid;
                    cmd.Parameters.Add("@VersionStamp", SqlDbType.BigInt).Value = target2.VersionStamp;
                    cmd.Parameters.Add("@CacheVersionStamp", SqlDbType.BigInt).Value = target2.CacheVersionStamp;
                    cmd.Parameters.Add("@HOptionVersionStamp", SqlDbType.BigInt).Value = target2.HOptionVersionStamp;
                    cmd.Parameters.Add("@SyncDataVersionStamp", SqlDbType.BigInt).Value = target2.SyncDataVersionStamp;
                    cmd.Parameters.Add("@ModifiedDate", SqlDbType.DateTime2).Value = DateTime.UtcNow;
                    //Update now time, so if we modifiy this table, this should be the last time
                    retRows = cmd.ExecuteNonQuery();
                }
            }
            else
            {
                throw new CommonException("target model  cannot be null or target is not a instance of ConfigurationExtention");
            }
            return retRows;
        }
    }
}
