/*
 * DBNodeUpdateDataSource holds a ChangedData object only as zipped bytes under its own Uuid.
 * DBNodeUpdateDataSourceDao writes such a row with SaveNew on a caller-supplied SqlConnection.
 * FindByUuid only builds the select text and parameters for the caller to run. A reader turns the
 * stored bytes back into ChangedData through the property getter.
 */
using Pritatro.CommonCPS.Server.EntityModel.DBNodeDataModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pritatro.Common.CustomException;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [DataContract(IsReference = true), Serializable]
    public class DBNodeUpdateDataSource
    {
        public DBNodeUpdateDataSource()
        {
            // Each new instance gets a fresh Uuid. A deserialized one keeps the Uuid from its
            // payload.
            Uuid = Guid.NewGuid();
        }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public byte[] ChangedDataBytes { get; set; }

        [DataMember]
        public ChangedData ChangedData
        {
            get
            {
                // No backing field, so each read unzips a new copy. Changing the returned object
                // does nothing until it is assigned back.
                if (ChangedDataBytes != null)
                {
                    return ConfigurationDataModelUtils.DeserializeAndUnzip<ChangedData>(ChangedDataBytes);
                }
                return null;
            }
            set {

                // Assigning null clears the stored bytes, so the getter then returns null.
                if (value != null)
                {
                    ChangedDataBytes = ConfigurationDataModelUtils.SerializeAndZip(value);
                }
                else
                {
                    ChangedDataBytes = null;
                }
            }
        }
    }

    public class DBNodeUpdateDataSourceDao
    {
        // (Uuid, byte[] ChangedDataBytes)
        protected const string SaveNewDBNodeUpdateDataSource = @"INSERT INTO DBNodeUpdateDataSource(Uuid, ChangedDataBytes) VALUES(@Uuid, @ChangedDataBytes)";

        protected const string GetDBNodeUpdateDataSourceByUuid = @"SELECT [Uuid],[ChangedDataBytes] FROM [dbo].[DBNodeUpdateDataSource] WHERE [dbo].[DBNodeUpdateDataSource].[Uuid] = @Uuid";

        /// <summary>
        /// Save DBNodeUpdateDataSource
        /// </summary>
        /// <param name="con"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static int SaveNew(SqlConnection con, DBNodeUpdateDataSource target)
        {
            int result;
            // A null target throws CommonException before any command is built.
            if (target != null)
            {
                using (SqlCommand cmd = new SqlCommand(SaveNewDBNodeUpdateDataSource, con))
                {
                    cmd.Parameters.Add("@Uuid", SqlDbType.UniqueIdentifier).Value =target.Uuid;
                    cmd.Parameters.Add("@ChangedDataBytes", SqlDbType.Binary).Value =target.ChangedDataBytes;
                    // The connection must already be open. The return value is the insert's
                    // affected-row count, 1 for one inserted row.
                    result = cmd.ExecuteNonQuery();
                }
            }
            else
            {
                throw new CommonException("target model  cannot be null or target is not a instance of ConfigurationExtention");
            }
            return result;
        }

        /// <summary>
        /// Runs nothing. It returns the select text as Key and a one-item parameter list as Value.
        /// Guid.Empty is refused with CommonException.
        /// </summary>
        public static KeyValuePair<string, List<SqlParameter>> FindByUuid(Guid Uuid)
        {
            if (!Uuid.Equals(Guid.Empty))
            {
                List<SqlParameter> paraList = new List<SqlParameter>
                                          {
                                              new SqlParameter
                                                  {
                                                      SqlDbType = SqlDbType.UniqueIdentifier, 
                                                      ParameterName = "Uuid", 
                                                      SqlValue = Uuid, 
                                                  }
                                          };
                return new KeyValuePair<string, List<SqlParameter>>(GetDBNodeUpdateDataSourceByUuid, paraList);
            }
            else
                throw new CommonException("Uuid can not be empty");
        }
    }
}
