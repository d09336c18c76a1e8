/*
 * Checks the ConfigUtilities helpers for connection methods. These cover whether the configured
 * methods support a given method, whether a method fits a job's method, and combining methods into
 * one int with EnableConnectionMethod before comparing it with a group such as Wireless.
 */
using Pritatro.Common.CommonConfigFiles;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using Xunit;

namespace Pritatro.Tests.DataModel
{
    public class ConfigUtilitiesTests
    {
        [Fact]
        public void The_over_the_air_configuration_supports_air_and_not_usb()
        {
            // ConnectionMethods sits on the shared AppConfiguration singleton, so the value is
            // kept here and restored in finally, leaving other tests with the value they expect.
            var saved = AppConfiguration.Instance.ConnectionMethods;
            try
            {
                // The settings store connection method 2 for every proxy mode.
                AppConfiguration.Instance.ConnectionMethods = 2;
                // Work items are created as AIR.
                Assert.True(ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.AIR));
                // With ConnectionMethods set to 2, AIR counts as supported and USB does not.
                Assert.False(ConfigUtilities.IsConnectionTypeSupported(ConnectionMethod.USB));
            }
            finally
            {
                AppConfiguration.Instance.ConnectionMethods = saved;
            }
        }

        [Fact]
        public void A_job_takes_a_method_it_shares_and_any_widens_to_nile()
        {
            Assert.True(ConfigUtilities.IsConnTypeCompatibleWithJob(ConnectionMethod.AIR, (int)ConnectionMethod.OTAP));
            Assert.False(ConfigUtilities.IsConnTypeCompatibleWithJob(ConnectionMethod.USB, (int)ConnectionMethod.OTAP));
            // A job marked CM_Any accepts a CM_Nile connection, while an OTAP job turns CM_Nile
            // away.
            Assert.True(ConfigUtilities.IsConnTypeCompatibleWithJob(ConnectionMethod.CM_Nile, (int)ConnectionMethod.CM_Any));
            Assert.False(ConfigUtilities.IsConnTypeCompatibleWithJob(ConnectionMethod.CM_Nile, (int)ConnectionMethod.OTAP));

            // The mask starts at 0, with no method enabled. After USB and AIR are enabled it fits
            // Wireless but not WIFI.
            int methods = 0;
            ConfigUtilities.EnableConnectionMethod(ConnectionMethod.USB, ref methods);
            ConfigUtilities.EnableConnectionMethod(ConnectionMethod.AIR, ref methods);
            Assert.True(ConfigUtilities.IsConnTypeComptible(methods, (int)ConnectionMethod.Wireless));
            Assert.False(ConfigUtilities.IsConnTypeComptible(methods, (int)ConnectionMethod.WIFI));
        }
    }
}
