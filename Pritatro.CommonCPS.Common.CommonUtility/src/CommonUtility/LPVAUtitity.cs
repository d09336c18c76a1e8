/*
 * Helpers for voice announcement and text-to-speech files and for language pack data. They provide
 * extension checks and file dialog filter strings for .mva, .wav and .ttspack, and a
 * reflection-based lookup that maps a number to the key of a static KeyValuePair field. Two
 * converters build PcrLanguagePackInfo objects from a PCRLanguagePack or a LanguageSettingDesc.
 * The extension checks are case-insensitive suffix tests; IsSupportedVAExtension accepts all three
 * extensions, while VAFilesFilter lists only .mva and .wav.
 */
namespace CommonUtility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Pritatro.Common.Communication.Pba;
    using Pritatro.CommonCPS.Server.EntityModel;
    using System.Globalization;
    using Pritatro.CommonCPS.Server.EntityModel.Constant;
    using RFResourceRepository;

    public static class LPVAUtitity
    {
        public const string TTSExtension = ".ttspack";
        public const string WavExtension = ".wav";
        public const string MvaExtension = ".mva";

        public static string VAFilesFilter
        {
            get
            {
                // Produces "Voice Announcements|*.mva;*.wav", in the description|pattern form that
                // file dialog filters use.
                return string.Format(CultureInfo.InvariantCulture,
                    "Voice Announcements|*{0};*{1}", MvaExtension, WavExtension);
            }
        }

        public static bool IsWavExtension(string filePath)
        {
            // Case-insensitive suffix test, so "A.WAV" matches; a null path throws
            // NullReferenceException.
            if (filePath.EndsWith(WavExtension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsMvaExtension(string filePath)
        {
            if (filePath.EndsWith(MvaExtension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsTTSExtension(string filePath)
        {
            if (filePath.EndsWith(TTSExtension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool IsSupportedVAExtension(string filePath)
        {
            if (IsMvaExtension(filePath) || IsWavExtension(filePath) || IsTTSExtension(filePath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static string LPValueConvertFromCPValue(Type typeOfFieldLov, string fieldValue)
        {
            // Only public static fields are scanned, and each must hold a boxed
            // KeyValuePair<string, int?>, or the unboxing cast throws InvalidCastException.
            const BindingFlags bindingFlags =
                BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField;

            int intFromCPValue;
            // A non-numeric fieldValue skips the search and falls through to the
            // ArgumentException.
            if (int.TryParse(fieldValue, out intFromCPValue))
            {
                foreach (FieldInfo fieldInfo in typeOfFieldLov.GetFields(bindingFlags))
                {
                    KeyValuePair<string, int?> keyValue = (KeyValuePair<string, int?>)fieldInfo.GetValue(null);
                    // A null Value never equals the parsed number; when several fields share a
                    // value, whichever GetFields lists first is returned.
                    if (keyValue.Value == intFromCPValue)
                    {
                        return keyValue.Key;
                    }
                }
            }

            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                "Can't find any item whose CPValue is '{0}' from type '{1}'.",
                fieldValue, typeOfFieldLov.Name));
        }

        public static string TTSFilesFilter
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture,
                    "Text To Speech Files|*{0}", TTSExtension);
            }
        }

        public static bool IsSupportedTTSExtension(string filePath)
        {
            if (filePath.EndsWith(TTSExtension, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static PcrLanguagePackInfo Convert_PCRLanguagePack_to_PCRLanguagePackInfo(PCRLanguagePack pak)
        {
            PcrLanguagePackInfo pakinfo = new PcrLanguagePackInfo();

            // Version text is split on dots and only the first two parts are used: "2.7.1" gives
            // MajorVersion 2 and MinorVersion 7, fewer than two parts throws
            // IndexOutOfRangeException, and a non-numeric part throws FormatException.
            string[] versions = pak.PackageVersion.Split(new char[] { '.' });
            pakinfo.MajorVersion = Convert.ToUInt32(versions[0], CultureInfo.InvariantCulture);
            pakinfo.MinorVersion = Convert.ToUInt32(versions[1], CultureInfo.InvariantCulture);

            pakinfo.Name = pak.PackageName;
            pakinfo.PackID = pak.PackageID;

            // Both path properties receive the file UUID as text; without a UUID they keep their
            // default values.
            if (pak.FileUuid.HasValue)
            {
                pakinfo.PackFilePath = pak.FileUuid.Value.ToString();
                pakinfo.sourceFilePath = pak.FileUuid.Value.ToString(); ;
            }

            return pakinfo;
        }

        public static PcrLanguagePackInfo Convert_LanguageSettingDesc_to_PCRLanguagePackInfo(LanguageSettingDesc languageSettingItem)
        {
            // When LanguageName is null or empty, the name comes from PCRResourceHelper, using the
            // resource ID that PCRLanguageUtility.ToResourceID derives from LanguageID; both
            // versions are fixed at 0.
            return new PcrLanguagePackInfo()
            {
                Name = string.IsNullOrEmpty(languageSettingItem.LanguageName) ? PCRResourceHelper.Instance().GetRFResourceValueByResourceID(PCRLanguageUtility.ToResourceID(languageSettingItem.LanguageID), null) : languageSettingItem.LanguageName,
                PackID = languageSettingItem.LanguageID,
                MajorVersion = 0, //default
                MinorVersion = 0, //default
            };
        }
    }
}
