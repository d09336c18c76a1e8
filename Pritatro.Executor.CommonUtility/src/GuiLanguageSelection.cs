/*
 * Builds the list of languages a GUI can offer and works out which one starts selected. The
 * constructor records the requested code and index, falling back to English at index 0 when none
 * is given. GetInstalledLanguages then fills a map from native name to culture code, first with
 * English and then with the codes configured for the pacType. Only when no language was requested
 * does it pick the installed UI culture, if that culture is configured, and recompute the index
 * from the filled map.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Pritatro.Common.CommonConfigFiles;

namespace Pritatro.Executor.CommonUtility
{

    public class GuiLanguageSelection
    {
        /// <summary>
        /// Unicode left-to-right and right-to-left marks, appended to native names that end in
        /// punctuation so the punctuation renders on the correct side in mixed-direction text.
        /// </summary>
        private const char LRM = '\u200E';

        private const char RLM = '\u200F';

        public string SelectedLangCode { get; set; }

        public int SelectedLangIndex { get; set; }

        /// <summary>
        /// Keyed by native display name, with the culture code as value. Each name is kept only
        /// once, so two codes with the same native name yield one entry.
        /// </summary>
        private Dictionary<string, string> localizedLanguages = new Dictionary<string, string>();

        //The default language is used if the language is any other language
        private string defaultLanguageCode = "en";

        private string pacType;
        private string LanguageSetting;

        public GuiLanguageSelection(string pt, string lang, int langIndex)
        {
            pacType = pt;
            if (String.IsNullOrEmpty(lang))
            {
                SelectedLangCode = "en";
                SelectedLangIndex = 0;
            }
            else
            {
                this.SelectedLangCode = lang;
                this.SelectedLangIndex = langIndex;
            }
            // Keeps the raw argument, so a null or empty value here later lets the UI culture
            // override the English default.
            this.LanguageSetting = lang;
        }

        /// <summary>
        /// Dictionary.Add in GetDefaultLanguages throws when its key is already present, so each
        /// instance supports a single call.
        /// </summary>
        public Dictionary<string, string> GetInstalledLanguages()
        {
            GetDefaultLanguages();
            string cultures = AppConfiguration.Instance.GetSupportedLanguagesCode(pacType);
            if (!String.IsNullOrEmpty(cultures))
            {
                
                string[] langArrary = cultures.Split(',');
                // The selection changes only when a configured code, after trimming, exactly
                // matches the installed UI culture name; otherwise it stays en.
                if (String.IsNullOrEmpty(LanguageSetting))
                {
                    CultureInfo uiLang = CultureInfo.InstalledUICulture;
                    for(int idx =0;idx<langArrary.Length;idx++)
                    {
                        if(langArrary[idx].Trim()==uiLang.Name)
                        {
                            this.SelectedLangCode = uiLang.Name;
                            break;
                        }
                    }

                }
                

                
                foreach (var strLang in langArrary)
                {
                    CultureInfo culture = null;
                    try
                    {
                        string cultureName = strLang.Trim();
                        // A code the runtime does not recognise throws CultureNotFoundException
                        // here and is skipped without an entry.
                        culture = new CultureInfo(cultureName);
                        string culturenativename = culture.NativeName;
                        // Example: a native name ending in a closing parenthesis gets LRM for a
                        // left-to-right culture and RLM for a right-to-left one.
                        if(!string.IsNullOrEmpty(culture.NativeName) && Char.IsPunctuation(culture.NativeName[culture.NativeName.Length-1]) )
                        {
                            char dir;
                            if(culture.TextInfo.IsRightToLeft)
                            {
                                dir = RLM;
                            }
                            else
                            {
                                dir = LRM;
                            }
                            culturenativename = culturenativename + dir;
                        }

                        if (!this.localizedLanguages.ContainsKey(culturenativename))
                            this.localizedLanguages.Add(culturenativename, cultureName);
                    }
                    catch (CultureNotFoundException)
                    {

                    }
                }

                // The index is the selected code's position among the entries actually added, so
                // skipped codes do not shift it.
                if (String.IsNullOrEmpty(LanguageSetting))
                {
                    // Example: with the list "en, fr-FR" and UI culture fr-FR, English is entry 0
                    // and the repeated en is skipped as a duplicate name. fr-FR becomes entry 1,
                    // so the index is 1.
                    int pos = 0;
                    foreach (var entry in this.localizedLanguages)
                    {
                        if (entry.Value == this.SelectedLangCode)
                        {
                            this.SelectedLangIndex = pos;
                            break;
                        }
                        pos++;
                    }
                }
            }
            return this.localizedLanguages;
        }

        private void GetDefaultLanguages()
        {
            string lang = defaultLanguageCode;
            CultureInfo localizedCulture = null;
            string defaultLangName = "en";
            if (!string.IsNullOrEmpty(lang))
            {
                try
                {
                    localizedCulture = new CultureInfo(lang);
                    string culturenativename = localizedCulture.NativeName;
                    if (!string.IsNullOrEmpty(culturenativename) && Char.IsPunctuation(culturenativename[culturenativename.Length - 1]))
                    {
                        char dir;
                        if (localizedCulture.TextInfo.IsRightToLeft)
                        {
                            dir = RLM;
                        }
                        else
                        {
                            dir = LRM;
                        }
                        culturenativename = culturenativename + dir;
                    }

                    

                    this.localizedLanguages.Add(culturenativename, localizedCulture.Name);
                }
                catch (CultureNotFoundException)
                {
                    localizedCulture = null;
                }
            }

            // If building the default culture failed, English is added by its native name without
            // the directional mark handling.
            if (localizedCulture == null)
            {
                localizedCulture = new CultureInfo(defaultLangName);
                this.localizedLanguages.Add(localizedCulture.NativeName, localizedCulture.Name);
            }
        }
    }
}
