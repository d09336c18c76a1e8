using System.Collections.Generic;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Interface IOauthTokenRequestParams
    /// </summary>
    public interface IOAuthTokenRequestParams
    {
        /// <summary>
        /// This method adds Keys and Values to the Params object
        /// </summary>
        /// <param name="key">New Request Param key to be added</param>
        /// <param name="value">Value for the new param key</param>
        void AddNewRequestParam(string key,string value);

        /// <summary>
        /// This method updates the value of given key
        /// </summary>
        /// <param name="key">Key at which value to be updated</param>
        /// <param name="value">New value</param>
        void UpdateRequestParamValue(string key, string value);

        /// <summary>
        /// This method returns all Params and  Values
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> GetTokenRequestParams();
    }
}
