/*
 * Describes one application lock by tying a job to the entity it locks and the kind of lock, and
 * supplies a static helper that empties the dbo.AppLockData table.
 */
using System;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Pritatro.CommonCPS.Server.EntityModel;
using System.Data.SqlClient;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class AppLockData
    {
        public Guid Uuid { get; set; }
        public Guid JobID { get; set; }
        public Guid EntityID { get; set; }     //could be RadioConfigurationCodeplugUUID or GroupUUID or SystemUUID
        public AppLockType LockType  { get; set; }
        /// <summary>
        /// Runs TRUNCATE through the given connection, which must already be open for
        /// ExecuteNonQuery to succeed.
        /// </summary>
        public static int CleanData(SqlConnection sqlConnect, AppLockData target)
        {
            string cleanSql = "TRUNCATE TABLE dbo.AppLockData";
            using (SqlCommand cmd = new SqlCommand(cleanSql, sqlConnect))
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
