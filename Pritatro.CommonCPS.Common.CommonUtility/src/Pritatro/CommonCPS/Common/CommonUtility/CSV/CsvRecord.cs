using System;
using System.Collections.Generic;

namespace Pritatro.CommonCPS.Common.CommonUtility.CSV
{
    /// <summary>
    /// Maintains elements that are necessary for storing and updating a CSV record.
    /// </summary>
    [Serializable]
    public sealed class CsvRecord
    {

        /// <summary>
        /// Collection of fields in a record.
        /// </summary>
        public readonly List<string> Fields = new List<string>();

        /// <summary>
        /// Number of fields in the record
        /// </summary>
        public int FieldCount
        {
            // The count always matches Fields, since the list is the only storage.
            get
            {
                return (this.Fields.Count);
            }
        }
    }
}
