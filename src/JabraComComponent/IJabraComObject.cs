/*
 * Declares the COM interface that JabraComObject implements. It gives COM callers a connect and
 * disconnect session, device enumeration, per-device queries, event-handler registration and
 * device commands. Devices cross the boundary as plain Object values, obtained from the
 * enumeration calls or from events, and are passed back into the per-device methods. With no
 * InterfaceType attribute the interface is exposed as dual, so callers may bind early or by
 * DispId.
 */
using System;
using System.Runtime.InteropServices;
using ValmeRen;

namespace JabraComComponent
{
    [ComVisible(true)]
    [GuidAttribute("E7F1401C-5EC3-4ff4-91EB-0367C6791198")]
    public interface IJabraComObject
    {

        /// <summary>
        /// DispIds 0x10000001 to 0x1000000a cover session-wide calls that take no device argument.
        /// </summary>
        [DispId(0x10000001)]
        void JabraConnect(bool startServer);

        [DispId(0x10000002)]
        void JabraDisconnect();

        [DispId(0x10000003)]
        void SetRejectIncomingCalls();

        [DispId(0x10000004)]
        void ResetRejectIncomingCalls();

        [DispId(0x10000005)]
        String GetApiVersion();

        [DispId(0x10000006)]
        IDevice[] GetAvailableDevices();

        [DispId(0x10000007)]
        int GetNumberOfAvailableDevices();

        [DispId(0x10000008)]
        Object GetAvailableDevice(int index);

        [DispId(0x10000009)]
        String GetDeviceServiceVersion();

        [DispId(0x1000000a)]
        void SetSoftphoneAvailable(bool available);

        /// <summary>
        /// DispIds in the 0x1000001x range are read-only queries on a device Object.
        /// </summary>
        [DispId(0x10000011)]
        String GetName(Object device);

        [DispId(0x10000012)]
        String GetAudioDeviceName(Object device);

        [DispId(0x10000013)]
        String GetFirmwareVersion(Object device);

        [DispId(0x10000014)]
        String GetHotKeyNumber(Object device);

        [DispId(0x10000015)]
        String GetProductId(Object device);

        [DispId(0x10000016)]
        int GetDeviceHandle(Object device);

        [DispId(0x10000017)]
        bool GetOffHookState(Object device);

        [DispId(0x10000018)]
        bool GetRinging(Object device);

        /// <summary>
        /// DispIds in the 0x1000002x range control whether a device's button and state reports are
        /// forwarded to event sinks.
        /// </summary>
        [DispId(0x10000021)]
        void ClearButtonEventHandler(Object device);

        [DispId(0x10000022)]
        void ClearStateEventHandler(Object device);

        [DispId(0x10000023)]
        void SetButtonEventHandler(Object device);

        [DispId(0x10000024)]
        void SetStateEventHandler(Object device);

        [DispId(0x10000031)]
        bool Lock(Object device);

        [DispId(0x10000032)]
        void Unlock(Object device);

        [DispId(0x10000033)]
        bool IsCallerIdSupported(Object device);

        [DispId(0x10000034)]
        bool IsSetOnHoldSupported(Object device);

        /// <summary>
        /// DispIds in the 0x1000004x range send commands to a device.
        /// </summary>
        [DispId(0x10000041)]
        void SetHookState(Object device, bool offHook);

        [DispId(0x10000042)]
        void SetMicrophoneMute(Object device, bool muted);

        [DispId(0x10000043)]
        void SetOnHold(Object device, bool onHold);

        [DispId(0x10000044)]
        void SetRinger(Object device, bool ringing);
    }
}
