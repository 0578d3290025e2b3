using JabraDeviceAPI;

using System.Diagnostics;

namespace ValmeRen
{
    class GenericDevice : IDevice
    {
        protected const int LED_FLASH_INTERVAL = 300;

        bool isMuted;
        bool isRinging;
        bool isOffHook;
        bool isOnHold;
        bool isLocked;

        ButtonEventHandler buttonEventHandler;
        StateEventHandler stateEventHandler;

        protected SoftphoneCapabilityFlags capabilityFlags;
        protected Device device;

        #region Public methods

        public int DeviceHandle  { get { return device.DeviceHandle; } }
        public string ProductId { get { return device.ProductId; } }
        public string Name { get { return device.ProductName; } }

        public string AudioDeviceName 
        {
            get
            {
                if (device.IsParameterSupported(GNDeviceParameters.AUDIO_DEVICE_NAME))
                    return device.GetStringParameter(GNDeviceParameters.AUDIO_DEVICE_NAME);
                else
                    return "";
            }
        }

        public string FirmwareVersion { get { return device.FirmwareVersion; } }
        
        public string HotKeyNumber
        {
            get
            {
                if (device.IsParameterSupported(GNDeviceParameters.FIRE_ALARM_NUMBER))
                    return device.GetStringParameter(GNDeviceParameters.FIRE_ALARM_NUMBER);
                else
                    return "";
            }
        }
        
        public bool MicrophoneMuted { get { return isMuted; } }
        public bool Ringing { get { return isRinging; } }
        public bool OffHook { get { return isOffHook; } }
        public bool OnHold { get { return isOnHold; } }
        public bool Locked { get { return isLocked; } }

        public GenericDevice(Device device)
        {
            this.device = device;
            device.SetParameterEventListener(OnParameterChanged);
        }

        public void SetSoftphoneCapabilities(SoftphoneCapabilityFlags capFlags)
        {
            capabilityFlags = capFlags;
        }

        public void SetButtonEventHandler(ButtonEventHandler buttonEventHandler)
        {
            this.buttonEventHandler = buttonEventHandler;
        }
        public void ClearButtonEventHandler() 
        {
            this.buttonEventHandler = null;
        }

        public void SetStateEventHandler(StateEventHandler stateEventHandler)
        {
            this.stateEventHandler = stateEventHandler;
        }
        public void ClearStateEventHandler()
        {
            this.stateEventHandler = null;
        }

        public virtual void SetHookState(bool offHook)
        {
            isOffHook = offHook;
            if (device.IsParameterSupported(GNDeviceParameters.LED_OFF_HOOK))
            {   // 2100-25/65 series, GN93x0 series
                Trace.WriteLine(string.Format(
                    "To {0}: LED_OFF_HOOK={1}", device.ProductId, offHook));
                device.SetParameter(GNDeviceParameters.LED_OFF_HOOK, offHook);
            }
            else if (device.IsParameterSupported(GNDeviceParameters.LED_ON_LINE))
            {   // 2100-45 series
                Trace.WriteLine(string.Format(
                    "To {0}: LED_ON_LINE={1}", device.ProductId, offHook));
                device.SetParameter(GNDeviceParameters.LED_ON_LINE, offHook);
            }
        }

        public virtual void SetMicrophoneMute(bool muted)
        {
            if (MicrophoneMuted != muted)
            {
                isMuted = muted;
                if (device.IsParameterSupported(GNDeviceParameters.LED_MICROPHONE_MUTE))
                {   // all 
                    Trace.WriteLine(string.Format(
                        "To {0}: LED_MICROPHONE_MUTE={1}", device.ProductId, muted));
                    device.SetParameter(GNDeviceParameters.LED_MICROPHONE_MUTE, muted);
                }
            }
        }

