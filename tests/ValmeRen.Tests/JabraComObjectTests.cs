/*
 * Tests the COM-facing Jabra object against the simulated device service. Each test attaches
 * simulated headsets with chosen parameter tables, connects, and drives the object. It then checks
 * the headset's stored values and per-parameter set counts, along with the button and state events
 * recorded through the object's events. Timed behaviour such as flashing LEDs and a repeating
 * ringer is checked by polling set counts until a five-second limit runs out. Dispose disconnects
 * and detaches every handle still listed, so the static service has no leftover headsets from a
 * passing test. Because that state is static, the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using JabraComComponent;
using JabraDeviceAPI;
using Xunit;

// DeviceServiceConnector and the device service are static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValmeRen.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its
    /// own object, handle list and event list.
    /// </summary>
    public class JabraComObjectTests : IDisposable
    {
        /// <summary>
        /// This is the upper bound for every WaitOne and WaitUntil here; WaitUntil fails the test
        /// once it is exceeded.
        /// </summary>
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);
        /// <summary>
        /// These are the milliseconds to watch TEL_RINGER after ringing stops or the device closes,
        /// and any set in that window fails the test. To catch a repeat, the window has to be
        /// longer than the gap between the object's repeats.
        /// </summary>
        const int RingerRepeat = 3500;

        readonly JabraComObject com = new JabraComObject();
        readonly List<int> handles = new List<int>();
        readonly List<string> events = new List<string>();
        /// <summary>
        /// This is set only after JabraConnect returns, so Dispose skips the disconnect when a test
        /// failed before or while connecting.
        /// </summary>
        bool connected;

        public JabraComObjectTests()
        {
            // Buttons and states arrive as numbers and are cast to JabraButtonEvent and State, so
            // the recorded text uses the member names, for example "HookSwitch True".
            com.ButtonEvent += (device, button, value) => Record((JabraButtonEvent)button + " " + value);
            com.StateEvent += (device, state, value) => Record((State)state + " " + value);
        }

        public void Dispose()
        {
            if (connected)
            {
                // This puts the static connector's capability flags back to All before
                // disconnecting. Since they are static, a value left here would carry into later
                // tests.
                DeviceServiceConnector.SoftphoneCapabilities = SoftphoneCapabilityFlags.All;
                com.JabraDisconnect();
            }
            // DetachDevice also closes any instance still open on the headset, such as one a test
            // opened directly. It throws for a handle that is no longer attached, so a test that
            // detaches a headset itself must drop that handle from the list.
            foreach (int handle in handles)
                JabraDeviceService.DetachDevice(handle);
        }

        void Record(string e)
        {
            lock (events)
                events.Add(e);
        }

        /// <summary>
        /// Every listed id becomes a supported parameter with the initial value false. String
        /// parameters such as CALLER_ID are added afterwards with "", because reading a string
        /// parameter casts the stored value to string.
        /// </summary>
        static Dictionary<int, object> Parameters(params int[] ids)
        {
            Dictionary<int, object> parameters = new Dictionary<int, object>();
            foreach (int id in ids)
                parameters[id] = false;
            return parameters;
        }

        static Dictionary<int, object> GN2100Parameters()
        {
            return Parameters(
                GNDeviceParameters.LED_OFF_HOOK, GNDeviceParameters.LED_MICROPHONE_MUTE,
                GNDeviceParameters.LED_RING, GNDeviceParameters.TEL_HOOK_SWITCH,
                GNDeviceParameters.TEL_PHONE_MUTE, GNDeviceParameters.TEL_REDIAL);
        }

        /// <summary>
        /// Unlike the GN2100 table, this one has LED_HOLD, MULTICOLOR_LED_WHITE and a CALLER_ID
        /// string, but no LED_RING or TEL_REDIAL.
        /// </summary>
        static Dictionary<int, object> GN8120Parameters()
        {
            Dictionary<int, object> parameters = Parameters(
                GNDeviceParameters.LED_OFF_HOOK, GNDeviceParameters.LED_MICROPHONE_MUTE,
                GNDeviceParameters.LED_HOLD, GNDeviceParameters.TEL_HOOK_SWITCH,
                GNDeviceParameters.TEL_PHONE_MUTE, GNDeviceParameters.MULTICOLOR_LED_WHITE);
            parameters[GNDeviceParameters.CALLER_ID] = "";
            return parameters;
        }

        /// <summary>
        /// This adds the line parameters TEL_ON_LINE, TEL_LINE_BUSY and TEL_OUT_OF_RANGE, which the
        /// state-event tests use, plus TEL_RINGER.
        /// </summary>
        static Dictionary<int, object> GN93X0Parameters()
        {
            Dictionary<int, object> parameters = Parameters(
                GNDeviceParameters.LED_OFF_HOOK, GNDeviceParameters.LED_MICROPHONE_MUTE,
                GNDeviceParameters.LED_HOLD, GNDeviceParameters.TEL_HOOK_SWITCH,
                GNDeviceParameters.TEL_PHONE_MUTE, GNDeviceParameters.TEL_ON_LINE,
                GNDeviceParameters.TEL_LINE_BUSY, GNDeviceParameters.TEL_RINGER,
                GNDeviceParameters.TEL_OUT_OF_RANGE);
            parameters[GNDeviceParameters.CALLER_ID] = "";
            return parameters;
        }

        /// <summary>
        /// The product name is built as productId + " headset" and the firmware is "1.0". The
        /// service hands out handles by incrementing, and the handle is kept for Dispose.
        /// </summary>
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

        /// <summary>
        /// This returns null when the object has not reported the handle, so later calls then
        /// receive a null device.
        /// </summary>
        IDevice DeviceOf(int handle)
        {
            return Array.Find(com.GetAvailableDevices(), device => device.DeviceHandle == handle);
        }

        static Headset HeadsetOf(int handle)
        {
            return JabraDeviceService.GetHeadset(handle);
        }

        /// <summary>
        /// The condition is checked before the clock, so an already-true condition returns at once;
        /// otherwise it polls every 20 ms until Wait runs out.
        /// </summary>
        static void WaitUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < Wait, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>Waits until the parameter has been set both true and false since now.</summary>
        static void WaitForFlashing(int handle, int parameterId)
        {
            // Only the set count is compared, not the values. For example, with 7 sets so far, it
            // waits until the count reaches 9.
            int start = HeadsetOf(handle).GetSetCount(parameterId);
            WaitUntil(() => HeadsetOf(handle).GetSetCount(parameterId) >= start + 2);
        }

        /// <summary>
        /// This fails if the parameter is set even once more while the thread sleeps.
        /// </summary>
        static void AssertNoMoreSets(int handle, int parameterId, int milliseconds)
        {
            int count = HeadsetOf(handle).GetSetCount(parameterId);
            Thread.Sleep(milliseconds);
            Assert.Equal(count, HeadsetOf(handle).GetSetCount(parameterId));
        }

        /// <summary>
        /// The press comes from the headset side. SendParameterEvent stores the value and notifies
        /// each open instance on this thread, so events from an absolute or relative press are
        /// recorded before Press returns.
        /// </summary>
        void Press(int handle, int parameterId, bool value, bool isAbsolute = true)
        {
            HeadsetOf(handle).SendParameterEvent(parameterId, value, isAbsolute);
        }

        /// <summary>
        /// This returns a copy and clears the list, so each assertion sees only the events since
        /// the previous take.
        /// </summary>
        List<string> TakeEvents()
        {
            lock (events)
            {
                List<string> taken = new List<string>(events);
                events.Clear();
                return taken;
            }
        }

        [Fact]
        public void ConnectReportsTheSupportedHeadsetsAlreadyAttached()
        {
            Attach("GN2100", GN2100Parameters());
            Attach("GN8120", GN8120Parameters());
            Attach("GN9330", GN93X0Parameters());
            Attach("GN9350", GN93X0Parameters());
            Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH));
            // The GN1000 supports only LED_OFF_HOOK and is expected to be neither reported nor
            // opened, leaving five of the six headsets.
            int other = Attach("GN1000", Parameters(GNDeviceParameters.LED_OFF_HOOK));
            List<string> attached = new List<string>();
            // Reports may come on other threads, so the handler locks the list and signals once
            // the fifth product arrives.
            ManualResetEvent allReported = new ManualResetEvent(false);
            com.AttachedEvent += device =>
            {
                lock (attached)
                {
                    attached.Add(com.GetProductId(device));
                    if (attached.Count == 5)
                        allReported.Set();
                }
            };

            Connect();

            Assert.True(allReported.WaitOne(Wait));
            Assert.Equal(5, com.GetNumberOfAvailableDevices());
            // The list is sorted so the check does not depend on the order of the reports.
            attached.Sort();
            Assert.Equal(new[] { "GN2100", "GN8120", "GN9120", "GN9330", "GN9350" }, attached);
            Assert.Equal(0, HeadsetOf(other).OpenDeviceCount);
        }

        [Fact]
        public void HeadsetsAttachedAfterConnectComeAndGo()
        {
            Connect();
            object attached = null;
            object detached = null;
            ManualResetEvent attachedEvent = new ManualResetEvent(false);
            ManualResetEvent detachedEvent = new ManualResetEvent(false);
            // These handlers are subscribed after Connect, so they see only headsets attached from
            // now on.
            com.AttachedEvent += device => { attached = device; attachedEvent.Set(); };
            com.DetachedEvent += device => { detached = device; detachedEvent.Set(); };

            int handle = Attach("GN8120", GN8120Parameters());
            Assert.True(attachedEvent.WaitOne(Wait));
            Assert.Equal(handle, com.GetDeviceHandle(attached));
            // The new headset is the only one attached, so it must be at index 0 and the same
            // object as the one reported.
            Assert.Same(attached, com.GetAvailableDevice(0));

            JabraDeviceService.DetachDevice(handle);
            // The handle is removed so that Dispose does not detach an unknown handle, which would
            // throw.
            handles.Remove(handle);
            Assert.True(detachedEvent.WaitOne(Wait));
            Assert.Same(attached, detached);
            Assert.Equal(0, com.GetNumberOfAvailableDevices());
        }

        [Fact]
        public void ServiceShutdownIsReported()
        {
            Connect();
            bool? shuttingDown = null;
            ManualResetEvent shutdown = new ManualResetEvent(false);
            com.ShutdownEvent += serverIsShuttingDown => { shuttingDown = serverIsShuttingDown; shutdown.Set(); };

            // The service calls the shutdown delegate with true after dropping its client and
            // marking itself not running.
            JabraDeviceService.ShutDown();

            Assert.True(shutdown.WaitOne(Wait));
            Assert.True(shuttingDown);
            // The service is now down, and reconnecting with false is expected to throw rather
            // than restart it.
            Assert.Throws<InvalidOperationException>(() => com.JabraConnect(false));
        }

        [Fact]
        public void VersionsAndSoftphoneAvailability()
        {
            Connect();

            // Both versions are compared as strings of assembly versions: the API version comes
            // from IDevice's assembly and the service version from the service's assembly.
            Assert.Equal(typeof(IDevice).Assembly.GetName().Version.ToString(), com.GetApiVersion());
            Assert.Equal(typeof(JabraDeviceService).Assembly.GetName().Version.ToString(), com.GetDeviceServiceVersion());
            com.SetSoftphoneAvailable(true);
            Assert.True(JabraDeviceService.SoftphoneAvailable);
            com.SetSoftphoneAvailable(false);
            Assert.False(JabraDeviceService.SoftphoneAvailable);
        }

        [Fact]
        public void DeviceFacts()
        {
            Dictionary<int, object> parameters = GN93X0Parameters();
            // The audio device name and the hot-key number come from these two string parameters.
            parameters[GNDeviceParameters.AUDIO_DEVICE_NAME] = "Jabra GN9350 audio";
            parameters[GNDeviceParameters.FIRE_ALARM_NUMBER] = "112";
            int handle = JabraDeviceService.AttachDevice("GN9350", "Jabra GN9350", "4.2.1", parameters);
            handles.Add(handle);
            int plain = Attach("GN8120", GN8120Parameters());
            Connect();

            object device = DeviceOf(handle);
            Assert.Equal("Jabra GN9350", com.GetName(device));
            Assert.Equal("GN9350", com.GetProductId(device));
            Assert.Equal("4.2.1", com.GetFirmwareVersion(device));
            Assert.Equal(handle, com.GetDeviceHandle(device));
            Assert.Equal("Jabra GN9350 audio", com.GetAudioDeviceName(device));
            Assert.Equal("112", com.GetHotKeyNumber(device));
            // A headset without these parameters is expected to give "" rather than throw.
            Assert.Equal("", com.GetAudioDeviceName(DeviceOf(plain)));
            Assert.Equal("", com.GetHotKeyNumber(DeviceOf(plain)));
        }

        [Fact]
        public void HookStateSetsTheOffHookOrOnLineLed()
        {
            // This headset has both LEDs, so the hook state should drive only LED_OFF_HOOK and
            // leave LED_ON_LINE never set.
            int offHookLed = Attach("GN9120", Parameters(
                GNDeviceParameters.LED_OFF_HOOK, GNDeviceParameters.LED_ON_LINE, GNDeviceParameters.TEL_HOOK_SWITCH));
            Dictionary<int, object> parameters = GN2100Parameters();
            // Without LED_OFF_HOOK, the hook state has to fall back to LED_ON_LINE.
            parameters.Remove(GNDeviceParameters.LED_OFF_HOOK);
            parameters[GNDeviceParameters.LED_ON_LINE] = false;
            int onLineLed = Attach("GN2100", parameters);
            Connect();

            com.SetHookState(DeviceOf(offHookLed), true);
            com.SetHookState(DeviceOf(onLineLed), true);

            Assert.Equal(true, HeadsetOf(offHookLed).GetValue(GNDeviceParameters.LED_OFF_HOOK));
            Assert.Equal(0, HeadsetOf(offHookLed).GetSetCount(GNDeviceParameters.LED_ON_LINE));
            Assert.Equal(true, HeadsetOf(onLineLed).GetValue(GNDeviceParameters.LED_ON_LINE));
            Assert.True(com.GetOffHookState(DeviceOf(onLineLed)));

            com.SetHookState(DeviceOf(offHookLed), false);
            Assert.Equal(false, HeadsetOf(offHookLed).GetValue(GNDeviceParameters.LED_OFF_HOOK));
            Assert.False(com.GetOffHookState(DeviceOf(offHookLed)));
        }

        [Fact]
        public void MuteLedIsSetOncePerChange()
        {
            int handle = Attach("GN9120", Parameters(GNDeviceParameters.LED_MICROPHONE_MUTE, GNDeviceParameters.TEL_HOOK_SWITCH));
            Connect();
            object device = DeviceOf(handle);

            com.SetMicrophoneMute(device, true);
            // Repeating the same mute state must not set the LED again, so the count is 1 after
            // two calls and 2 after the change to false.
            com.SetMicrophoneMute(device, true);
            Assert.Equal(1, HeadsetOf(handle).GetSetCount(GNDeviceParameters.LED_MICROPHONE_MUTE));
            Assert.Equal(true, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_MICROPHONE_MUTE));

            com.SetMicrophoneMute(device, false);
            Assert.Equal(2, HeadsetOf(handle).GetSetCount(GNDeviceParameters.LED_MICROPHONE_MUTE));
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_MICROPHONE_MUTE));
        }

        [Fact]
        public void RingerUsesTheRingerTheRingLedAndTheCallerId()
        {
            Dictionary<int, object> both = Parameters(
                GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.TEL_RINGER, GNDeviceParameters.LED_RING);
            both[GNDeviceParameters.CALLER_ID] = "";
            int ringer = Attach("GN9120", both);
            // This is a copy of the first table with USE_IN_BAND_RINGER true. With it, ringing
            // should use LED_RING and leave TEL_RINGER unset.
            Dictionary<int, object> inBand = new Dictionary<int, object>(both);
            inBand[GNDeviceParameters.USE_IN_BAND_RINGER] = true;
            int inBandRinger = Attach("GN9120", inBand);
            // With only a ring LED, ringing falls back to LED_RING.
            int ringLed = Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.LED_RING));
            Connect();

            com.SetRinger(DeviceOf(ringer), true);
            com.SetRinger(DeviceOf(inBandRinger), true);
            com.SetRinger(DeviceOf(ringLed), true);

            Assert.Equal(true, HeadsetOf(ringer).GetValue(GNDeviceParameters.TEL_RINGER));
            Assert.Equal(0, HeadsetOf(ringer).GetSetCount(GNDeviceParameters.LED_RING));
            Assert.Equal(true, HeadsetOf(inBandRinger).GetValue(GNDeviceParameters.LED_RING));
            Assert.Equal(0, HeadsetOf(inBandRinger).GetSetCount(GNDeviceParameters.TEL_RINGER));
            Assert.Equal(true, HeadsetOf(ringLed).GetValue(GNDeviceParameters.LED_RING));
            Assert.True(com.GetRinging(DeviceOf(ringer)));

            // Stopping the ringer with a caller id still writes CALLER_ID.
            DeviceOf(ringer).SetRinger(false, "5551234");
            Assert.Equal(false, HeadsetOf(ringer).GetValue(GNDeviceParameters.TEL_RINGER));
            Assert.Equal("5551234", HeadsetOf(ringer).GetValue(GNDeviceParameters.CALLER_ID));
            Assert.False(com.GetRinging(DeviceOf(ringer)));
        }

        [Fact]
        public void HoldAndCallerIdFollowTheHeadsetsParameters()
        {
            int handle = Attach("GN9350", GN93X0Parameters());
            // This headset supports only the hook switch, so hold and caller id are expected to be
            // reported as unsupported.
            int plain = Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH));
            Connect();

            com.SetOnHold(DeviceOf(handle), true);
            Assert.Equal(true, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_HOLD));
            com.SetOnHold(DeviceOf(handle), false);
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_HOLD));

            Assert.True(com.IsSetOnHoldSupported(DeviceOf(handle)));
            Assert.True(com.IsCallerIdSupported(DeviceOf(handle)));
            Assert.False(com.IsSetOnHoldSupported(DeviceOf(plain)));
            Assert.False(com.IsCallerIdSupported(DeviceOf(plain)));
        }

        [Fact]
        public void GN2100FlashesTheOffHookLedWhileRinging()
        {
            int handle = Attach("GN2100", GN2100Parameters());
            Connect();
            object device = DeviceOf(handle);

            com.SetRinger(device, true);
            // While ringing, the GN2100 is expected to keep setting LED_OFF_HOOK as well as
            // turning on LED_RING.
            WaitForFlashing(handle, GNDeviceParameters.LED_OFF_HOOK);
            Assert.Equal(true, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_RING));

            com.SetRinger(device, false);
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_OFF_HOOK));
            // After ringing stops, the LED stays off and is not set again within a second.
            AssertNoMoreSets(handle, GNDeviceParameters.LED_OFF_HOOK, 1000);
        }

        /// <summary>
        /// This method is static so the delegate given to DoCallBack carries no test instance into
        /// the other domain.
        /// </summary>
        static void SetRejectIncomingCallsBeforeConnect()
        {
            new JabraComObject().SetRejectIncomingCalls();
        }

        [Fact]
        public void GN8120FlashesWhileRingingAndOnHoldAndRejectsWithMute()
        {
            // in a fresh domain the connector has never been connected
            AppDomain domain = AppDomain.CreateDomain("unconnected", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // An exception there would come back through DoCallBack and fail the test. The
                // domain is unloaded either way.
                domain.DoCallBack(SetRejectIncomingCallsBeforeConnect);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            int handle = Attach("GN8120", GN8120Parameters());
            Connect();
            object device = DeviceOf(handle);
            // Button events are recorded only after the handler is set for this device.
            com.SetButtonEventHandler(device);

            com.SetRejectIncomingCalls();
            com.SetRinger(device, true);
            WaitForFlashing(handle, GNDeviceParameters.LED_OFF_HOOK);
            // With rejecting enabled, the GN8120 is expected to flash both the off-hook and the
            // mute LED while ringing.
            WaitForFlashing(handle, GNDeviceParameters.LED_MICROPHONE_MUTE);
            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, true);
            com.ResetRejectIncomingCalls();
            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, true);
            // While ringing with rejecting on, a mute press becomes RejectCall. After the reset,
            // the same press is plain MicMute.
            Assert.Equal(new[] { "RejectCall True", "MicMute True" }, TakeEvents());

            com.SetRinger(device, false);
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_OFF_HOOK));
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.LED_MICROPHONE_MUTE));
            com.SetRejectIncomingCalls();
            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, true);
            // With rejecting on but no ringing, mute stays MicMute.
            Assert.Equal(new[] { "MicMute True" }, TakeEvents());

            com.SetOnHold(device, true);
            // On the GN8120, hold is shown by flashing the white multicolour LED.
            WaitForFlashing(handle, GNDeviceParameters.MULTICOLOR_LED_WHITE);
            com.SetOnHold(device, false);
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.MULTICOLOR_LED_WHITE));
            AssertNoMoreSets(handle, GNDeviceParameters.MULTICOLOR_LED_WHITE, 1000);
        }

        [Fact]
        public void GN93X0RepeatsTheRingerWhileRinging()
        {
            int handle = Attach("GN9330", GN93X0Parameters());
            Connect();
            object device = DeviceOf(handle);

            com.SetRinger(device, true);
            // Two sets cover the first ring and at least one repeat. The next wait proves that
            // repeating goes on after the count is read.
            WaitUntil(() => HeadsetOf(handle).GetSetCount(GNDeviceParameters.TEL_RINGER) >= 2);
            int rung = HeadsetOf(handle).GetSetCount(GNDeviceParameters.TEL_RINGER);
            WaitUntil(() => HeadsetOf(handle).GetSetCount(GNDeviceParameters.TEL_RINGER) > rung);
            Assert.Equal(true, HeadsetOf(handle).GetValue(GNDeviceParameters.TEL_RINGER));

            com.SetRinger(device, false);
            Assert.Equal(false, HeadsetOf(handle).GetValue(GNDeviceParameters.TEL_RINGER));
            // The window is RingerRepeat, long enough to see a repeat if one were still scheduled.
            AssertNoMoreSets(handle, GNDeviceParameters.TEL_RINGER, RingerRepeat);
        }

        [Fact]
        public void LockIsHeldByOneInstanceAtATime()
        {
            int handle = Attach("GN9350", GN93X0Parameters());
            Connect();
            object device = DeviceOf(handle);
            com.SetButtonEventHandler(device);
            com.SetStateEventHandler(device);
            // This opens a second instance of the same headset straight from the service, sharing
            // the headset's lock. It is never closed here, and Dispose's detach closes it.
            Device other = JabraDeviceService.OpenDevice(handle);

            Assert.True(com.Lock(device));
            // The other instance is refused while the object's instance holds the lock, and takes
            // it once the lock is released.
            Assert.False(other.Lock());
            com.Unlock(device);
            Assert.True(other.Lock());

            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, true);
            Press(handle, GNDeviceParameters.TEL_ON_LINE, true);
            // While the other instance holds the lock, the hook-switch button is expected to be
            // dropped, but the on-line state still arrives.
            Assert.Equal(new[] { "OnLine True" }, TakeEvents());
            // The service refuses a set from an instance that does not hold the lock.
            Assert.ThrowsAny<Exception>(() => com.SetHookState(device, true));

            other.Unlock();
            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, true);
            // Once the lock is released, button events arrive again.
            Assert.Equal(new[] { "HookSwitch True" }, TakeEvents());
        }

        [Fact]
        public void ButtonEventsReachTheHandlerUntilCleared()
        {
            int handle = Attach("GN9120", Parameters(
                GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.TEL_PHONE_MUTE,
                GNDeviceParameters.TEL_REDIAL, GNDeviceParameters.TEL_REJECT_CALL,
                GNDeviceParameters.TEL_FLASH, GNDeviceParameters.TEL_VOICE_MAIL,
                GNDeviceParameters.TEL_FOCUS, GNDeviceParameters.FIRE_ALARM,
                GNDeviceParameters.TEL_PHONE_KEY_5));
            Connect();
            object device = DeviceOf(handle);
            com.SetButtonEventHandler(device);

            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, false);
            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, false, false);
            com.SetHookState(device, true);
            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, false, false);
            com.SetRinger(device, true);
            Press(handle, GNDeviceParameters.TEL_HOOK_SWITCH, false, false);
            // An absolute press reports its value. Each relative press is expected to report the
            // opposite of the hook state last known: False, then True, then False after
            // SetHookState(true), then True while ringing.
            Assert.Equal(new[] { "HookSwitch False", "HookSwitch True", "HookSwitch False", "HookSwitch True" }, TakeEvents());

            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, false);
            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, true);
            Press(handle, GNDeviceParameters.TEL_PHONE_MUTE, false, false);
            // An absolute false on mute is dropped, while an absolute true and a relative press
            // each report MicMute True.
            Assert.Equal(new[] { "MicMute True", "MicMute True" }, TakeEvents());

            Press(handle, GNDeviceParameters.TEL_REDIAL, true);
            Press(handle, GNDeviceParameters.TEL_REJECT_CALL, true);
            Press(handle, GNDeviceParameters.TEL_FLASH, true);
            Press(handle, GNDeviceParameters.TEL_VOICE_MAIL, true);
            Press(handle, GNDeviceParameters.TEL_FOCUS, true);
            Press(handle, GNDeviceParameters.FIRE_ALARM, true);
            Press(handle, GNDeviceParameters.TEL_PHONE_KEY_5, false);
            // The voice-mail key is expected to be reported as Flash, and the phone key keeps its
            // pressed value of False.
            Assert.Equal(
                new[] { "Redial True", "RejectCall True", "Flash True", "Flash True", "Focus True", "FireAlarm True", "PhoneKey5 False" },
                TakeEvents());

            com.ClearButtonEventHandler(device);
            Press(handle, GNDeviceParameters.TEL_REDIAL, true);
            // After the handler is cleared, no button events are recorded.
            Assert.Empty(TakeEvents());
        }

        [Fact]
        public void StateEventsReachTheHandlerUntilCleared()
        {
            int handle = Attach("GN9350", GN93X0Parameters());
            int outOfRange = Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.TEL_OUT_OF_RANGE));
            int lineBusy = Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.TEL_LINE_BUSY));
            int none = Attach("GN9120", Parameters(GNDeviceParameters.TEL_HOOK_SWITCH, GNDeviceParameters.TEL_ON_LINE));
            Connect();
            object device = DeviceOf(handle);
            com.SetStateEventHandler(device);

            Press(handle, GNDeviceParameters.TEL_ON_LINE, true);
            Press(handle, GNDeviceParameters.TEL_LINE_BUSY, true);
            Press(handle, GNDeviceParameters.TEL_OUT_OF_RANGE, false);
            // State events keep the value sent, including false.
            Assert.Equal(new[] { "OnLine True", "LineBusy True", "OutOfRange False" }, TakeEvents());

            Assert.True(DeviceOf(outOfRange).AreStateEventsSupported());
            Assert.True(DeviceOf(lineBusy).AreStateEventsSupported());
            // State events count as supported with out-of-range or line-busy, but TEL_ON_LINE
            // alone is not enough.
            Assert.False(DeviceOf(none).AreStateEventsSupported());

            com.ClearStateEventHandler(device);
            Press(handle, GNDeviceParameters.TEL_ON_LINE, false);
            Assert.Empty(TakeEvents());
        }

        [Fact]
        public void CloseReleasesTheHeadsetAndStopsTheRinger()
        {
            int handle = Attach("GN9350", GN93X0Parameters());
            Connect();
            IDevice device = DeviceOf(handle);
            device.SetRinger(true);
            // Two ringer sets show that repeating has started before the device is closed.
            WaitUntil(() => HeadsetOf(handle).GetSetCount(GNDeviceParameters.TEL_RINGER) >= 2);

            device.Close();

            // Closing releases the object's only instance of the headset, and the closed device
            // then refuses calls.
            Assert.Equal(0, HeadsetOf(handle).OpenDeviceCount);
            Assert.ThrowsAny<Exception>(() => device.SetHookState(true));
            // Closing must also stop the ringer from repeating.
            AssertNoMoreSets(handle, GNDeviceParameters.TEL_RINGER, RingerRepeat);
        }
    }
}
