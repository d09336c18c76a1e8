/*
 * Declares a one-method contract that turns a text key into a text value.
 */
namespace Pritatro.CommonCPS.ResourceRepository
{
    public interface IResourceResolver
    {
        string GetString(string key);
    }
}
