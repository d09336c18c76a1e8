/*
 * Stores per-record sync data as a compressed blob in the SyncDataSourceOfRecord table. The Dao
 * wraps a SyncDataSourceOfRecord by serializing and zipping it into SyncDataSource, and
 * InternalInstance reverses that on read. FindById only builds the select text and its Uuid
 * parameter for a caller to run. SaveNew and Update run directly on a connection the caller
 * supplies, and Update inserts the row when no row has the Uuid. SyncDataSourceRecordDataCarrier
 * adds sync flags and a modifier to the same data, and GetCarriedData strips them off again.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.DBNodeDataModels
{
    public class SyncDataSourceOfRecordDao
    {
        [DataMember]
        public Guid Uuid { set; get; }
        /// <summary>
        /// Bytes produced by ConfigurationDataModelUtils.SerializeAndZip, read back through
        /// InternalInstance.
        /// </summary>
        public byte[] SyncDataSource { set; get; }

        public SyncDataSourceOfRecord InternalInstance
        {
            get
            {
                // The blob is unzipped and deserialized on every access, so each read returns a
                // new object; a null blob returns null.
                if (this.SyncDataSource != null)
                {
                    return ConfigurationDataModelUtils.DeserializeAndUnzip<SyncDataSourceOfRecord>(this.SyncDataSource);
                }

                return null;
            }
        }

        public static SyncDataSourceOfRecordDao WrapperInstance(SyncDataSourceOfRecord internalInstance)
        {
            // A null input returns null instead of an empty wrapper.
            SyncDataSourceOfRecordDao target = null;
            if (internalInstance != null)
            {

                target = new SyncDataSourceOfRecordDao
                {
                    Uuid = internalInstance.Uuid,

                    SyncDataSource = ConfigurationDataModelUtils.SerializeAndZip(internalInstance)
                };
            }

            return target;
        }



        /// <summary>
        /// Returns the query text and its parameters without running them, so the caller chooses
        /// the connection and the reader. Guid.Empty throws CommonException.
        /// </summary>
        public static KeyValuePair<string, List<System.Data.SqlClient.SqlParameter>> FindById(Guid Id)
        {
            if (!Id.Equals(Guid.Empty))
            {
                String sqlQuery = @"
                   select 
                    [Uuid],
                    [SyncDataSource]
                   FROM 
                    [SyncDataSourceOfRecord] where [Uuid]=@Uuid";



                var paramList = new List<System.Data.SqlClient.SqlParameter>();
                paramList.Add(new System.Data.SqlClient.SqlParameter() { SqlDbType = System.Data.SqlDbType.UniqueIdentifier, ParameterName = "Uuid", SqlValue = Id });
                return new KeyValuePair<string, List<System.Data.SqlClient.SqlParameter>>(sqlQuery, paramList);
            }
            else
                throw new Pritatro.Common.CustomException.CommonException("Data model id cannot be null");
        }


        public static int SaveNew(System.Data.SqlClient.SqlConnection sqlConnect, SyncDataSourceOfRecord target)
        {
            // A null target throws CommonException before any SQL runs. The connection must
            // already be open, because SqlCommand does not open it and ExecuteNonQuery throws
            // otherwise. The method returns the rows-affected count.
            if (target != null)
            {


                String sqlQuery = @"
                    insert into 
                        SyncDataSourceOfRecord(Uuid,SyncDataSource)
                    values(@Uuid,@SyncDataSource)
                ";

                var wrapper = SyncDataSourceOfRecordDao.WrapperInstance(target);
                using (var sqlCommand = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConnect))
                {
                    sqlCommand.Parameters.Add("@SyncDataSource", System.Data.SqlDbType.VarBinary);
                    sqlCommand.Parameters.Add("@Uuid", System.Data.SqlDbType.UniqueIdentifier);
                    sqlCommand.Parameters["@Uuid"].Value = wrapper.Uuid;
                    // A null blob is sent as DBNull, because SqlClient treats a parameter whose
                    // value is plain null as not supplied.
                    sqlCommand.Parameters["@SyncDataSource"].Value = wrapper.SyncDataSource == null ? (object)DBNull.Value : wrapper.SyncDataSource;

                    return sqlCommand.ExecuteNonQuery();
                }
            }
            else
                throw new Pritatro.Common.CustomException.CommonException("target model  cannot be null ");
        }

        public static int Update(System.Data.SqlClient.SqlConnection sqlConnect, SyncDataSourceOfRecord target)
        {
            if (target != null)
            {


                // Upsert: the statement updates the blob when a row with the Uuid exists and
                // inserts one otherwise, so it works whether or not SaveNew ran first.
                String sqlQuery = @"
                    IF EXISTS (SELECT Uuid FROM [SyncDataSourceOfRecord] WHERE Uuid=@Uuid)
                        Update [SyncDataSourceOfRecord]
                        Set SyncDataSource=@SyncDataSource
                        Where Uuid=@Uuid
                    ELSE
                        insert into [SyncDataSourceOfRecord](Uuid,SyncDataSource)
                        values(@Uuid,@SyncDataSource)
                ";

                var wrapper = SyncDataSourceOfRecordDao.WrapperInstance(target);
                using (var sqlCommand = new System.Data.SqlClient.SqlCommand(sqlQuery, sqlConnect))
                {
                    sqlCommand.Parameters.Add("@SyncDataSource", System.Data.SqlDbType.VarBinary);
                    sqlCommand.Parameters.Add("@Uuid", System.Data.SqlDbType.UniqueIdentifier);
                    sqlCommand.Parameters["@Uuid"].Value = wrapper.Uuid;
                    // Same null-to-DBNull rule as in SaveNew.
                    sqlCommand.Parameters["@SyncDataSource"].Value = wrapper.SyncDataSource == null ? (object)DBNull.Value : wrapper.SyncDataSource;

                    return sqlCommand.ExecuteNonQuery();
                }
            }
            else
                throw new Pritatro.Common.CustomException.CommonException("target model  cannot be null ");
        }
    }


    /// <summary>
    /// KnownType lets a member typed as SyncDataSourceOfRecord hold a
    /// SyncDataSourceRecordDataCarrier through data contract serialization.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType(typeof(SyncDataSourceRecordDataCarrier))]
    public class SyncDataSourceOfRecord
    {
        public SyncDataSourceOfRecord()
        {
            // New objects start with empty collections instead of null. The data contract
            // serializer does not run constructors, though, so after deserialization any member
            // missing from the data stays null.
            this.BLLSyncData = new Dictionary<SyncDataTypes, List<SyncData_FieldItem>>();
            this.HOptionData = new OptionsCollection();
            this.HoptionReferChildUuids = new List<Guid>();
            this.SyncDataReferChildUuids = new List<Guid>();
        }


        [DataMember]
        public Guid Uuid { set; get; }

        [DataMember]
        public Dictionary<SyncDataTypes, List<SyncData_FieldItem>> BLLSyncData { set; get; }

        [DataMember]
        public OptionsCollection HOptionData { set; get; }

        [DataMember]
        public List<Guid> HoptionReferChildUuids { set; get; }

        [DataMember]
        public List<Guid> SyncDataReferChildUuids { set; get; }

        /// <summary>
        /// BLL sync data was empty, then skip the proccess.
        /// </summary>
        [DataMember]
        public bool IsSkipForBLLSyncData { set; get; }

        /// <summary>
        /// HOption sync data was empty, then skip the proccess.
        /// </summary>
        [DataMember]
        public bool IsSkipForHOption { set; get; }
    }

    [Serializable]
    [DataContract(IsReference = true)]
    public class SyncDataSourceRecordDataCarrier : SyncDataSourceOfRecord
    {

        /// <summary>
        ///  Whether this data in the carrier should be convert to the certain model level
        /// </summary>
        [DataMember]
        public bool IsNeedSyncBLLData { set; get; }

        /// <summary>
        /// Whether this data in the carrier should be convert to the baseline rules model level
        /// </summary>
        [DataMember]
        public bool IsNeedSyncHOptionData { set; get; }
    
         /// <summary>
         /// GetCarriedData does not copy this, so the carried copy loses it.
         /// </summary>
         [DataMember]
        public RecordModifier recordModifier { get; set; }  

        public SyncDataSourceOfRecord GetCarriedData()
        {
            // The copy drops both IsNeedSync flags and recordModifier. It assigns the dictionary,
            // the options and the Uuid lists by reference, so a change through the copy also shows
            // through the carrier.
            return new SyncDataSourceOfRecord()
            {
                Uuid = this.Uuid,
                BLLSyncData = this.BLLSyncData,
                HOptionData = this.HOptionData,
                SyncDataReferChildUuids = this.SyncDataReferChildUuids,
                HoptionReferChildUuids = this.HoptionReferChildUuids,
                IsSkipForBLLSyncData = this.IsSkipForBLLSyncData,
                IsSkipForHOption = this.IsSkipForHOption
            };
        }
    }
}
