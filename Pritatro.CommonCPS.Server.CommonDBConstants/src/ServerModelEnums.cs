namespace Pritatro.CommonCPS.Server.CommonDBConstants
{
    // Server enums the 022 models name as the type of a member (locks, relations, DB upgrades,
    // configuration saves); no code here sets or reads one of their values.

    [System.Serializable]
    public enum AppLockType
    {
    }

    [System.Serializable]
    public enum RelationType
    {
    }

    [System.Serializable]
    public enum DBUpgradeStatus
    {
    }

    [System.Serializable]
    public enum ConfigurationStatus
    {
    }

    [System.Serializable]
    public enum ConfigRelationshipChangeType
    {
    }
}
