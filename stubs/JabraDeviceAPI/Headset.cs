// Stand-in for the Jabra device service and its headsets: one simulated headset, its
// parameter table, the lock that its instances share and the events it sends them.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JabraDeviceAPI
{
    /// <summary>A simulated headset: its supported parameters, their values and how often each was set.</summary>
    public class Headset
    {
        readonly Dictionary<int, object> values;
        readonly Dictionary<int, int> setCounts = new Dictionary<int, int>();
        readonly List<Device> devices = new List<Device>();
        Device lockHolder;

        internal Headset(
            int handle, string productId, string productName, string firmwareVersion, IDictionary<int, object> parameters)
        {
            Handle = handle;
            ProductId = productId;
            ProductName = productName;
            FirmwareVersion = firmwareVersion;
            values = new Dictionary<int, object>(parameters);
        }

        public int Handle { get; private set; }
        public string ProductId { get; private set; }
        public string ProductName { get; private set; }
        public string FirmwareVersion { get; private set; }

        /// <summary>The ids of the supported parameters, in ascending order.</summary>
        public int[] ParameterIds
        {
            get
            {
                lock (this)
                {
                    List<int> ids = new List<int>(values.Keys);
                    ids.Sort();
                    return ids.ToArray();
                }
            }
        }

        /// <summary>How many instances of the headset are open.</summary>
        public int OpenDeviceCount
        {
            get
            {
                lock (this)
                    return devices.Count;
            }
        }

        internal bool IsParameterSupported(int parameterId)
        {
            lock (this)
                return values.ContainsKey(parameterId);
        }

        public object GetValue(int parameterId)
        {
            lock (this)
            {
                CheckSupported(parameterId);
                return values[parameterId];
            }
        }

        /// <summary>How often the parameter was set through a device.</summary>
        public int GetSetCount(int parameterId)
        {
            lock (this)
            {
                int count;
                setCounts.TryGetValue(parameterId, out count);
                return count;
            }
        }

        /// <summary>
        /// Plays a button press or state change: stores the value and tells every open device,
        /// each as unavailable while another instance holds the lock.
        /// </summary>
        public void SendParameterEvent(int parameterId, object value, bool isAbsolute)
        {
            Device[] targets;
            Device holder;
            lock (this)
            {
                CheckSupported(parameterId);
                values[parameterId] = value;
                targets = devices.ToArray();
                holder = lockHolder;
            }
            foreach (Device device in targets)
            {
                device.Notify(new ParameterEventArgs
                {
                    parameterId = parameterId,
                    parameterName = parameterId.ToString(CultureInfo.InvariantCulture),
                    newValue = value,
                    isAbsolute = isAbsolute,
                    deviceAvailable = holder == null || holder == device
                });
            }
        }

        internal void SetValue(Device device, int parameterId, object value)
        {
            lock (this)
            {
                if (lockHolder != null && lockHolder != device)
                    throw new InvalidOperationException(ProductName + " is locked by another instance");
                CheckSupported(parameterId);
                values[parameterId] = value;
                setCounts[parameterId] = GetSetCount(parameterId) + 1;
            }
        }

        internal bool Lock(Device device)
        {
            lock (this)
            {
                if (lockHolder != null && lockHolder != device)
                    return false;
                lockHolder = device;
                return true;
            }
        }

        internal void Unlock(Device device)
        {
            lock (this)
            {
                if (lockHolder == device)
                    lockHolder = null;
            }
        }

        internal void Open(Device device)
        {
            lock (this)
                devices.Add(device);
        }

        internal void Release(Device device)
        {
            lock (this)
            {
                Unlock(device);
                devices.Remove(device);
            }
        }

        internal void CloseDevices()
        {
            Device[] open;
            lock (this)
                open = devices.ToArray();
            foreach (Device device in open)
                device.Close();
        }

        void CheckSupported(int parameterId)
        {
            if (!values.ContainsKey(parameterId))
                throw new ArgumentException(ProductName + " has no parameter " + parameterId);
        }
    }
}
