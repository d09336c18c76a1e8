/*
 * Twelve feature codes numbered 0 to 11; the names keep their underscores and case, so ToString
 * and Enum.Parse use exactly these spellings.
 */
namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    public enum PBBFeatureCode
    {
        PSLTE_b20,
        PSLTE_AppCentral_uns_location,
        PSLTE_AppCentral_uns_presence,
        PSLTE_AppCentral_priority,
        PSLTE_b14_public_safety,
        PSLTE_AppCentral_quickaction,
        PSLTE_AppCentral_rrc,
        PSLTE_sim_unlock,
        PSLTE_vpn,
        PSLTE_b13_vzw,
        REDWALL_IntegrityMonitoring,
        adaptive_audio
    }
}
