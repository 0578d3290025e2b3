// Example UC server host: does the server's part for JabraComObject, calling it from commands
// typed or piped on standard input, with the stand-in device service playing the headsets.
using System;
using System.Collections.Generic;
using JabraComComponent;
using JabraDeviceAPI;
using ValmeRen;

namespace UCServerHost
{
    /// <summary>
    /// Reads commands from standard input one line at a time, splits each into words and hands them
    /// to Run. Run either calls the shared JabraComObject as the UC server would, or drives
    /// JabraDeviceService directly to attach, detach and press headsets. Handlers registered at
    /// start print every attached, detached, button, state and shutdown event. Main and Run share
    /// the connected flag, so Main disconnects at end of input only when the most recent successful
    /// connect was not followed by a disconnect. A failing command prints an error and the loop
    /// goes on to the next line.
    /// </summary>
    class Program
    {
        /// <summary>
        /// One instance serves every command and event handler, so state set by one command, such
        /// as a connect or a listen, is seen by the commands after it.
        /// </summary>
        static readonly JabraComObject com = new JabraComObject();
        /// <summary>
        /// Set only after JabraConnect returns, so a connect that throws leaves the flag unchanged.
        /// </summary>
        static bool connected;

        static void Main()
        {
            // Handlers are attached before the first command is read, so events raised as soon as
            // a connect runs are already printed.
            com.AttachedEvent += device =>
                Console.WriteLine("attached: {0} ({1})", com.GetName(device), com.GetDeviceHandle(device));
            com.DetachedEvent += device =>
                Console.WriteLine("detached: {0} ({1})", com.GetName(device), com.GetDeviceHandle(device));
            // The raw button and state numbers are cast to the enums only so that the output shows
            // their names.
            com.ButtonEvent += (device, button, value) =>
                Console.WriteLine("button: {0} {1}", (JabraButtonEvent)button, value);
            com.StateEvent += (device, state, value) =>
                Console.WriteLine("state: {0} {1}", (State)state, value);
            com.ShutdownEvent += serverIsShuttingDown =>
                Console.WriteLine("shutdown: {0}", serverIsShuttingDown);

            string line;
            // Trim applies only to the quit check: "  quit " ends the loop, but "quit now" reaches
            // Run and fails as an unknown command.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // RemoveEmptyEntries treats any run of spaces and tabs as one separator, so a
                // blank or whitespace-only line yields zero words and is skipped.
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    // words[0] always exists here because empty lines never reach the try block.
                    Console.WriteLine("error: {0}: {1}", words[0], e.Message);
                }
            }
            if (connected)
                com.JabraDisconnect();
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "connect":
                    // Passes true unless the second word is exactly "nostart": "connect" and
                    // "connect x" give true, "connect nostart" gives false.
                    com.JabraConnect(words.Length < 2 || words[1] != "nostart");
                    connected = true;
                    break;

                case "disconnect":
                    com.JabraDisconnect();
                    connected = false;
                    break;

                case "versions":
                    Console.WriteLine("api {0}, device service {1}", com.GetApiVersion(), com.GetDeviceServiceVersion());
                    break;

                case "available":
                    com.SetSoftphoneAvailable(OnOff(words, 1));
                    break;

                case "reject":
                    if (OnOff(words, 1))
                        com.SetRejectIncomingCalls();
                    else
                        com.ResetRejectIncomingCalls();
                    break;

                case "devices":
                    // The count is read once, and each index from 0 to count minus 1 is then
                    // queried.
                    int count = com.GetNumberOfAvailableDevices();
                    Console.WriteLine("{0} devices", count);
                    for (int i = 0; i < count; i++)
                    {
                        object d = com.GetAvailableDevice(i);
                        Console.WriteLine(
                            "{0}: handle {1}, {2}, product {3}, firmware {4}, audio '{5}', hot key '{6}', " +
                            "off hook {7}, ringing {8}, caller id {9}, hold {10}",
                            i, com.GetDeviceHandle(d), com.GetName(d), com.GetProductId(d), com.GetFirmwareVersion(d),
                            com.GetAudioDeviceName(d), com.GetHotKeyNumber(d), com.GetOffHookState(d),
                            com.GetRinging(d), com.IsCallerIdSupported(d), com.IsSetOnHoldSupported(d));
                    }
                    break;

                case "listen":
                    object device = Device(words);
                    if (OnOff(words, 2))
                    {
                        com.SetButtonEventHandler(device);
                        com.SetStateEventHandler(device);
                    }
                    else
                    {
                        com.ClearButtonEventHandler(device);
                        com.ClearStateEventHandler(device);
                    }
                    break;

