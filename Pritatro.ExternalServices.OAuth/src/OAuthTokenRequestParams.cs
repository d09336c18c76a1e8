using System.Collections.Generic;

namespace Pritatro.ExternalServices.OAuth
{
    /// <summary>
    /// Class OAuthTokenRequestParams implements IOAuthTokenRequestParams
    /// </summary>
    public class OAuthTokenRequestParams : IOAuthTokenRequestParams
    {
        Dictionary<string, string> tokenRequestParams;

        /// <summary>
        /// Class default constructor
        /// </summary>
        public OAuthTokenRequestParams()
        {
            // Each new instance starts with these four keys with empty values.
            tokenRequestParams = new Dictionary<string, string>()
            {
                { "client_id","" },
                { "client_secret","" },
                {"scope","" },
                {"grant_type","" }
            };
        }

        /// <summary>
        /// This method adds Keys and Values to the Params object
        /// </summary>
        /// <param name="key">New Request Param key to be added</param>
        /// <param name="value">Value for the new param key</param>
        public void AddNewRequestParam(string key, string value)
        {
            try
            {
                // A key that already exists or is null makes Add throw, and the empty catch drops
                // the call silently, so changing an existing key goes through
                // UpdateRequestParamValue.
                tokenRequestParams.Add(key, value);
            }
            catch { }
        }

        /// <summary>
        /// This method updates the value of given key
        /// </summary>
        /// <param name="key">Key at which value to be updated</param>
        /// <param name="value">New value</param>
        public void UpdateRequestParamValue(string key, string value)
        {
            try
            {
                // An unknown key is ignored and never added.
                if (tokenRequestParams.ContainsKey(key))
                {
                    tokenRequestParams[key] = value;
                }
            }
            catch { }
        }

        /// <summary>
        /// This method returns all Params and  Values
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetTokenRequestParams()
        {
            // This returns the live shared dictionary, so changes made to it by the caller also
            // affect later token requests.
            return tokenRequestParams;
        }
    }
}
