/*
 * Output of a device control request, holding a single result value.
 */
namespace Pritatro.Common.Communication.CommonUtil
{
	public class DeviceControlOutputParams
	{
		public DeviceControlResult result
		{
			get;set;
		}
	}
}
