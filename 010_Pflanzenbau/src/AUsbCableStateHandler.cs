/*
 * Tracks whether a USB cable is plugged in and raises UsbCablePlugged or UsbCableUnplugged
 * whenever IsUsbPlugged changes value; subclasses supply CheckBatteryState.
 */
using System;

namespace Pflanzenbau
{
    public abstract class AUsbCableStateHandler : IUsbCableStateHandler
    {
        private bool _isUsbPlugged = false;
        public bool IsUsbPlugged
        {
            get => _isUsbPlugged;
            set
            {
                // Setting the same value again raises no event, so subscribers see only real
                // transitions.
                if (_isUsbPlugged == value)
                    return;

                _isUsbPlugged = value;
                if (_isUsbPlugged)
                {
                    UsbCablePlugged();
                }
                else
                {
                    UsbCableUnplugged();
                }
            }
        }

        /// <summary>
        /// Both events start with an empty handler, so the setter can raise them without a null
        /// check.
        /// </summary>
        public event System.Action UsbCableUnplugged = () => { };
        public event System.Action UsbCablePlugged = () => { };

        public abstract void CheckBatteryState();
    }
}
