using System;

namespace Pritatro.CommonCPS.Server.EntityModel
{
    /// <summary>
    /// Sync data types between Template and Codeplug
    /// </summary>
    [Serializable]
    public enum SyncDataTypes
    {
        CodeplugProperties,
        RadioProperties,
        RadioSystems,
        FNE,
        DataProfiles,
        LanguagePackData,  //Language pack for PBB device
        VoiceAnnouncementData, //Prompt for PBB device
        TextToSpeechData,
        KeyDatas,
        ConfigColumnProperties,
        ApkApplicationData, //Application APK file for PBB device
        PCRRadioSystems,
        Password,  //Radio password
        Zone,
        PCRSiteSelections,
        ApplicationShortcutData,
        PCRDeviceCertificates,
        CACertificatesData,
        AstroTtsVoiceAnnouncementData, //Prompt for PBB device
        DVRSFilesData
    }
}
