/// <summary>
/// Parameter IDs passed to Device get/set calls and matched against ParameterEventArgs.parameterId.
/// The bracket notes access and value type. Boolean IDs go through SetParameter(id, bool) or
/// GetBooleanParameter. String IDs go through GetStringParameter. Each value must be distinct and
/// const, because GenericDevice.OnParameterChanged switches on them. Support differs per model, so
/// callers check IsParameterSupported first. Both TEL_FLASH and TEL_VOICE_MAIL are reported as
/// ButtonEvent.Flash.
/// </summary>
static class GNDeviceParameters
{
	/// <summary>[read-only, string] </summary>
	public const int AUDIO_DEVICE_NAME 				= 4;
    			
	/// <summary>[read-only, string] </summary>
	public const int FIRE_ALARM_NUMBER				= 7;
    
	// Led states
	/// <summary>[read-write, boolean] offhook led</summary>
	public const int LED_OFF_HOOK 					= 101;
    
	/// <summary>[read-write, boolean] microphone mute led</summary>
	public const int LED_MICROPHONE_MUTE 			= 102;
    
	/// <summary>[read-write, boolean] hold led</summary>
	public const int LED_HOLD 						= 104;
  
	/// <summary>[read-write, boolean] 2100 on line led</summary>
	public const int LED_ON_LINE 					= 105;
   
	/// <summary>[read-write, boolean] </summary>
	public const int LED_RING						= 107;
    
	/// <summary>[read-write, boolean] offhook button</summary>
	public const int TEL_HOOK_SWITCH 				= 201;
    
	/// <summary>[read-write, boolean] microphone mute button </summary>
	public const int TEL_PHONE_MUTE 				= 202;
    
	/// <summary>[read-write, boolean] redial button</summary>
	public const int TEL_REDIAL 					= 204;
    
	/// <summary>[read-write, boolean] voicemail button</summary>
	public const int TEL_VOICE_MAIL 				= 205;
   
	/// <summary>[read-write, boolean] </summary>
	public const int TEL_FLASH  					= 206;
   
	/// <summary>[read-write, boolean] </summary>
	public const int TEL_REJECT_CALL				= 208;
    
	/// <summary>[read-only, boolean] </summary>
	public const int TEL_ON_LINE 					= 209;
    
	/// <summary>[read-only, boolean] </summary>
	public const int TEL_LINE_BUSY					= 210;
    
	/// <summary>[read-only, boolean] </summary>
	public const int TEL_FOCUS 						= 211;
	
    /// <summary>[read-write, boolean] </summary>
	public const int TEL_RINGER 					= 221;
    
	/// <summary>[read-write, boolean] </summary>
	public const int TEL_OUT_OF_RANGE 				= 222;
    
    // Numeric button presses
	/// <summary>[read-only, boolean] </summary>
	public const int TEL_PHONE_KEY_0 				= 230;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_1 				= 231;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_2 				= 232;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_3 				= 233;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_4 				= 234;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_5 				= 235;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_6 				= 236;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_7 				= 237;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_8 				= 238;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_9 				= 239;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_STAR 			= 240;
	/// <summary>[read-only, boolean] </summary>
    public const int TEL_PHONE_KEY_POUND 			= 241;
    
	/// <summary>[read-only, boolean] </summary>
    public const int BUT_PHONE_KEY_CLEAR 			= 250;
    
    // fire alarm
	/// <summary>[read-only, boolean] </summary>
	public const int FIRE_ALARM  					= 303;
    
    // 8120OC leds
	/// <summary>[read-write, boolean] 8120 offhook led</summary>
	public const int MULTICOLOR_LED_GREEN 			= 2131;
    
	/// <summary>[read-write, boolean] 8120 multiling hold led</summary>
	public const int MULTICOLOR_LED_BLUE 			= 2132;
    
	/// <summary>[read-write, boolean] 8120 conference led</summary>
	public const int MULTICOLOR_LED_WHITE 			= 2133;
	
	/// <summary>[read-write, string] </summary>
	public const int CALLER_ID 						= 4005;

	// UC settings    
	/// <summary>[read-only, boolean] </summary>
	public const int USE_IN_BAND_RINGER			 	= 10000;
}
