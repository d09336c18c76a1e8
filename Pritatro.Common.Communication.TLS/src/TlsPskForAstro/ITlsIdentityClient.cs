namespace Pritatro.Common.Communication.TLS.TlsPskForAstro
{
    public interface ITlsIdentityClient
    {
        /// <summary>
        /// Opens and closes its own connection. Do not call this while the pipe is in use.
        /// </summary>
        byte[] GetIdentityHint();

        /// <summary>
        /// Pre-Shared-Key ID is an identifier of the symmetric encryption key in the ASTRO radio.
        /// Please refer to ASTRO MDP 1.11 document for more detailed explanation.
        /// </summary>
        /// <returns>The PSK ID to be used in host/radio communication</returns>
        string GetPskId();
    }
}
