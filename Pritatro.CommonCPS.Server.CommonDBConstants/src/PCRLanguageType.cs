using System;

namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    ///  This enum is used by PCR codeplug migration to convert a 16 bit mask into the actual language pack name (e.g. es_CO) 
    /// </summary>
    [Flags]
    public enum PCRLanguageType : int
    {
        /// <summary>
        /// These are the stored mask values for each language and must match the codeplug mask
        /// exactly. The type is marked Flags, but several values are not single bits, so they are
        /// used as the values themselves and not combined.
        /// </summary>
        de_DE = 1,
        es_CO = 2,
        es_ES = 4,
        fr_FR = 8,
        it_IT = 22,
        pl_PL = 50,
        pt_BR = 100,
        ru_RU = 296,
        zh_CN = 598,
    }
}
