/*
 * DBUpgradeProcessInfo is a row of upgrade progress, with a resolver version, phase flags and a
 * record type. Its static methods work on the whole table through a caller's open SqlConnection.
 * CleanData empties DBUpgradeProcessInfo. TriggerRadioSync brings the radio summary tables in line
 * with configurations whose upgrade has been finalized.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class DBUpgradeProcessInfo : IEntity
    {
        public int CurrentResolverVersion { get; set; }

        public bool IsInitialStructCompleted { get; set; }

        public bool IsFinalizeCompleted { get; set; }

        public String RecordType { get; set; }

        public static int CleanData(SqlConnection sqlConnect, DBUpgradeProcessInfo target)
        {
            // TRUNCATE removes every row regardless of the target argument, which this method does
            // not use.
            const string cleanAllData = @"TRUNCATE TABLE dbo.DBUpgradeProcessInfo";
            using (var command = new SqlCommand(cleanAllData, sqlConnect))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Maps each summary type to its table name. Only the names are used, one SQL run per
        /// table.
        /// </summary>
        static readonly Dictionary<Type, string> summaryTabs = new Dictionary<Type, string>
        {
            { typeof(APXRadioSummary), "APXRadioSummary" },
            { typeof(MatrixRadioSummary), "MatrixRadioSummary" },
            { typeof(PBBRadioSummary), "PBBRadioSummary" },
        };
        public static int TriggerRadioSync(SqlConnection sqlConnect, DBUpgradeProcessInfo target)
        {
            // Only radios with a configuration whose extension row maps, through MapEntities under
            // 'Configs', to a finalized upgrade row are updated, and only when their stored stamp
            // differs from the extension's VersionStamp. Those radios take the new stamp.
            // IsOutOfSync becomes 1 if either sync stamp differs, for example radio BLL 5 against
            // config 6, and 0 if both match.
            const string syncRadioStatus = @"
                update {0} 
                set 
                    {0}.CurrentConfigurationVersionStamp= c.VersionStamp,
                    {0}.IsOutOfSync= 
                      case when r.BLLSyncDataVersionStamp<> c.SyncDataVersionStamp or r.HOptionVersionStamp <>c.HOptionVersionStamp
                        then 1 else 0
                      end
                from {0} r
                 left join ConfigurationExtention c on r.ConfigurationUuid=c.ConfigurationUuid
                 inner join MapEntities m on c.ConfigurationUuid=m.ParentUUId and m.ParentType='Configs'
                 inner join DBUpgradeProcessInfo u on m.ChildUUId=u.Uuid and u.IsFinalizeCompleted=1
                 where r.ConfigurationUuid is not null and r.CurrentConfigurationVersionStamp<>c.VersionStamp
            ";

            int result = 0;
            foreach (string tableName in summaryTabs.Values)
            {
                using (var command = new SqlCommand(string.Format(CultureInfo.InvariantCulture, syncRadioStatus, tableName), sqlConnect))
                {
                    // Each table gets its own command with a 180-second timeout. The result adds
                    // up the rows updated across all three tables.
                    command.CommandTimeout = 180;
                    result += command.ExecuteNonQuery();
                }
            }
            return result;
        }



    }
}
