/*
 * Fluent builder for JobRequest: each Set method returns a builder so calls can be chained, and
 * Build produces the request.
 */
using System;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    public interface IJobRequestBuilder
    {
        JobRequest Build();

        IJobRequestBuilder SetScheduleDate(DateTime? startDate, DateTime? endDate);

        /// <summary>
        /// The configuration argument is optional and defaults to null.
        /// </summary>
        IJobRequestBuilder SetMigrationJob(Radio radio, Configuration configuration = null);

        IJobRequestBuilder SetMatrixRRPJob(Radio radio, int switchoverDelay, bool isARSSuppression);

        /// <summary>
        /// The returned builder is not required to be the same instance, so callers should chain on
        /// the returned value.
        /// </summary>
        IJobRequestBuilder SetSingleRadio(bool isSingleRadioOp);

        IJobRequestBuilder SetFirmwareRecoverJob(bool isFirmwareRecoverJob);

        IJobRequestBuilder SetSysCert(bool isUserCertUninstallAll, bool isSysCertDistableAll, bool isSysCertEnableAll);

        /// <summary>
        /// Only for APX restore operation
        /// </summary>
        IJobRequestBuilder SetRestoreJob(Codeplug restoreCodeplug);

        IJobRequestBuilder SetSecurityField(SecurityFieldRequest securityField);

        IJobRequestBuilder SetUEFileContent(Byte[] ueFile);

        IJobRequestBuilder SetPBBFactoryResetJob(Radio radio);

        IJobRequestBuilder SetPasswordResetFileContent(Byte[] passwordResetFileContent);
    }
}
