/*
 * Wraps the ValmeRen DeviceServiceConnector and IDevice API as a COM object so COM clients can
 * drive headset devices. JabraConnect hands three private callbacks to the connector. Those
 * callbacks, plus OnButton and OnState once they are registered per device through
 * SetButtonEventHandler and SetStateEventHandler, re-raise each notification as a .NET event that
 * COM exposes through IJabraComEvents. Devices travel to COM as Object, and every per-device
 * method casts the argument back to IDevice before delegating.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using ValmeRen;


namespace JabraComComponent
{
    /// <summary>
    /// Enumeration specifying the different button events possible. These are signalled via ButtonEvent().
    /// </summary>
    [Flags()]
    [ComVisible(true)]
    public enum JabraButtonEvent
    {
        /// <summary>
        /// Values are implicit, running from 0 for HookSwitch up to 19 for PhoneKeyClear in
        /// declaration order.
        /// </summary>
        HookSwitch,
        MicMute,
        Redial,
        RejectCall,
        Flash,
        FireAlarm,
        Focus,
        PhoneKey0,
        PhoneKey1,
        PhoneKey2,
        PhoneKey3,
        PhoneKey4,
        PhoneKey5,
        PhoneKey6,
        PhoneKey7,
        PhoneKey8,
        PhoneKey9,
        PhoneKeyStar,
        PhoneKeyPound,
        PhoneKeyClear
    };

    /// <summary>
    /// Enumeration specifying the different softphone capabilities possible.
    /// </summary>
    [ComVisible(true)]
    [Flags]
    public enum JabraSoftphoneCapabilityFlags
    {
        /// <summary>
        /// Each named capability is a distinct single bit, so several can be combined with bitwise
        /// OR.
        /// </summary>
        None = 0x0,
        MicrophoneMute = 0x1,
        RejectIncomingCalls = 0x2,
        HoldResumeCalls = 0x4,
        LastNumberRedial = 0x8,
        /// <summary>
        /// All sets the low eight bits, which includes every named flag above plus four bits that
        /// have no name.
        /// </summary>
        All = 0xff
    };

    /// <summary>
    /// Jabra COM Object for .NET Telephony API
    /// </summary>
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(IJabraComEvents))]
    [GuidAttribute("224B6473-1F4F-48d4-8D87-9EA745CB1C10")]
    [ClassInterface(ClassInterfaceType.None)]
    public class JabraComObject : IJabraComObject
    {
        /// <summary>
        /// This attribute applies only to ShutdownEventHandler; the other delegates keep the
        /// class's visibility.
        /// </summary>
        [ComVisible(false)]
        public delegate void ShutdownEventHandler(bool serverIsShuttingDown);
        public delegate void AttachedEventHandler(object device);
        public delegate void DetachedEventHandler(object device);
        public delegate void DevButtonEventHandler(object device, int button, bool value);
        public delegate void DevStateEventHandler(object device, int state, bool value);

        /// <summary>
        /// Event names match the IJabraComEvents method names, which is how ComSourceInterfaces
        /// maps each event to the DispId that COM sinks receive.
        /// </summary>
        public event ShutdownEventHandler ShutdownEvent;
        public event AttachedEventHandler AttachedEvent;
        public event DetachedEventHandler DetachedEvent;
        public event DevButtonEventHandler ButtonEvent;
        public event DevStateEventHandler StateEvent;

        public void JabraConnect(bool startServer)
        {
            Trace.Write("JabraDeviceServiceConnector Connect Called");
            DeviceServiceConnector.Connect(
                Guid.Empty,
                "UCS Client",
                new Version("1.0.0.0"),
                startServer,
                OnShutdown,
                OnAttached,
                OnDetached);
        }

        public void JabraDisconnect()
        {
            Trace.Write("JabraDeviceServiceConnector Disconnect Called");
            DeviceServiceConnector.Disconnect();
        }

        public void SetRejectIncomingCalls()
        {
            // OR-ing sets only the RejectIncomingCalls bit and leaves the other capability bits as
            // they were, so repeating the call has no further effect.
            DeviceServiceConnector.SoftphoneCapabilities |= SoftphoneCapabilityFlags.RejectIncomingCalls;
        }

        public void ResetRejectIncomingCalls()
        {
            // AND-ing with the complement clears only RejectIncomingCalls; for example, a value
            // holding that flag and one other keeps just the other.
            DeviceServiceConnector.SoftphoneCapabilities &= ~SoftphoneCapabilityFlags.RejectIncomingCalls;
        }

        public String GetApiVersion()
        {
            return DeviceServiceConnector.GetApiVersion().ToString();
        }

        public IDevice[] GetAvailableDevices()
        {
            return DeviceServiceConnector.GetAvailableDevices();
        }

        public int GetNumberOfAvailableDevices()
        {
            // Each call asks the connector again, so this count can differ from a later
            // GetAvailableDevice lookup if a device attaches or detaches between the two calls.
            IDevice[] devices = DeviceServiceConnector.GetAvailableDevices();
            Trace.Write("JabraComObject Number of Available Devices : " + devices.Length);
            return devices.Length;
        }

        public Object GetAvailableDevice(int index)
        {
            IDevice[] devices = DeviceServiceConnector.GetAvailableDevices();
            // An index outside 0 to Length-1 throws IndexOutOfRangeException, which reaches the
            // COM caller as a failed call.
            return devices[index];
        }

        public String GetDeviceServiceVersion()
        {
            return DeviceServiceConnector.GetDeviceServiceVersion().ToString();
        }

        public void SetSoftphoneAvailable(bool available)
        {
            DeviceServiceConnector.SetSoftphoneAvailable(available);
        }

        public String GetName(Object device)
        {
            // The as cast yields null for an Object that is not an IDevice, and the member access
            // then throws NullReferenceException; the same pattern holds in every per-device
            // method below.
            IDevice localDevice = device as IDevice;
            return localDevice.Name;
        }

        public String GetAudioDeviceName(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.AudioDeviceName;
        }

        public String GetFirmwareVersion(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.FirmwareVersion;
        }

        public String GetHotKeyNumber(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.HotKeyNumber;
        }

        public String GetProductId(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.ProductId;
        }

        public int GetDeviceHandle(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.DeviceHandle;
        }

        public bool GetOffHookState(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.OffHook;
        }

        public bool GetRinging(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.Ringing;
        }

        public void ClearButtonEventHandler(Object device)
        {
            IDevice localDevice = device as IDevice;
            localDevice.ClearButtonEventHandler();
        }

        public void ClearStateEventHandler(Object device)
        {
            IDevice localDevice = device as IDevice;
            localDevice.ClearStateEventHandler();
        }

        public void SetButtonEventHandler(Object device)
        {
            IDevice localDevice = device as IDevice;
            // Hands OnButton to the device, so its button reports reach COM subscribers through
            // ButtonEvent.
            localDevice.SetButtonEventHandler(OnButton);
        }

        public void SetStateEventHandler(Object device)
        {
            IDevice localDevice = device as IDevice;
            // Hands OnState to the device, so its state reports reach COM subscribers through
            // StateEvent.
            localDevice.SetStateEventHandler(OnState);
        }

        public bool Lock(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.Lock();
        }

        public void Unlock(Object device)
        {
            IDevice localDevice = device as IDevice;
            localDevice.Unlock();
        }

        public bool IsCallerIdSupported(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.IsCallerIdSupported();
        }

        public bool IsSetOnHoldSupported(Object device)
        {
            IDevice localDevice = device as IDevice;
            return localDevice.IsSetOnHoldSupported();
        }

        public void SetHookState(Object device, bool offHook)
        {
            IDevice localDevice = device as IDevice;
            localDevice.SetHookState(offHook);
        }

        public void SetMicrophoneMute(Object device, bool muted)
        {
            IDevice localDevice = device as IDevice;
            localDevice.SetMicrophoneMute(muted);
        }

        public void SetOnHold(Object device, bool onHold)
        {
            IDevice localDevice = device as IDevice;
            localDevice.SetOnHold(onHold);
        }

        public void SetRinger(Object device, bool ringing)
        {
            IDevice localDevice = device as IDevice;
            localDevice.SetRinger(ringing);
        }

        /// <summary>
        /// Connector callback registered by JabraConnect; forwards the shutdown flag to COM
        /// subscribers.
        /// </summary>
        private void OnShutdown(bool serverIsShuttingDown)
        {
            Trace.Write("JabraComObject OnShutdown Called");
            // Raising an event with no subscribers would throw NullReferenceException, so each
            // handler checks for null first and otherwise only traces.
            if (this.ShutdownEvent != null)
            {
                Trace.Write("JabraComObject raise ShutdownEvent");
                ShutdownEvent(serverIsShuttingDown);
            }
        }

        /// <summary>
        /// Runs when the connector reports a device; the IDevice is passed to subscribers as the
        /// Object they later hand back to the per-device methods.
        /// </summary>
        private void OnAttached(IDevice device)
        {
            Trace.Write("JabraComObject OnAttached Called");
            if (this.AttachedEvent != null)
            {
                Trace.Write("JabraComObject raise AttachedEvent");
                // The two-argument Trace.Write overload treats the device name as the trace
                // category rather than as part of the message.
                Trace.Write("Device attached", device.Name);
                AttachedEvent(device);
            }
        }

        private void OnDetached(IDevice device)
        {
            Trace.Write("JabraComObject OnDetached Called");
            if (this.DetachedEvent != null)
            {
                Trace.Write("JabraComObject raise DetachedEvent");
                DetachedEvent(device);
            }
        }

        private void OnButton(IDevice device, ButtonEvent button, bool value)
        {
            Trace.Write("JabraComObject OnButton Called");
            if (this.ButtonEvent != null)
            {
                Trace.Write("JabraComObject raise ButtonEvent");
                // The library's ButtonEvent enum is cast to its underlying integer because the COM
                // event signature carries the button as int.
                ButtonEvent(device, (int)button, value);
            }
        }

        private void OnState(IDevice device, State state, bool value)
        {
            Trace.Write("JabraComObject OnStateChanged Called");
            if (this.StateEvent != null)
            {
                Trace.Write("JabraComObject raise StateEvent");
                // As in OnButton, the State enum travels to COM as its underlying integer.
                StateEvent(device, (int)state, value);
            }
        }
    }
}
