// Stand-in for the Jabra device service and its headsets: the client API that the
// softphone calls, and a device side that attaches, detaches and shuts down in its place.
using System;
using System.Collections.Generic;
using System.Threading;

namespace JabraDeviceAPI
{
    /// <summary>Asks the client whether it is still alive.</summary>
    public delegate bool ClientAliveDelegate();

    /// <summary>Tells the client that the service shuts down.</summary>
    public delegate void ServiceShutdownDelegate(bool serverIsShuttingDown);

    /// <summary>Tells the client that a headset was attached.</summary>
    public delegate void DeviceAttachedEventDelegate(DeviceAttachedEventArgs e);

    /// <summary>Tells the client that a headset was detached.</summary>
    public delegate void DeviceDetachedEventDelegate(int deviceHandle);

    /// <summary>Tells an open device of a button press or state change on its headset.</summary>
    public delegate void ParameterEventDelegate(ParameterEventArgs e);

    /// <summary>A headset attached to the host.</summary>
    public class DeviceAttachedEventArgs : EventArgs
    {
        public int deviceHandle;
    }

    /// <summary>A parameter that changed on the headset.</summary>
    public class ParameterEventArgs : EventArgs
    {
        public int parameterId;
        public string parameterName;
        public object newValue;
        public bool isAbsolute;
        /// <summary>False while another instance holds the headset's lock.</summary>
        public bool deviceAvailable;
    }

    /// <summary>The device service: one client, and the headsets attached to the host.</summary>
    public static class JabraDeviceService
    {
        static readonly object sync = new object();
        static readonly Dictionary<int, Headset> headsets = new Dictionary<int, Headset>();
        static readonly List<Device> openedDevices = new List<Device>();
        static int lastHandle;
        static bool running;
        static ServiceShutdownDelegate shutdownHandler;
        static DeviceAttachedEventDelegate attachedHandler;
        static DeviceDetachedEventDelegate detachedHandler;

        /// <summary>The softphone-available flag last set by the client.</summary>
        public static bool SoftphoneAvailable { get; private set; }

        /// <summary>
        /// Connects the client, starting the service if startServer is true, and reports the
        /// headsets already attached, before returning if waitForAttachedEvents is true.
        /// </summary>
        public static void Connect(
            Guid clientId,
            string softphoneName,
            Version clientVersion,
            bool waitForAttachedEvents,
            bool startServer,
            ClientAliveDelegate isAlive,
            ServiceShutdownDelegate shutdown,
            DeviceAttachedEventDelegate attached,
            DeviceDetachedEventDelegate detached)
        {
            List<int> handles;
            lock (sync)
            {
                if (!running && !startServer)
                    throw new InvalidOperationException("The device service is not running");
                running = true;
                shutdownHandler = shutdown;
                attachedHandler = attached;
                detachedHandler = detached;
                handles = new List<int>(headsets.Keys);
            }
            foreach (int handle in handles)
            {
                DeviceAttachedEventArgs e = new DeviceAttachedEventArgs { deviceHandle = handle };
                if (waitForAttachedEvents)
                    attached(e);
                else
                    ThreadPool.QueueUserWorkItem(state => attached(e));
            }
        }

        /// <summary>Drops the client's delegates and closes the devices that it opened.</summary>
        public static void Disconnect()
        {
            Device[] devices;
            lock (sync)
            {
                shutdownHandler = null;
                attachedHandler = null;
                detachedHandler = null;
                devices = openedDevices.ToArray();
            }
            foreach (Device device in devices)
                device.Close();
        }

        public static Version GetVersion()
        {
            return typeof(JabraDeviceService).Assembly.GetName().Version;
        }

        public static void SetSoftphoneAvailable(bool available)
        {
            SoftphoneAvailable = available;
        }

        /// <summary>Opens a new instance of the headset with this handle.</summary>
        public static Device OpenDevice(int handle)
        {
            lock (sync)
            {
                Device device = new Device(GetHeadset(handle));
                openedDevices.Add(device);
                return device;
            }
        }

        internal static void Forget(Device device)
        {
            lock (sync)
                openedDevices.Remove(device);
        }

        /// <summary>Attaches a simulated headset and reports it to a connected client.</summary>
        /// <param name="parameters">The supported parameters and their values, bool or string.</param>
        /// <returns>The new headset's handle.</returns>
        public static int AttachDevice(
            string productId, string productName, string firmwareVersion, IDictionary<int, object> parameters)
        {
            DeviceAttachedEventDelegate attached;
            int handle;
            lock (sync)
            {
                handle = ++lastHandle;
                headsets[handle] = new Headset(handle, productId, productName, firmwareVersion, parameters);
                attached = attachedHandler;
            }
            if (attached != null)
                attached(new DeviceAttachedEventArgs { deviceHandle = handle });
            return handle;
        }

        /// <summary>Detaches the headset, closes its devices and reports it to a connected client.</summary>
        public static void DetachDevice(int handle)
        {
            Headset headset;
            DeviceDetachedEventDelegate detached;
            lock (sync)
            {
                headset = GetHeadset(handle);
                headsets.Remove(handle);
                detached = detachedHandler;
            }
            headset.CloseDevices();
            if (detached != null)
                detached(handle);
        }

        /// <summary>Stops the service, dropping its client, and tells the client so.</summary>
        public static void ShutDown()
        {
            ServiceShutdownDelegate shutdown;
            lock (sync)
            {
                shutdown = shutdownHandler;
                running = false;
            }
            Disconnect();
            if (shutdown != null)
                shutdown(true);
        }

        /// <summary>The attached headset with this handle.</summary>
        public static Headset GetHeadset(int handle)
        {
            lock (sync)
            {
                Headset headset;
                if (!headsets.TryGetValue(handle, out headset))
                    throw new ArgumentException("No headset is attached with handle " + handle);
                return headset;
            }
        }
    }
}
