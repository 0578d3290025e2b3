/*
 * Repeats the ringer command to GN9330 and GN9350 devices every three seconds while ringing, using
 * a timer that SetRinger starts and stops and Close disposes.
 */
using System.Threading;
using JabraDeviceAPI;

namespace ValmeRen
{
    class GN93X0 : GenericDevice
    {
        const int RINGER_INTERVAL = 3000;

        private Timer ringerTimer;

        public GN93X0(Device device)
            : base(device)
        {
            ringerTimer = new Timer(TimerProc, null, Timeout.Infinite, RINGER_INTERVAL);
        }

        public override void SetRinger(bool ringing)
        {
            // A due time of 0 sends the first ring at once and then every 3000 ms; Infinite stops
            // the repeats.
            ringerTimer.Change(ringing ? 0 : Timeout.Infinite, RINGER_INTERVAL);
            base.SetRinger(ringing);
        }

        public override void Close()
        {
            // call Dispose to prevent new calls to the TimerProc
            ringerTimer.Dispose();
            base.Close();
        }

        void TimerProc(object state)
        {
            try
            {
                // send ringer every 3 seconds
                device.SetParameter(GNDeviceParameters.TEL_RINGER, true);
            }
            catch
            {
                // A failed write stops the repeats until the next SetRinger call restarts them.
                ringerTimer.Change(Timeout.Infinite, RINGER_INTERVAL);
            }
        }
    }
}
