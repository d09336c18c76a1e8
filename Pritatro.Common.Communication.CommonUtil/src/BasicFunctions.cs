/*
 * Static helpers that sort a DeviceInfo by its connection type and check a PIN password against
 * the shared regex in GlobalConstants. USB counts as wired. CDMA or the raw enum value 512 counts
 * as RRP. NETWORK counts as OTAP. Each check reads device.ConnectionInfo without a null check.
 */
using Pritatro.Common.Communication.CommonUtility;
using System.Text.RegularExpressions;

namespace Pritatro.Common.Communication.CommonUtil
{
	public static class BasicFunctions
	{
		public static bool IsWiredDevice(DeviceInfo device)
		{
			if (device.ConnectionInfo.ConnectionType == ConnectionType.USB)
			{
				return true;
			}
			return false;
		}

		public static bool IsRRPDevice(this DeviceInfo device)
		{
			if (device.ConnectionInfo.ConnectionType == ConnectionType.CDMA ||
				(int)device.ConnectionInfo.ConnectionType == 512)
			{
				return true;
			}
			return false;
		}

		public static bool IsOtapDevice(this DeviceInfo device)
		{
			if (device.ConnectionInfo.ConnectionType == ConnectionType.NETWORK)
			{
				return true;
			}
			return false;
		}

		public static bool IsPinPasswordValid(string pwd)
		{
			Regex r = GlobalConstants.PinPasswordRegex;
			// A null pwd makes Regex.IsMatch throw ArgumentNullException rather than return false.
			return r.IsMatch(pwd);
		}
	}
}
