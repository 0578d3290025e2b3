using System;
using System.Collections.Generic;
using System.Threading;
using JabraComComponent;
using JabraDeviceAPI;
using Xunit;

// DeviceServiceConnector and the device service are static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValmeRen.Tests
{
    public class JabraComObjectTests : IDisposable
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        readonly JabraComObject com = new JabraComObject();
        readonly List<int> handles = new List<int>();
        bool connected;

        public void Dispose()
        {
            if (connected)
                com.JabraDisconnect();
            foreach (int handle in handles)
                JabraDeviceService.DetachDevice(handle);
        }

        static Dictionary<int, object> Parameters(params int[] ids)
        {
            Dictionary<int, object> parameters = new Dictionary<int, object>();
            foreach (int id in ids)
                parameters[id] = false;
            return parameters;
        }

        static Dictionary<int, object> GN8120Parameters()
        {
            Dictionary<int, object> parameters = Parameters(
                GNDeviceParameters.LED_OFF_HOOK, GNDeviceParameters.LED_MICROPHONE_MUTE,
                GNDeviceParameters.LED_HOLD, GNDeviceParameters.TEL_HOOK_SWITCH,
                GNDeviceParameters.TEL_PHONE_MUTE, GNDeviceParameters.MULTICOLOR_LED_WHITE);
            parameters[GNDeviceParameters.CALLER_ID] = "";
            return parameters;
        }

        int Attach(string productId, Dictionary<int, object> parameters)
        {
            int handle = JabraDeviceService.AttachDevice(productId, productId + " headset", "1.0", parameters);
            handles.Add(handle);
            return handle;
        }

        void Connect()
        {
            com.JabraConnect(true);
            connected = true;
        }

        [Fact]
        public void ConnectReportsTheSupportedHeadsetsAlreadyAttached()
        {
            Attach("GN8120", GN8120Parameters());
            int other = Attach("GN1000", Parameters(GNDeviceParameters.LED_OFF_HOOK));
            List<string> attached = new List<string>();
            ManualResetEvent reported = new ManualResetEvent(false);
            com.AttachedEvent += device =>
            {
                lock (attached)
                    attached.Add(com.GetProductId(device));
                reported.Set();
            };

            Connect();

            Assert.True(reported.WaitOne(Wait));
            Assert.Equal(1, com.GetNumberOfAvailableDevices());
            Assert.Equal("GN8120", com.GetProductId(com.GetAvailableDevice(0)));
            Assert.Equal(new[] { "GN8120" }, attached);
            Assert.Equal(0, JabraDeviceService.GetHeadset(other).OpenDeviceCount);
        }
    }
}
