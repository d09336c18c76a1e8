namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    // GCCESM8_
    // GCC_EDSTF_7.93
    // GCC_EDSTF_15.95.00            
    //
    // For DMR 3.0 project: bifurcate, RepeaterId, DMR3AuthenticationKey, RedundancyGroupId, ControllerId and ControllerRedundancyGroupId column are used to store the bifurcated site information.
    public enum PCRRadioSystemFieldType
    {
        /// <summary>
        /// These columns together hold one bifurcated site record. Their implicit values start at
        /// 0, so do not reorder them.
        /// </summary>
        RepeaterId,
        DMR3AuthenticationKey,
        RedundancyGroupId,
        ControllerId,
        ControllerRedundancyGroupId,
        SiteAlias
    }
}
