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
        /// These are the stored mask values, one bit per language, and must match the codeplug
        /// mask exactly.
        /// </summary>
        de_DE = 1,
        es_CO = 2,
        es_ES = 4,
        fr_FR = 8,
        it_IT = 16,
        pl_PL = 32,
        pt_BR = 64,
        ru_RU = 128,
        zh_CN = 256,
    }
}
