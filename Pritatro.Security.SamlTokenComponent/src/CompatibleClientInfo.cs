/*
 * Holds one CompatibleClient entry's four attribute strings, filled in by
 * CompatibleClientsConfigSectionHandler.
 */
namespace Pritatro.Security.SamlTokenComponent
{
    public class CompatibleClientInfo
    {
        public string type { get; set; }
        public string minrmversion { get; set; }
        public string maxrmversion { get; set; }
        public string excludedrmversions { get; set; }
    }
}
