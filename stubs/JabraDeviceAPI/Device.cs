// Stand-in for the Jabra device service and its headsets: the client's instance of an
// attached headset, refused once it is closed.
using System;

namespace JabraDeviceAPI
{
    /// <summary>One instance of an attached headset, opened by JabraDeviceService.OpenDevice.</summary>
    public class Device
    {
        readonly Headset headset;
        bool closed;
        ParameterEventDelegate listener;

        internal Device(Headset headset)
        {
            this.headset = headset;
            headset.Open(this);
        }

        public int DeviceHandle { get { return headset.Handle; } }
        public string ProductId { get { return headset.ProductId; } }
        public string ProductName { get { return headset.ProductName; } }
        public string FirmwareVersion { get { return headset.FirmwareVersion; } }

        public bool IsParameterSupported(int parameterId)
        {
            return Open().IsParameterSupported(parameterId);
        }

        public string GetStringParameter(int parameterId)
        {
            return (string)Open().GetValue(parameterId);
        }

        public bool GetBooleanParameter(int parameterId)
        {
            return (bool)Open().GetValue(parameterId);
        }

        /// <summary>Sets the parameter; refused while another instance holds the lock.</summary>
        public void SetParameter(int parameterId, bool value)
        {
            Open().SetValue(this, parameterId, value);
        }

        /// <summary>Sets the parameter; refused while another instance holds the lock.</summary>
        public void SetParameter(int parameterId, string value)
        {
            Open().SetValue(this, parameterId, value);
        }

        public void SetParameterEventListener(ParameterEventDelegate listener)
        {
            this.listener = listener;
        }

        /// <summary>Takes the headset's lock.</summary>
        /// <returns>False if another instance holds it.</returns>
        public bool Lock()
        {
            return Open().Lock(this);
        }

        public void Unlock()
        {
            Open().Unlock(this);
        }

        /// <summary>Releases the lock and the headset; the device is refused from then on.</summary>
        public void Close()
        {
            if (closed)
                return;
            closed = true;
            headset.Release(this);
            JabraDeviceService.Forget(this);
        }

        internal void Notify(ParameterEventArgs e)
        {
            ParameterEventDelegate target = listener;
            if (target != null && !closed)
                target(e);
        }

        Headset Open()
        {
            if (closed)
                throw new InvalidOperationException("Device " + DeviceHandle + " is closed");
            return headset;
        }
    }
}
