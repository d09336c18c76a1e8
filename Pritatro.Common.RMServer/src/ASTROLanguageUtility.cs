using System.Collections.Generic;
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Common.RMServer
{
    /// <summary>
    /// Language settings a radio takes from its APX template
    /// </summary>
    public class ASTROLanguageUtility
    {
        private static readonly ASTROLanguageUtility instance = new ASTROLanguageUtility();

        public static ASTROLanguageUtility Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// A copy of the template's language settings, or null when it has none
        /// </summary>
        public List<LanguageSettingDesc> GetLanguageSettingInfoForRadio(APXTemplate template)
        {
            return template.LanguageSetting == null ? null : new List<LanguageSettingDesc>(template.LanguageSetting);
        }
    }
}
