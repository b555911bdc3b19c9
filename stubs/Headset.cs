// Stand-in for the Plantronics Spokes runtime and its headset (Interop.Plantronics COM SDK), which
// can't be had here: it raises its events from input lines beginning "headset" (see StandInInput)
// and prints each call the program makes on it. No headset is plugged in at start.
using System;
using System.Linq;
using Stubs;

namespace Interop.Plantronics
{
    public interface ICOMContact
    {
        string Email { get; set; }
        string FriendlyName { get; set; }
        string HomePhone { get; set; }
        int Id { get; set; }
        string MobilePhone { get; set; }
        string Name { get; set; }
        string Phone { get; set; }
        string SipUri { get; set; }
        string WorkPhone { get; set; }
    }

    public interface COMContact : ICOMContact
    {
    }

    public class COMCall
    {
        public int Id { get; set; }
    }

    public class COMCallEventArgs
    {
        public CallState CallState { get; set; }
        public COMCall call { get; set; }
        public string CallSource { get; set; }
    }

    public class COMStateDeviceEventArgs
    {
    }

    public class COMDeviceListener
    {
    }

    public interface ICOMDeviceListenerEvents_Event
    {
    }

    public class COMDevice
    {
        public string ProductName { get; set; }
        public int ProductId { get; set; }
        public COMDeviceListener DeviceListener { get; } = new COMDeviceListener();
    }

    public delegate void ICOMSessionManagerEvents_onDeviceStateChangedEventHandler(COMStateDeviceEventArgs deviceEventArgs);

    public interface ICOMSessionManagerEvents_Event
    {
        event ICOMSessionManagerEvents_onDeviceStateChangedEventHandler onDeviceStateChanged;
    }

    public delegate void ICOMCallEvent_onCallStateChangedEventHandler(COMCallEventArgs callEventArgs);

    public interface ICOMCallEvent_Event
    {
        event ICOMCallEvent_onCallStateChangedEventHandler onCallStateChanged;
    }

    public class COMSessionManager : ICOMSessionManagerEvents_Event
    {
        private COMSession session;

        public event ICOMSessionManagerEvents_onDeviceStateChangedEventHandler onDeviceStateChanged;

        public COMSessionManager()
        {
            StandInInput.Headset = Take;
        }

        public COMSession Register(string name)
        {
            StandInInput.Print("headset", "Register", name);
            return session = new COMSession(name);
        }

        /// <summary>
        /// Reads "plug PRODUCTID(hex) PRODUCTNAME...", "unplug" or "STATE CALLID [SOURCE...]".
        /// </summary>
        private Action Take(string[] words)
        {
            if (words[1] == "plug" || words[1] == "unplug")
            {
                COMDevice device = words[1] == "unplug" ? null : new COMDevice
                {
                    ProductId = Convert.ToInt32(words[2], 16),
                    ProductName = string.Join(" ", words.Skip(3))
                };
                return () =>
                {
                    session.device = device;
                    onDeviceStateChanged?.Invoke(new COMStateDeviceEventArgs());
                };
            }
            var args = new COMCallEventArgs
            {
                CallState = (CallState)Enum.Parse(typeof(CallState), "CallState_" + words[1], true),
                call = new COMCall { Id = int.Parse(words[2]) },
                CallSource = words.Length > 3 ? string.Join(" ", words.Skip(3)) : session.name
            };
            return () => session.Raise(args);
        }
    }

    public class COMSession : ICOMCallEvent_Event
    {
        internal readonly string name;
        internal COMDevice device;

        public event ICOMCallEvent_onCallStateChangedEventHandler onCallStateChanged;

        internal COMSession(string name)
        {
            this.name = name;
        }

        public COMDevice GetActiveDevice()
        {
            StandInInput.Print("headset", "GetActiveDevice");
            return device;
        }

        public COMCallCommand GetCallCommand()
        {
            StandInInput.Print("headset", "GetCallCommand");
            return new COMCallCommand();
        }

        internal void Raise(COMCallEventArgs args)
        {
            onCallStateChanged?.Invoke(args);
        }
    }

    public class COMCallCommand
    {
        public void IncomingCall(COMCall call, ICOMContact contact, CallRingTone ringTone, CallAudioRoute audioRoute)
        {
            StandInInput.Print("headset", "IncomingCall", call.Id, contact.Phone, contact.Name, ringTone, audioRoute);
        }

        public void OutgoingCall(COMCall call, ICOMContact contact, CallAudioRoute audioRoute)
        {
            StandInInput.Print("headset", "OutgoingCall", call.Id, contact.Phone, contact.Name, audioRoute);
        }

        public void AnsweredCall(COMCall call) { StandInInput.Print("headset", "AnsweredCall", call.Id); }
        public void HoldCall(COMCall call) { StandInInput.Print("headset", "HoldCall", call.Id); }
        public void ResumeCall(COMCall call) { StandInInput.Print("headset", "ResumeCall", call.Id); }
        public void TerminateCall(COMCall call) { StandInInput.Print("headset", "TerminateCall", call.Id); }
    }
}
