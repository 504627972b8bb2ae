/*
 * A plain data holder that groups a product code, a firmware version and a firmware variant for
 * one device.
 */
using BelbeZa.MotionBench.Connections.Models;

namespace BelbeZa.MotionBench.Connections.Domain
{
	public class DeviceValidationData
	{
		public ProductCode ProductCode { get; set; }
		
		public System.Version FirmwareVersion { get; set; }

		public FirmwareVariant FirmwareVariant { get; set; }
	}
}
