/*
 * Holds one DiscoveryEndpoint entry's address, binding and binding configuration strings.
 */
namespace Pritatro.Security.SamlTokenComponent
{
    public class DiscoveryEndpointInfo
    {
        public string address { get; set; }
        public string binding { get; set; }
        public string bindingConfiguration { get; set; }
    }
}