                case "hook":
                    com.SetHookState(Device(words), OnOff(words, 2));
                    break;

                case "mute":
                    com.SetMicrophoneMute(Device(words), OnOff(words, 2));
                    break;

                case "hold":
                    com.SetOnHold(Device(words), OnOff(words, 2));
                    break;

                case "ring":
                    // With a fourth word, as in "ring 0 on tone", the ringer is set on the list
                    // element and that word is passed along, and any later words are ignored.
                    // Otherwise the two-argument call on the device object is used.
                    if (words.Length > 3)
                        com.GetAvailableDevices()[Index(words)].SetRinger(OnOff(words, 2), words[3]);
                    else
                        com.SetRinger(Device(words), OnOff(words, 2));
                    break;

                case "lock":
                    Console.WriteLine("locked: {0}", com.Lock(Device(words)));
                    break;

                case "unlock":
                    com.Unlock(Device(words));
                    break;

                case "close":
                    com.GetAvailableDevices()[Index(words)].Close();
                    break;

                case "attach":
                    // Words from the fifth onward must be id=value pairs. "5=true 7=abc" gives {5:
                    // true, 7: "abc"}. A repeated id keeps the later value, "a=b=c" is rejected,
                    // and a non-numeric id fails in int.Parse.
                    Dictionary<int, object> parameters = new Dictionary<int, object>();
                    for (int i = 4; i < words.Length; i++)
                    {
                        string[] pair = words[i].Split('=');
                        if (pair.Length != 2)
                            throw new ArgumentException("expected parameterId=value, not " + words[i]);
                        parameters[int.Parse(pair[0])] = Value(pair[1]);
                    }
                    int handle = JabraDeviceService.AttachDevice(Arg(words, 1), Arg(words, 2), Arg(words, 3), parameters);
                    Console.WriteLine("handle {0}", handle);
                    break;

                case "press":
                    // The last argument is true unless a fifth word "rel" is given.
                    JabraDeviceService.GetHeadset(int.Parse(Arg(words, 1))).SendParameterEvent(
                        int.Parse(Arg(words, 2)), Value(Arg(words, 3)), words.Length < 5 || words[4] != "rel");
                    break;

                case "detach":
                    JabraDeviceService.DetachDevice(int.Parse(Arg(words, 1)));
                    break;

                case "shutdown":
                    JabraDeviceService.ShutDown();
                    break;

                case "show":
                    // Lists each parameter of the headset with its current value and how many
                    // times it was set, then the service-wide softphone flag.
                    Headset headset = JabraDeviceService.GetHeadset(int.Parse(Arg(words, 1)));
                    Console.WriteLine("{0} ({1}), {2} open", headset.ProductName, headset.Handle, headset.OpenDeviceCount);
                    foreach (int id in headset.ParameterIds)
                        Console.WriteLine("  {0} = {1}, set {2} times", id, headset.GetValue(id), headset.GetSetCount(id));
                    Console.WriteLine("softphone available: {0}", JabraDeviceService.SoftphoneAvailable);
                    break;

                default:
                    throw new ArgumentException("unknown command");
            }
        }

        /// <summary>
        /// Turns a short command into an ArgumentException that names the missing position, instead
        /// of an index error.
        /// </summary>
        static string Arg(string[] words, int index)
        {
            if (index >= words.Length)
                throw new ArgumentException("missing argument " + index);
            return words[index];
        }

        /// <summary>
        /// Checks the index against the current device count, so "close 3" with two devices reports
        /// "no device 3 of 2".
        /// </summary>
        static int Index(string[] words)
        {
            int index = int.Parse(Arg(words, 1));
            int count = com.GetNumberOfAvailableDevices();
            if (index < 0 || index >= count)
                throw new ArgumentException("no device " + index + " of " + count);
            return index;
        }

        static object Device(string[] words)
        {
            return com.GetAvailableDevice(Index(words));
        }

        /// <summary>
        /// The match is case-sensitive: "On" or "1" is rejected.
        /// </summary>
        static bool OnOff(string[] words, int index)
        {
            string word = Arg(words, index);
            if (word != "on" && word != "off")
                throw new ArgumentException("expected on or off, not " + word);
            return word == "on";
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "False" in any case. Every other text, including "1",
        /// stays a string.
        /// </summary>
        static object Value(string text)
        {
            bool value;
            if (bool.TryParse(text, out value))
                return value;
            return text;
        }
    }
}
