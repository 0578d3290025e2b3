using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using JabraDeviceAPI;

namespace ValmeRen
{
    public static class DeviceServiceConnector
    {
        private static bool connecting;
        private static List<int> attachedDeviceHandles;
        private static List<IDevice> availableDevices = new List<IDevice>();
        private static SoftphoneCapabilityFlags softphoneCapabilityFlags = SoftphoneCapabilityFlags.All;
        private static ShutdownNotificationDelegate m_shutdownHandler;
        private static DeviceAttachedDelegate m_deviceAttachedHandler;
        private static DeviceDetachedDelegate m_deviceDetachedHandler;

        public static void Connect(
            Guid clientId,
            string softphoneName,
            Version clientVersion,
            bool startServer,
            ShutdownNotificationDelegate shutdownHandler,
            DeviceAttachedDelegate deviceAttachedHandler,
            DeviceDetachedDelegate deviceDetachedHandler)
        {
            m_shutdownHandler = shutdownHandler;
            m_deviceAttachedHandler = deviceAttachedHandler;
            m_deviceDetachedHandler = deviceDetachedHandler;

            if(addDeviceIfSupportedDelegate == null)
                addDeviceIfSupportedDelegate = AddDeviceIfSupported;

            if(attachedDeviceHandles == null)
                attachedDeviceHandles = new List<int>();
            else
                attachedDeviceHandles.Clear();

            availableDevices.Clear();

            // wait for device attached events to be handled before returning
            connecting = true;
            JabraDeviceService.Connect(clientId, softphoneName, clientVersion,
                true, startServer,
                IsAlive,
                OnShutdown,
                OnDeviceAttached, OnDeviceDetached);
            connecting = false;

            // add the already attached devices sent by deviceAttachedHandler
            foreach (int handle in attachedDeviceHandles)
                AddDeviceIfSupported(handle);
            attachedDeviceHandles.Clear();
        }

        public static void Disconnect()
        {
            JabraDeviceService.Disconnect();
            availableDevices.Clear();
        }

        // the client is always reported as alive
        static bool IsAlive() { return true; }

        public static SoftphoneCapabilityFlags SoftphoneCapabilities 
        {
            get { return softphoneCapabilityFlags; }
            set
            {
                softphoneCapabilityFlags = value;
                // update capabilities for available devices
                lock (availableDevices)
                {
                    foreach (IDevice dev in availableDevices)
                    {
                        ((GenericDevice)dev).SetSoftphoneCapabilities(softphoneCapabilityFlags);
                    }
                }
            }
        }

        public static Version GetDeviceServiceVersion()
        {
            return JabraDeviceService.GetVersion();
        }

        public static Version GetApiVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static IDevice[] GetAvailableDevices()
        {
            return availableDevices.ToArray();
        }

        public static void SetSoftphoneAvailable(bool available)
        {
            JabraDeviceService.SetSoftphoneAvailable(available);
        }

        private delegate void AddDeviceIfSupportedDelegate(int deviceHandle);
        private static AddDeviceIfSupportedDelegate addDeviceIfSupportedDelegate;

        private static void AddDeviceIfSupported(int deviceHandle)
        {
            IDevice newDevice = null;

            try
            {
                Device device = JabraDeviceService.OpenDevice(deviceHandle);
                switch (device.ProductId)
                {
                    case "GN2100":
                        newDevice = new GN2100(device);
                        break;

                    case "GN8120":
                        newDevice = new GN8120(device);
                        break;

                    case "GN9330":
                    case "GN9350":
                        newDevice = new GN93X0(device);
                        break;

                    default:
                        if (device.IsParameterSupported(GNDeviceParameters.TEL_HOOK_SWITCH))
                            newDevice = new GenericDevice(device);
                        break;
                }

                if (newDevice != null)
                {
                    ((GenericDevice)newDevice).SetSoftphoneCapabilities(softphoneCapabilityFlags);

                    lock (availableDevices)
                        availableDevices.Add(newDevice);
                }
                else
                {
                    device.Close();
                }
                if (newDevice != null && m_deviceAttachedHandler != null)
                    m_deviceAttachedHandler.BeginInvoke(newDevice, null, null);
            }
            catch (Exception e)
            {
#if TRACE
                Trace.WriteLine("DeviceServiceConnector exception: " + e.Message);
#endif
            }
        }

        static void OnDeviceAttached(DeviceAttachedEventArgs e)
        {
            if (connecting)
            {
                // cache the handles until the loop has completed
                attachedDeviceHandles.Add(e.deviceHandle);
            }
            else
            {
                addDeviceIfSupportedDelegate.BeginInvoke(e.deviceHandle, null, null);
            }
        }

        static void OnDeviceDetached(int deviceHandle)
        {
            IDevice dev = null;
            lock (availableDevices)
            {
                foreach (IDevice device in availableDevices)
                {
                    if (device.DeviceHandle == deviceHandle)
                    {
                        dev = device;
                        availableDevices.Remove(device);
                        break;
                    }
                }
            }
            if (dev != null && m_deviceDetachedHandler != null)
                m_deviceDetachedHandler.BeginInvoke(dev, null, null);
        }

        static void OnShutdown(bool serverIsShuttingDown)
        {
            if (m_shutdownHandler != null)
                m_shutdownHandler(serverIsShuttingDown);
        }
    }
}
