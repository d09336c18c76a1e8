using System;
using System.Collections.Generic;

namespace Pritatro.CommonCPS.Common.CommonUtility.CSV
{
    /// <summary>
    /// Collection of CSV records.
    /// </summary>
    [Serializable]
    public sealed class CsvRecords : List<CsvRecord>
    {
    }
}
