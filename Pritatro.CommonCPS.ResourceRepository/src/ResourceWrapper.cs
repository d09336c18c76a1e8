/*
 * Answers key lookups from this assembly's embedded resource table.
 */
namespace Pritatro.CommonCPS.ResourceRepository
{
    public class ResourceWrapper: IResourceResolver
    {
        public string GetString(string key)
        {
            // Ignores Resources.Culture, so the current UI culture applies; unknown keys yield
            // null.
            return Resources.ResourceManager.GetString(key);
        }
    }
}
