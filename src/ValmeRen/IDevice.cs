namespace ValmeRen
{
    /// <summary>
    /// Enumeration for state on a device.
    /// </summary>
    public enum State
    {
        /// <summary>Indicates that the headset is not on-line</summary>
        OnLine,
        /// <summary>Indicates that the headset is out of range</summary>
        OutOfRange,
        /// <summary>Indicates that the headset is busy</summary>
        LineBusy
    }

    /// <summary>
    /// Enumeration for the buttons that can be pressed on a headset
    /// </summary>
    public enum ButtonEvent
    {
        /// <summary>Pressed Hook switch button</summary>
        HookSwitch,
        /// <summary>Pressed Mute button</summary>
        MicMute,
        /// <summary>Pressed Redial button</summary>
        Redial,
        /// <summary>Pressed Reject Call button</summary>
        RejectCall,
        /// <summary>Pressed Flash button</summary>
        Flash,
        /// <summary>Pressed Fire Alarm button</summary>
        FireAlarm,
        /// <summary>Pressed Focus button</summary>
        Focus,
        /// <summary>Pressed number pad 0</summary>
        PhoneKey0,
        /// <summary>Pressed number pad 1</summary>
        PhoneKey1,
        /// <summary>Pressed number pad 2</summary>
        PhoneKey2,
        /// <summary>Pressed number pad 3</summary>
        PhoneKey3,
        /// <summary>Pressed number pad 4</summary>
        PhoneKey4,
        /// <summary>Pressed number pad 5</summary>
        PhoneKey5,
        /// <summary>Pressed number pad 6</summary>
        PhoneKey6,
        /// <summary>Pressed number pad 7</summary>
        PhoneKey7,
        /// <summary>Pressed number pad 8</summary>
        PhoneKey8,
        /// <summary>Pressed number pad 9</summary>
        PhoneKey9,
        /// <summary>Pressed number pad *</summary>
        PhoneKeyStar,
        /// <summary>Pressed number pad #</summary>
        PhoneKeyPound,
        /// <summary>Pressed number pad Clear</summary>
        PhoneKeyClear
    }

    /// <summary>
    /// Softphone capabilities sent to the attached devices to optimize their LED behavior
    /// </summary>
    [System.Flags]
    public enum SoftphoneCapabilityFlags
    {
        /// <summary>
        /// These values are combined bitwise and tested with (flags &amp; X) != 0, so each named
        /// capability must keep its own single bit: 1, 2, 4 and 8. With None, every such test is
        /// false. GenericDevice.capabilityFlags stays None until SetSoftphoneCapabilities is
        /// called, so GN8120 then never flashes the mute LED while ringing and never turns a mute
        /// press into RejectCall. All is 0xff, which sets bits 0 through 7. That covers the four
        /// defined flags plus four unused bits; for example, All &amp; RejectIncomingCalls gives 2.
        /// A flag placed above bit 7 would not be part of All.
        /// </summary>
        None                    = 0x0,
        /// <summary>
        /// MicrophoneMute capability.
        /// </summary>
        MicrophoneMute = 1,
        /// <summary>
        /// RejectIncomingCalls capability - Reject incoming call by Mute pressed functionality is allowed 
        /// when the Softphone is in ringing state. In such case the LED for Microphone 
        /// Mute will be set in flashing state during ringing.
        /// </summary>
        RejectIncomingCalls = 1 << 1,
        /// <summary>
        /// HoldResumeCalls capability.
        /// </summary>
        HoldResumeCalls = 1 << 2,
        /// <summary>
        /// LastNumberRedial capability.
        /// </summary>
        LastNumberRedial = 1 << 3,
        /// <summary>
        /// Indicates that all capabilities are supported.
        /// </summary>
        All = 0xff
    }

    /// <summary>
    /// Delegate informing the client of device attach events.
    /// </summary>
    /// <param name="device">Device that was attached to the host.</param>
    /// <remarks>This delegate is called when a compatible device is attached to the host.</remarks>
    public delegate void DeviceAttachedDelegate(IDevice device);

    /// <summary>
    /// Delegate informing the client of device detach events. 
    /// Determine the detached device - find the 
    /// DeviceHandle in the specified IDevice member that matches the detached Device's handle
    /// </summary>
    /// <param name="device">Device that was detached from the host.</param>
    /// <remarks>
    /// <para>This delegate is called when a compatible device is detached from the host.</para>
    /// <para>The device object gets detached but you can detect which device was detached by checking the DeviceHandle in the device objeect provided.</para>
    /// </remarks>
    public delegate void DeviceDetachedDelegate(IDevice device);

    /// <summary>
    /// Delegate to be implemented if Softphone shutdown handling is needed.
    /// Also see <see cref="ValmeRen.DeviceServiceConnector.Connect"/>
    /// </summary>
    /// <param name="serverIsShuttingDown">
    /// True if the service is shutting down, otherwise false.
    /// </param>
    /// <remarks>This delegate is called when the device service shuts down.</remarks>
    public delegate void ShutdownNotificationDelegate(bool serverIsShuttingDown);

    /// <summary>
    /// Delegate for the button event handler.
    /// Also see <see cref="ValmeRen.IDevice.SetButtonEventHandler"/>
    /// </summary>
    /// <param name="device">IDevice that triggered the event e.g. by a button press</param>
    /// <param name="button">ButtonEvent that incurred e.g. HookSwitch, PhoneKey, MicMute, etc.</param>
    /// <param name="value">True or False based on the state.</param>
    /// <remarks>
    /// <para>
    /// A call to the ButtonEventHandler delegate is made by the device when it is actuated and the 
    /// host PC receives the button state event causing the button event.
    /// Typically the Softphone software will set up different event handling delegate methods for each of the device(s)
    /// based on the "who triggered the event" and "which-button" logics.
    /// </para>
    /// </remarks>
    public delegate void ButtonEventHandler(IDevice device, ButtonEvent button, bool value);

    /// <summary>
    /// The delegate for the state event handler.
    /// Also see <see cref="ValmeRen.IDevice.SetStateEventHandler"/>
    /// </summary>
    /// <remarks>
    /// A call to the StateEventHandler delegate is made by the device when its operational value referenced by State changes
    /// and the host PC receives the device's state event causing the IDevice to execute the state event.
    /// Typically the Softphone software will set up different event handling delegate methods for each of the device(s)
    /// based on the "who triggered the event" and "which-state" logics.
    /// </remarks>
    public delegate void StateEventHandler(IDevice device, State state, bool value);

    /// <summary>
    /// Interface for the device objects that extends the support for button events if the types
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// The handle for the device. Each device attached has a unique handle.
        /// </summary>
        int DeviceHandle { get;}

        /// <summary>
        /// Property that returns the device Product ID. 
        /// This is the identification stored in the product itself.
        /// For GN 2100 it is "GN2100".
        /// For GN 8120 it is "GN8120".
        /// </summary>
        string ProductId { get;}

        /// <summary>
        /// Property that returns the Device's Name.
        /// </summary>
        string Name { get;}

        /// <summary>
        /// Property returning the device's audio output name, or an empty string if not supported.
        /// </summary>
        string AudioDeviceName { get;}

        /// <summary>
        /// Property returning the device firmware version.
        /// </summary>
        string FirmwareVersion { get;}

        /// <summary>
        /// Property returning the last microphone mute state set on the device.
        /// </summary>
        bool MicrophoneMuted { get;}

        /// <summary>
        /// Property returning the last ringer state set on the device.
        /// </summary>
        bool Ringing { get;}

        /// <summary>
        /// Property returning the last hook state set on the device.
        /// </summary>
        bool OffHook { get;}

        /// <summary>
        /// Property returning the last on hold state set on the device.
        /// </summary>
        bool OnHold { get;}

        /// <summary>
        /// Property returning true if the device has been locked by this instance.
        /// </summary>
        bool Locked { get;}

        /// <summary>
        /// Property returning the device's hot key number, or an empty string if not supported.
        /// </summary>
        string HotKeyNumber { get;}

        /// <summary>
        /// Method for setting up the <see cref="ValmeRen.ButtonEventHandler"/> delegate method on the device.
        /// </summary>
        /// <param name="buttonEventHandler">Read more about the 
        /// <see cref="ValmeRen.ButtonEventHandler"/> delegate here.</param>
        void SetButtonEventHandler(ButtonEventHandler buttonEventHandler);

        /// <summary>
        /// Method for removing the <see cref="ValmeRen.ButtonEventHandler"/> on the device.
        /// </summary>
        void ClearButtonEventHandler();

        /// <summary>
        /// Method for setting up the <see cref="ValmeRen.StateEventHandler"/> delegate method on the device.
        /// </summary>
        /// <param name="stateEventHandler">Read more about the 
        /// <see cref="ValmeRen.StateEventHandler"/> delegate here.</param>
        void SetStateEventHandler(StateEventHandler stateEventHandler);

        /// <summary>
        /// Method for removing the <see cref="ValmeRen.StateEventHandler"/> on the device.
        /// </summary>
        void ClearStateEventHandler();

        /// <summary>
        /// Method for locking a device object instance.
        /// </summary>
        /// <returns>True if lock was successful.</returns>
        /// <remarks>Parameter with bus syncronized data like LED states cannot be changed if device has been locked
        /// by another instance.</remarks>
        bool Lock();
        
        /// <summary>
        /// Method for releasing the lock of a device object instance.
        /// <see cref="ValmeRen.IDevice.Lock"/>
        /// </summary>
        void Unlock();

        /// <summary>
        /// Method for informing the device to set 'Offhook' indication on or off
        /// </summary>
        /// <param name="offHook">True to turn on Off hook indication, and False
        /// to turn off offhook indication.</param>
        void SetHookState(bool offHook);

        /// <summary>
        /// Method for setting the microphone mute state of the device.
        /// </summary>
        /// <param name="muted">True to mute the microphone, otherwise fals to 
        /// release mute state on a microphone.</param>
        void SetMicrophoneMute(bool muted);

        /// <summary>
        /// Method for informing the device to turn the 'Ringing' indication on or off.
        /// </summary>
        /// <param name="ringing">True to turn on Ringing alert, False to turn off Ringing alert.</param>
        void SetRinger(bool ringing);

        /// <summary>
        /// Method for informing the device to turn the 'Ringing' indication on or off
        /// and to set the caller id.
        /// </summary>
        /// <param name="ringing">True to turn on Ringing alert, False to turn off Ringing alert.</param>
        /// <param name="callerId">Telephone number</param>
        void SetRinger(bool ringing, string callerId);

        /// <summary>
        /// Method for informing the device to set 'on hold' indication on or off.
        /// </summary>
        /// <param name="onHold">True to set on hold indication, otherwise False.</param>
        void SetOnHold(bool onHold);

        /// <summary>
        /// Call set caller Id if device supports it.
        /// </summary>
        /// <param name="callerId">Telephone number</param>
        void SetCallerId(string callerId);

        /// <summary>
        /// Method for checking if the device supports turning the on hold indicator on and off.
        /// If false all calls to <see cref="ValmeRen.IDevice.SetOnHold"/> will fail silently.
        /// </summary>
        /// <returns>True if SetOnHold is supported.</returns>
        bool IsSetOnHoldSupported();

        /// <summary>
        /// Method for checking if the device support transmitting caller id events
        /// </summary>
        /// <returns>True if SetCallerId is supported.</returns>
        bool IsCallerIdSupported();

        /// <summary>
        /// Method to check if state events are supported
        /// </summary>
        /// <returns>True if <see cref="ValmeRen.StateEventHandler"/>
        /// events are supported, else False.</returns>
        bool AreStateEventsSupported();
        
        /// <summary>
        /// Method to close / "free up" the device. 
        /// This is the "standard" way to shut down a device when you're done with it. 
        /// Each device must be opened and closed individually in addition to what is handled from 
        /// from the <see cref="ValmeRen.DeviceServiceConnector"/>  
        /// see - <see cref="ValmeRen.DeviceServiceConnector.Connect"/>) 'Connect' and 
        /// see - <see cref="ValmeRen.DeviceServiceConnector.Disconnect"/>) 'Disconnect' calls.
        /// </summary>
        void Close();
    }/* IDevice */
}
