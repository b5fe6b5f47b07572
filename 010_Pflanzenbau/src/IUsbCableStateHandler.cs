using System;

namespace Pflanzenbau
{
	public interface IUsbCableStateHandler
	{
		bool IsUsbPlugged { get; }
		event Action UsbCablePlugged;
		event Action UsbCableUnplugged;
	}

	/// <summary>
	/// The charger state as the platform reports it (on a phone, the battery-changed broadcast).
	/// </summary>
	public class UsbCableStateHandler : AUsbCableStateHandler
	{
		public static bool PlatformPlugged;

		public override void CheckBatteryState() => IsUsbPlugged = PlatformPlugged;
	}
}
