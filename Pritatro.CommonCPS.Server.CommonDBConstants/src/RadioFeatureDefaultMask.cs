namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    /// <summary>
    /// Display masks a radio feature starts with: where the feature shows.
    /// </summary>
    [System.Flags]
    public enum RadioFeatureDefaultMask
    {
        Tab_GroupSelectorDefaultRadioFeatureMask = 1
    }
}
