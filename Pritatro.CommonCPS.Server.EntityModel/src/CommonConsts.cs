/*
 * Gathers shared constants: product family groupings, the known application option strings, the
 * PCR regions and a parameter count limit.
 */
using Pritatro.Common.Communication.CommonUtil;
using Pritatro.CommonCPS.Server.CommonDBConstants;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public class CommonConsts
    {
        /// <summary>
        /// Combines two ProductFamily values by bitwise OR, so a test with &amp; against this
        /// constant is non-zero for either family.
        /// </summary>
        public const ProductFamily ProductFamilies_ASTRO = ProductFamily.ProductFamilies_IVISTAR | ProductFamily.ProductFamilies_IVISTAR_FB;
        public const ProductFamily ProductFamilies_PBB = ProductFamily.ProductFamilies_PALLADIO;
        public const ProductFamily ProductFamilies_Converged = ProductFamily.ProductFamilies_SAGAMORE;
        public const ProductFamily ProductFamilies_PCR = (ProductFamily)3774;

        public const string APP_OPTION_NPSPAC = "NA_TRBOCPS_NPSPAC";
        public const string APP_OPTION_25KHZ = "NA_TRBOCPS_25KHZ";
        /// <summary>
        /// Lists both option constants so callers can walk every known option, and any new option
        /// constant has to be added here as well.
        /// </summary>
        public static string[] AllAppOptions = {APP_OPTION_NPSPAC, APP_OPTION_25KHZ};

        public static RegionName[] AllPCRRegios = { RegionName.REGION_EU, RegionName.REGION_MIDDLE_EAST, RegionName.REGION_NA, RegionName.REGION_NA_NPSPAC, RegionName.REGION_ASIA };

        public const int MaxParameterCount = 1000;
    }
}
