/*
 * Treats two SystemInfo values as equal when their authentication key, master host and UDP port
 * match ignoring case, and their DMR3 flag and network ID match exactly.
 */
using Pritatro.CommonCPS.Server.EntityModel;

namespace Pritatro.Common.CommonEntity
{
	public static class Extentions
	{
		public static bool EqualTo(this Pritatro.CommonCPS.Server.EntityModel.SystemInfo self, Pritatro.CommonCPS.Server.EntityModel.SystemInfo other)
		{
			if (self == other)
			{
				return true;
			}

			if (other == null)
			{
				return false;
			}

			// MasterUDPPort is compared as text, so "ABC" and "abc" match.
			if (string.Equals(self.AuthenticationKey, other.AuthenticationKey, System.StringComparison.OrdinalIgnoreCase)
				&& string.Equals(self.MasterHostNameOrAddress, other.MasterHostNameOrAddress, System.StringComparison.OrdinalIgnoreCase)
				&& string.Equals(self.MasterUDPPort, other.MasterUDPPort, System.StringComparison.OrdinalIgnoreCase)
				&& self.IsDMR3System == other.IsDMR3System
				&& self.NetworkID == other.NetworkID
				)
			{
				return true;
			}

			return false;
		}
	}
}
