using System;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class RadioFeature : IEntity
    {
        #region New RadioFeature object
        /// <summary>
        /// featureType and featureNotice default to 0 and an empty string when left out.
        /// </summary>
        public static RadioFeature CreateRadioFeature(Guid? radioFeatureUuid,
            Guid deviceUuid, int featureName, int currentStatus, int workingStatus, bool modified
            , int displayStatus, int licenseFrom, int featureType = 0, string featureNotice = "")
        {
            RadioFeature radioFeature = new RadioFeature();
            if (radioFeatureUuid.HasValue)
            {
                radioFeature.Uuid = radioFeatureUuid.Value;
            }
            else
            {
                radioFeature.Uuid = System.Guid.NewGuid();
            }
            // RadioUuid always gets a value here, though the property is nullable.
            radioFeature.RadioUuid = deviceUuid;
            radioFeature.FeatureName = featureName;
            radioFeature.CurrentStatus = currentStatus;
            radioFeature.WorkingStatus = workingStatus;
            radioFeature.Modified = modified;
            radioFeature.DisplayStatus = displayStatus;
            // LicenseFrom is NotMapped, so this value is not saved unless it is copied into
            // LicenseFromEncrypt.
            radioFeature.LicenseFrom = licenseFrom;
            radioFeature.FeatureType = featureType;
            radioFeature.FeatureNotice = featureNotice;
            return radioFeature;
        }
        #endregion

        /// <summary>
        /// A new feature starts visible.
        /// </summary>
        public RadioFeature()
        {
            this.IsVisible = true;
        }

        /// <summary>
        /// The device uuid
        /// </summary>
        [DataMember]
        public Guid? RadioUuid { get; set; }

        /// <summary>
        /// Template name, Enumeration FeatureName
        /// </summary>
        [DataMember]
        public int FeatureName { get; set; }

        /// <summary>
        /// From the radio
        /// </summary>
        [DataMember]
        public int CurrentStatus { get; set; }

        /// <summary>
        /// User's selection from UI
        /// </summary>
        [DataMember]
        public int WorkingStatus { get; set; }

        /// <summary>
        /// User upgraded feature and save to file, the working and current status are different. i.e., user has saved the file after make above modifications
        /// </summary>
        [DataMember]
        public bool Modified { get; set; }

        /// <summary>
        /// For displaying on UI
        /// </summary>
        [DataMember]
        public int DisplayStatus { get; set; }

        /// <summary>
        /// Object is not encrypted
        /// </summary>
        [NotMapped]
        [DataMember]
        public int LicenseFrom { get; set; }

        /// <summary>
        /// For encryption.
        /// Where the feature is purchased from
        /// </summary>
        [DataMember]
        public string LicenseFromEncrypt { get; set; }

        /// <summary>
        /// Object is not encrypted
        /// </summary>
        [NotMapped]
        [DataMember]
        public string LicenseName { get; set; }

        /// <summary>
        /// only need this for radio feature backup and restore for a specific radio among different orgnizations. 
        /// this one is encrypted.
        /// after this feature is persistent-stored to database, both licensename and license license name become empty
        /// </summary>
        [DataMember]
        public string LicenseNameEncrypt { get; set; }

        /// <summary>
        /// The flash code we need to encrypt and decrypt
        /// If the flash code is not existing, it will be as the same as the encrypted flash code  
        /// The flash code is the upgrade license
        /// Well the Radio will have a upgrade license, but does not require us to enter it
        /// We will get it from Radio during upgrade (see UpdateRadioFlashProtocolMG2B.cs)
        /// </summary>
        [DataMember]
        public byte[] RegisteredFlashCode { get; set; }

        /// <summary>
        /// For encryption.
        /// This field is visible on database
        /// </summary>
        [DataMember]
        public string RegisteredFlashCodeEncrypt { get; set; }

        /// <summary>
        /// SerialNumber of the radio (001DA01CCEAD)
        /// </summary>
        [DataMember]
        public string SerialNumber { get; set; }

        /// <summary>
        /// IMEI, of the radio
        /// </summary>
        [DataMember]
        public string IMEI { get; set; }

        /// <summary>
        /// Product Identifier, of the radio (For APX only)
        /// </summary>
        [DataMember]
        public string ProductIdentifier { get; set; }

        /// <summary>
        /// The model number
        /// Airmap, need this for reactive cis.yaml
        /// </summary>
        [DataMember]
        public string ModelNumber { get; set; }

        /// <summary>
        /// Not used if enforced, just for display
        /// </summary>
        [DataMember]
        public string Comments { get; set; }

        #region Reverse Navigation Property
        /// <summary>
        /// The parent radio
        /// </summary>
        [DataMember]
        public virtual Radio Radio { get; set; } 
        #endregion

        /// <summary>
        /// Defaults to 0 when built by CreateRadioFeature without a type.
        /// </summary>
        [DataMember]
        public int FeatureType { get; set; }
        [DataMember]
        public string CMSCHostID { get; set; }
        [DataMember]
        public int CMSCRegisterQuantity { get; set; }
        /// <summary>
        /// Defaults to true in the constructor, so features read from storage without this value
        /// show as visible.
        /// </summary>
        [DataMember]
        public bool IsVisible { get; set; } //this feature is a real xpr feature or drm license for the feature
        [DataMember]
        public string FeatureNotice { get; set; }
    }
}
