/*
 * Input for a device control request: a product family and an operation type.
 */
namespace Pritatro.Common.Communication.CommonUtil
{
	public class DeviceControlInputParams
	{
		public ProductFamily family
		{
			get;set;
		}

		public DeviceControlOperationType type
		{
			get;set;
		}
	}
}
