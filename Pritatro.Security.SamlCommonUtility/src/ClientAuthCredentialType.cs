namespace Pritatro.Security.SamlCommonUtility
{
    /// <summary>
    /// ClientAuthCredentialType
    /// </summary>
    public class ClientAuthCredentialType
    {
        /// <summary>
        /// Windows
        /// </summary>
        public const string Windows = "Windows";

        /// <summary>
        /// Certificate
        /// </summary>
        public const string Certificate = "Certificate";

        /// <summary>
        /// One-Time Password
        /// </summary>
        public const string OneTimePassword = "One-Time Password";

        /// <summary>
        /// UserName
        /// </summary>
        public const string UserName = "UserName";

        /// <summary>
        /// Gets list of client authentication types
        /// </summary>
        /// <returns>Array</returns>
        public string[] GetClientAuthCredentialTypeList()
        {
            // Returns a new array on each call. The order here differs from the order in which the
            // constants are declared.
            return new string[]
            {
                Windows,
                Certificate,
                UserName,
                OneTimePassword
            };
        }
    }
}
