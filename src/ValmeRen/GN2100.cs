/*
 * Flashes the GN2100 off-hook LED while the ringer is on: a timer ticking every LED_FLASH_INTERVAL
 * toggles a phase, and SetRinger and SetHookState turn flashing on or off before passing to the
 * base device.
 */
using System.Threading;
using JabraDeviceAPI;

namespace ValmeRen
{
    class GN2100 : GenericDevice
    {
        bool ledOn;
        bool flashHookLed;

        Timer ledFlashTimer;

        public GN2100(Device device)
            : base(device)
        {
            ledFlashTimer = new Timer(
                TimerProc, null, LED_FLASH_INTERVAL, LED_FLASH_INTERVAL);
        }

        /// <summary>
        /// Flashing stops first so the next tick cannot overwrite the hook LED state that the base
        /// class writes.
        /// </summary>
        public override void SetHookState(bool offHook)
        {
            flashHookLed = false;
            base.SetHookState(offHook);
        }

        public override void SetRinger(bool ringing)
        {
            flashHookLed = ringing;  // flash only when ringer is on
            // Ending the ring turns the LED off so it does not stay lit from the last flash.
            if(!ringing)
                device.SetParameter(GNDeviceParameters.LED_OFF_HOOK, false);
            base.SetRinger(ringing);
        }

        public override void Close()
        {
            // call Dispose to prevent new calls to the TimerProc
            ledFlashTimer.Dispose();
            base.Close();
        }

        void TimerProc(object state)
        {
            ledOn = !ledOn;
            // only flash offhook led

            if(flashHookLed)
            {
                try
                {
                    device.SetParameter(GNDeviceParameters.LED_OFF_HOOK, ledOn);
                }
                catch
                {
                    // no action
                }
            }
        }
    }
}
