using Pritatro.Common.CustomException;

namespace ProxyMonitor
{
    /// <summary>
    /// The certificate failures of the GUI channel, as the codes a CommonException carries.
    /// </summary>
    public static class GuiWcfErrorCode
    {
        public const CommonErrorCode GuiWcfCutomCertificatePathNotExists = CommonErrorCode.CertificatePathNotFound;
        public const CommonErrorCode GuiWcfDefaultCertificateNotEXist = CommonErrorCode.CertificateNotFound;
        public const CommonErrorCode GuiWcfCertificateNameNotSet = CommonErrorCode.RMCertificateConfigurationError;
        public const CommonErrorCode GuiWcfSetCertificateNameNotExist = CommonErrorCode.CertificateNameMismatched;
    }
}
