/*
 * Tests and sets bits in integer masks of ConnectionMethod flags; IsConnectionTypeSupported reads
 * its mask from the shared AppConfiguration instance.
 */
using Pritatro.CommonCPS.Server.CommonDBConstants;


namespace Pritatro.Common.CommonConfigFiles
{
    public static class ConfigUtilities
    {
        /// <summary>
		/// Judge is the demanded connection method supported
		/// </summary>
        public static bool IsConnectionTypeSupported(ConnectionMethod connMethod)
        {
            // True when the mask and the method share any bit: for a mask holding bits 2 and 4 and
            // a method of 4, the AND gives 4, so the result is true.
            if ((AppConfiguration.Instance.ConnectionMethods & (int)connMethod) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Judge Is Job's Connect Method Type is Compatible With Reqirement
        /// </summary>
        public static bool IsConnTypeCompatibleWithJob(ConnectionMethod connMethod, int jobConnMethods)
        {
            // A job marked CM_Any also accepts CM_Nile and CM_Ethernet_IP; this widening changes
            // only the local copy, since the int is passed by value.
            if ((jobConnMethods & (int)ConnectionMethod.CM_Any) > 0)
            {
                jobConnMethods |= ((int)ConnectionMethod.CM_Nile | (int)ConnectionMethod.CM_Ethernet_IP);
            }

            if (((int)connMethod & jobConnMethods) > 0)
            {
                return true;
            }

            return false;
        }
        public static bool IsConnTypeComptible(int srcMethods, int tarMethods)
        {
            if ((srcMethods & tarMethods) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Add the connect type which supported
        /// </summary>
        public static void EnableConnectionMethod(ConnectionMethod connMethod, ref int connMethods)
        {

            // OR leaves the mask unchanged when the bit is already present, so repeated calls have
            // no further effect.
            connMethods |= (int)connMethod;
        }

    }
}
