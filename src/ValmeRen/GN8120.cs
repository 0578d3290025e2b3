using System.Threading;
using JabraDeviceAPI;

namespace ValmeRen
{
    /// <summary>
    /// One timer drives three flashing LEDs: green for off-hook while ringing, white for hold, and
    /// mute for reject while ringing.
    /// </summary>
    class GN8120 : GenericDevice
    {
        bool ledOn;
        bool flashGreenLed;
        bool flashWhiteLed;
        bool flashRedLed;

        Timer ledFlashTimer;

        public GN8120(Device device)
            : base(device)
        {
            ledFlashTimer = new Timer(
                TimerProc, null, LED_FLASH_INTERVAL, LED_FLASH_INTERVAL);
        }

        public override void SetHookState(bool offHook)
        {
            flashGreenLed = false;
            base.SetHookState(offHook);
        }

        public override void SetRinger(bool ringing)
        {
            flashGreenLed = ringing;  // flash only when ringer is on

            // With RejectIncomingCalls, a mute press rejects a ringing call, so the mute LED
            // flashes to show that.
            if ((capabilityFlags & SoftphoneCapabilityFlags.RejectIncomingCalls) != 0)
                flashRedLed = ringing;

            // Put both LEDs back to the stored hook and mute state instead of leaving them in the
            // last flash phase.
            if (!ringing)
            {
                device.SetParameter(GNDeviceParameters.LED_OFF_HOOK, OffHook);
                device.SetParameter(GNDeviceParameters.LED_MICROPHONE_MUTE, MicrophoneMuted);
            }
            base.SetRinger(ringing);
        }

        public override void SetOnHold(bool onHold)
        {
            flashWhiteLed = onHold;  // flash only when call is on hold
            // Switch white off so it does not stay lit from the last flash.
            if (!onHold)
            {
                // reset the configured LED state if no longer flashing
                device.SetParameter(GNDeviceParameters.MULTICOLOR_LED_WHITE, false);
            }
            base.SetOnHold(onHold);
        }
        
        public override bool IsSetOnHoldSupported()
        {
            return true;
        }

        /// <summary>
        /// While ringing with reject enabled, a mute press is reported only as RejectCall, never as
        /// MicMute.
        /// </summary>
        internal override void OnMicrophoneMuteEvent(bool muted, bool isAbsolute)
        {
            // microphone mute is also reject call if ringing
            if (Ringing && (capabilityFlags & SoftphoneCapabilityFlags.RejectIncomingCalls) != 0)
                base.OnRejectCallEvent();
            else
                base.OnMicrophoneMuteEvent(muted, isAbsolute);
        }

        public override void Close()
        {
            // A tick already running can still finish after Dispose, and cleared flags stop it
            // from writing.
            flashGreenLed = false;
            flashWhiteLed = false;
            flashRedLed = false;
            // call Dispose to prevent new calls to the TimerProc
            ledFlashTimer.Dispose();
            base.Close();
        }

        void TimerProc(object state)
        {
            ledOn = !ledOn;
            try
            {
                // flash the offhook led if ringer is on
                if (flashGreenLed)
                    device.SetParameter(GNDeviceParameters.LED_OFF_HOOK, ledOn);  

                // flash the white led if hold is on
                if (flashWhiteLed)
                    device.SetParameter(GNDeviceParameters.MULTICOLOR_LED_WHITE, ledOn);  

                // flash the microphone mute led if ringing and reject incoming calls
                if (flashRedLed)    
                    device.SetParameter(GNDeviceParameters.LED_MICROPHONE_MUTE, ledOn);    
            }
            catch
            {
                // After any device error, all flashing stops until SetRinger or SetOnHold sets a
                // flag again.
                flashGreenLed = false;
                flashWhiteLed = false;
                flashRedLed = false;
            }
        }
    }
}
