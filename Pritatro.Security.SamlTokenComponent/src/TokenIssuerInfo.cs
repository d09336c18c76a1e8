namespace Pritatro.Security.SamlTokenComponent
{
    /// <summary>
    /// Holds one TokenIssuer element's attributes as raw, unvalidated strings.
    /// </summary>
    public class TokenIssuerInfo
    {
        public string authenticationMethod { get; set; }
        public string address { get; set; }
        public string binding { get; set; }
        public string bindingConfiguration { get; set; }
    }
}