        public virtual void SetRinger(bool ringing)
        {
            isRinging = ringing;
            if (UseInBandRinger())
            {
                if (device.IsParameterSupported(GNDeviceParameters.LED_RING))
                {
                    Trace.WriteLine(string.Format(
                        "To {0}: LED_RING={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.LED_RING, ringing);
                }
            }
            else
            {
                if (device.IsParameterSupported(GNDeviceParameters.TEL_RINGER))
                {
                    Trace.WriteLine(string.Format(
                        "To {0}: TEL_RINGER={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.TEL_RINGER, ringing);
                }
                else if (device.IsParameterSupported(GNDeviceParameters.LED_RING))
                {   // 2100 series has no TEL_RINGER
                    Trace.WriteLine(string.Format(
                        "To {0}: LED_RING={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.LED_RING, ringing);
                }
            }
        }

        public virtual void SetRinger(bool ringing, string callerId)
        {
            isRinging = ringing;
            if (UseInBandRinger())
            {
                if (device.IsParameterSupported(GNDeviceParameters.LED_RING))
                {
                    Trace.WriteLine(string.Format(
                        "To {0}: LED_RING={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.LED_RING, ringing);
                }
            }
            else
            {
                if (device.IsParameterSupported(GNDeviceParameters.TEL_RINGER))
                {
                    Trace.WriteLine(string.Format(
                        "To {0}: TEL_RINGER={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.TEL_RINGER, ringing);
                }
                else if (device.IsParameterSupported(GNDeviceParameters.LED_RING))
                {   // 2100 series has no TEL_RINGER
                    Trace.WriteLine(string.Format(
                        "To {0}: LED_RING={1}", device.ProductId, ringing));
                    device.SetParameter(GNDeviceParameters.LED_RING, ringing);
                }
            }
            SetCallerId(callerId);
        }

        public virtual void SetOnHold(bool onHold)
        {
            isOnHold = onHold;
            if (device.IsParameterSupported(GNDeviceParameters.LED_HOLD))
            {   // 8120, GN93x0
                Trace.WriteLine(string.Format(
                    "To {0}: LED_HOLD={1}", device.ProductId, onHold));
                device.SetParameter(GNDeviceParameters.LED_HOLD, onHold);
            }
        }

        public virtual void SetCallerId(string callerId)
        {
            if (!string.IsNullOrEmpty(callerId))
                if (device.IsParameterSupported(GNDeviceParameters.CALLER_ID))
                    device.SetParameter(GNDeviceParameters.CALLER_ID, callerId);
        }

        public bool Lock()
        {
            isLocked = device.Lock();
            return isLocked;
        }

        public void Unlock()
        {
            device.Unlock();
            isLocked = false;
        }

        public virtual void Close()
        {
            device.Close();
        }

        public virtual bool IsSetOnHoldSupported()
        {
            return device.IsParameterSupported(GNDeviceParameters.LED_HOLD);
        }

        public virtual bool IsCallerIdSupported()
        {
            return device.IsParameterSupported(GNDeviceParameters.CALLER_ID);
        }

        public virtual bool AreStateEventsSupported()
        {
            return device.IsParameterSupported(GNDeviceParameters.TEL_OUT_OF_RANGE) ||
                device.IsParameterSupported(GNDeviceParameters.TEL_LINE_BUSY);
        }

        #endregion public methods

        #region Event handling

        private void OnParameterChanged(ParameterEventArgs e)
        {
#if TRACE
            Trace.WriteLine(string.Format(
                "OnParameterChanged: {0} = {1} ({2})", 
                e.parameterName, e.newValue, e.isAbsolute ? "abs":"rel"));
#endif
            // handle state section first
            lock (this)
            {
                switch (e.parameterId)
                {
                    case GNDeviceParameters.TEL_ON_LINE:
                        OnOnLine((bool)e.newValue);
                        break;

                    case GNDeviceParameters.TEL_LINE_BUSY:
                        OnLineBusy((bool)e.newValue);
                        break;

                    case GNDeviceParameters.TEL_OUT_OF_RANGE:
                        OnOutOfRange((bool)e.newValue);
                        break;
                }
            }

            if (e.deviceAvailable)
            {
                lock (this)
                {
                    // then handle the button events
                    switch (e.parameterId)
                    {
                        case GNDeviceParameters.TEL_HOOK_SWITCH:
                            OnHookSwitchEvent((bool)e.newValue, e.isAbsolute);
                            break;

                        case GNDeviceParameters.TEL_PHONE_MUTE:
                            OnMicrophoneMuteEvent((bool)e.newValue, e.isAbsolute);
                            break;

                        case GNDeviceParameters.TEL_REDIAL:
                            OnRedialEvent();
                            break;

                        case GNDeviceParameters.TEL_REJECT_CALL:
                            OnRejectCallEvent();
                            break;

                        case GNDeviceParameters.TEL_FLASH:
                            OnFlashEvent();
                            break;

                        case GNDeviceParameters.TEL_VOICE_MAIL:
                            OnFlashEvent();
                            break;

                        case GNDeviceParameters.TEL_FOCUS:
                            OnFocus();
                            break;

                        case GNDeviceParameters.FIRE_ALARM:
                            OnFireAlarmEvent();
                            break;

                        case GNDeviceParameters.TEL_PHONE_KEY_0:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey0, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_1:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey1, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_2:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey2, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_3:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey3, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_4:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey4, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_5:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey5, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_6:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey6, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_7:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey7, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_8:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey8, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_9:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKey9, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_STAR:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKeyStar, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.TEL_PHONE_KEY_POUND:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKeyPound, (bool)e.newValue);
                            break;
                        case GNDeviceParameters.BUT_PHONE_KEY_CLEAR:
                            OnPhoneKeyEvent(ButtonEvent.PhoneKeyClear, (bool)e.newValue);
                            break;
                    }
                }
            }
        }

        internal virtual void OnOnLine(bool value)
        {
            if (stateEventHandler != null)
                stateEventHandler(this, State.OnLine, value);
        }

        internal virtual void OnLineBusy(bool value)
        {
            if (stateEventHandler != null)
                stateEventHandler(this, State.LineBusy, value);
        }

        internal virtual void OnOutOfRange(bool value)
        {
            if (stateEventHandler != null)
                stateEventHandler(this, State.OutOfRange, value);
        }

        internal virtual void OnHookSwitchEvent(bool offHook, bool isAbsolute)
        {
            if (!isAbsolute)
                offHook = !OffHook || Ringing;

            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.HookSwitch, offHook);
        }

        internal virtual void OnMicrophoneMuteEvent(bool muted, bool isAbsolute)
        {
            if (buttonEventHandler != null)
            {
                // Only report mute = true for relative events,
                // and for both events for absolute events if muted state is changed

                if (isAbsolute)
                {
                    if (MicrophoneMuted != muted)
                        buttonEventHandler(this, ButtonEvent.MicMute, true);
                }
                else
                    buttonEventHandler(this, ButtonEvent.MicMute, true);
            }
        }

        internal virtual void OnRedialEvent()
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.Redial, true);
        }

        internal virtual void OnFlashEvent()
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.Flash, true);
        }

        internal virtual void OnFocus()
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.Focus, true);
        }

        internal virtual void OnRejectCallEvent()
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.RejectCall, true);
        }

        internal virtual void OnFireAlarmEvent()
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, ButtonEvent.FireAlarm, true);
        }

        internal virtual void OnPhoneKeyEvent(ButtonEvent buttonEvent, bool value)
        {
            if (buttonEventHandler != null)
                buttonEventHandler(this, buttonEvent, value);
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            return DeviceHandle;
        }

        bool UseInBandRinger()
        {
            // use in-band ringer if success and value is true
            return device.IsParameterSupported(GNDeviceParameters.USE_IN_BAND_RINGER)
                && device.GetBooleanParameter(GNDeviceParameters.USE_IN_BAND_RINGER);
        }
    }
}
