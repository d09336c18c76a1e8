/*
 * Snapshots a configuration's original radio details, taken either from a ConfigurationViewSummary
 * or from a Configuration. FillOriginalMVOInformationIntoConfig later writes them back into
 * another Configuration. Four fields are common to every source. Model number, flash code and CFS
 * are read only when the source is an APX type, and written only when the target is. The setters
 * are private, so after creation only the constructors and deserialization change the values.
 */
using System;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel.GenericModel.ConfigurationArgs
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class ConfigurationOriginalRadioInformation
    {
        /// <summary>
        /// A null summary throws NullReferenceException on the first property read.
        /// </summary>
        public ConfigurationOriginalRadioInformation(ConfigurationViewSummary configurationViewSummary)
        {
            OrginalCPVersion = configurationViewSummary.OrginalCPVersion;
            Original_RadioSN = configurationViewSummary.Original_RadioSN;
            Original_FirmwareVersion = configurationViewSummary.Original_FirmwareVersion;
            Original_OptionsWithPCI = configurationViewSummary.Original_OptionsWithPCI;

            // For a summary that is not an APXConfigurationViewSummary, the three APX-only
            // properties stay null.
            if (configurationViewSummary is APXConfigurationViewSummary)
            {

                APXConfigurationViewSummary apxConfigurationViewSummary = configurationViewSummary as APXConfigurationViewSummary;
                OriginalModelNumber = apxConfigurationViewSummary.OriginalModelNumber;
                OriginalFlashCode = apxConfigurationViewSummary.OriginalFlashCode;
                Original_CFS = apxConfigurationViewSummary.Original_CFS;
            }
        }

        public ConfigurationOriginalRadioInformation(Configuration configuration)
        {
            OrginalCPVersion = configuration.OrginalCPVersion;
            Original_RadioSN = configuration.Original_RadioSN;
            Original_FirmwareVersion = configuration.Original_FirmwareVersion;
            Original_OptionsWithPCI = configuration.Original_OptionsWithPCI;

            // This is the same split as in the summary constructor: a plain Configuration leaves
            // the APX-only properties null.
            if (configuration is APXConfiguration)
            {

                APXConfiguration apxConfiguration = configuration as APXConfiguration;
                OriginalModelNumber = apxConfiguration.OriginalModelNumber;
                OriginalFlashCode = apxConfiguration.OriginalFlashCode;
                Original_CFS = apxConfiguration.Original_CFS;
            }
        }

        [DataMember]
        public string OrginalCPVersion { get; private set; }

        [DataMember]
        public string Original_RadioSN { get; private set; }

        [DataMember]
        public string Original_FirmwareVersion { get; private set; }       

        [DataMember]
        public string OriginalModelNumber { get; private set; }

        [DataMember]
        public byte[] OriginalFlashCode { get; private set; }

        [DataMember]
        public string Original_CFS { get; private set; }

        [DataMember]
        public string Original_OptionsWithPCI { get; private set; }

        /// <summary>
        /// The Original percp information fill into Configuration
        /// </summary>
        public void FillOriginalMVOInformationIntoConfig(Configuration result_ConfigColumn)
        {
            result_ConfigColumn.OrginalCPVersion = OrginalCPVersion;
            result_ConfigColumn.Original_RadioSN = Original_RadioSN;
            result_ConfigColumn.Original_FirmwareVersion = Original_FirmwareVersion;
            result_ConfigColumn.Original_OptionsWithPCI = Original_OptionsWithPCI;

            // The target's type decides this branch, not the source's. A snapshot from an APX
            // source filled into a plain Configuration drops model number, flash code and CFS. A
            // snapshot from a plain source filled into an APXConfiguration overwrites those three
            // with null.
            if (result_ConfigColumn is APXConfiguration)
            {
                (result_ConfigColumn as APXConfiguration).OriginalModelNumber = OriginalModelNumber;
                (result_ConfigColumn as APXConfiguration).OriginalFlashCode = OriginalFlashCode;
                (result_ConfigColumn as APXConfiguration).Original_CFS = Original_CFS;
            }
        }
    }
}
