using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CC51PracLib;
using log4net;
using Interop.Plantronics;
using Plantronics.UC.SpokesWrapper;
using Timer = System.Timers.Timer;

[assembly: log4net.Config.XmlConfigurator]

namespace HeadsetInterface
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool isNewInstance;
            // The mutex is held for the whole message loop; leaving the using block releases it,
            // so a second copy is refused only while this one runs.
            using (var mutex = new System.Threading.Mutex(initiallyOwned: true, name: "HeadsetInterface", createdNew: out isNewInstance))
            {
                // isNewInstance is false when another process already created a mutex with this
                // name, and then this copy only shows a notice and quits.
                if (isNewInstance)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Blocks until Application.Exit is called, so the mutex stays owned for the
                    // app's whole lifetime.
                    Application.Run(new HeadsetInterfaceApplicationContext());
                }
                else
                {
                    MessageBox.Show("Another instance of the application is already running.");
                }
            }              
        }
    }
   
   
    /// <summary>
    /// This class serves as main execution context
    /// that is a message loop and log sink
    /// </summary>
    public class HeadsetInterfaceApplicationContext : ApplicationContext
    {
        /// <summary>
		/// Contact data.
		/// </summary>
		private class Contact : COMContact, ICOMContact
		{
            private string email;
			private string friendlyName;
			private string homePhone;
			private int id;
			private string mobilePhone;
			private string name;
			private string phone;
			private string sipUri;
			private string workPhone;
			public Contact()
			{
			}
            //! Email address.
            public string Email
            {
                get { return this.email; }
                set { this.email = value; }
            }

            //! Contact's friendly name.
            public string FriendlyName
            {
                get { return this.friendlyName; }
                set { this.friendlyName = value; }
            }

            //! Home phone number.
            public string HomePhone
            {
                get { return this.homePhone; }
                set { this.homePhone = value; }
            }

            //! Id.
            public int Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            //! Mobile phone number.
            public string MobilePhone
            {
                get { return this.mobilePhone; }
                set { this.mobilePhone = value; }
            }

            //! Contact's full name.
            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            //! Phone number.
            public string Phone
            {
                get { return this.phone; }
                set { this.phone = value; }
            }

            //! Sip Uri.
            public string SipUri
            {
                get { return this.sipUri; }
                set { this.sipUri = value; }
            }

            //! Work phone number.
            public string WorkPhone
            {
                get { return this.workPhone; }
                set { this.workPhone = value; }
            }
		}

		/// <summary>
        /// Spokes session name.
        /// </summary>
        private const string SPOKES_SESSIONNAME = "Ivanti Voice";

        /// <summary>
        /// Logging
        /// </summary>
        public static readonly ILog log = LogManager.GetLogger(typeof (Program));
        /// <summary>
        /// Public call counter; no method reads or changes it.
        /// </summary>
        public int NumberOfCalls = 0;

        /// <summary>
        /// System tray icon
        /// </summary>
        private System.Windows.Forms.NotifyIcon trayIcon;

        /// <summary>
        /// List of active call CRNs that we share with Plantronics COM SDK
        /// </summary>
        private List<int> activeCRNs; 

        /// <summary>
        /// Activate remote control on Softphone UI
        /// </summary>
        private static CC54PRAC frcomm = new CC54PRAC();
        /// <summary>
        /// Null until init_frcomm_ui succeeds; the headset handlers call through it, and a null
        /// here ends up in their catch blocks and is logged.
        /// </summary>
        private static ICC54UIApplication frcomm_ui = null;
        /// <summary>
        /// Last known PID of the Frcomm
        /// </summary>
        private int last_frcomm_pid = 0;

        //
        // Plantronics Spokes and COM SDK
        //

        private static Spokes m_spokes;

        /// <summary>
        /// Spokes COM objects are static, so the static device handlers can reach them, and one set
        /// is shared by the whole process.
        /// </summary>
        private static COMSessionManager _sessionManager;
        private static COMSession _session;
        private static ICOMSessionManagerEvents_Event _sessionManagerEvents;
        private static COMDevice _device;
        private static ICOMDeviceListenerEvents_Event _deviceListenerEvents;
        private static COMCallCommand _callCommand;
        private static COMDeviceListener _deviceListener;

        /// <summary>
        /// Captured once when the type is first used; it describes this process, not the softphone.
        /// </summary>
        private static Process currentProcess = Process.GetCurrentProcess();
        private bool m_spokes_connected = false;
        private bool m_spokes_deviceAttached = false;

        // Frcomm UI initialization timer
        private Timer frcomm_init_timer;
        /// <summary>
        /// Null until a trial is started; a timer that stays null gives no trial notices and no
        /// forced exit.
        /// </summary>
        private Timer trial_timer = null;
        private Timer trial_baloon_timer = null;

        /// <summary>
        /// Sets the tray icon, the Spokes session and device, the softphone hooks and the timers going
        /// </summary>
        public HeadsetInterfaceApplicationContext()
        {
            activeCRNs = new List<int>();

            trayIcon = new NotifyIcon()
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = "Headset Interface",
                ContextMenu = new ContextMenu(new MenuItem[] { new MenuItem("Exit", Exit) }),
                Visible = true
            };

            // Plantronics Spokes session, its call events and the active device
            _sessionManager = new COMSessionManager();
            _session = _sessionManager.Register(SPOKES_SESSIONNAME);
            _sessionManagerEvents = (ICOMSessionManagerEvents_Event)_sessionManager;
            _sessionManagerEvents.onDeviceStateChanged += _sessionManagerEvents_onDeviceStateChanged;
            ((ICOMCallEvent_Event)_session).onCallStateChanged += _session_onCallStateChanged;
            _callCommand = _session.GetCallCommand();
            AttachDevice();

            // Softphone call events; its UI remote control is looked for every 5 seconds
            frcomm.newCall += prac_newCall;
            frcomm.callChanged += prac_callChanged;
            frcomm.callRemoved += prac_callRemoved;
            frcomm_init_timer = new Timer(5000);
            frcomm_init_timer.Elapsed += OnFrcommInitTimedEvent;
            frcomm_init_timer.Start();

            // Trial: the app exits once after 30 minutes, with a notice every 5 minutes
            trial_timer = new Timer(30 * 60 * 1000) { AutoReset = false };
            trial_timer.Elapsed += OnTrialTimerElapsed;
            trial_timer.Start();
            trial_baloon_timer = new Timer(5 * 60 * 1000);
            trial_baloon_timer.Elapsed += OnTrialNotificationTimer;
            trial_baloon_timer.Start();
        }

        /// <summary>
        /// Connect to the SoftPhone UI hooks
        /// </summary>
        private void init_frcomm_ui()
        {
            // Looks up the softphone processes by name, once per call.
            var frcomProcesses = Process.GetProcessesByName("frcom");

            // Only an exactly single running copy is accepted; zero or several copies both take
            // the warning path, so a retry happens on the next call.
            if (frcomProcesses.Count() == 1)
            {
                // Reconnects only when the softphone's PID changes, which means it restarted, so
                // calls made on every headset event stay cheap.
                if (frcomProcesses.First().Id != last_frcomm_pid)
                {
                    // The PID is stored only once Open succeeds, so a failed Open is retried on
                    // the next call against the same process.
                    try
                    {
                        log.Info("Init softphone UI remote control...");
                        frcomm_ui = frcomm.Open("Communicator");
                        last_frcomm_pid = frcomProcesses.First().Id;
                        log.Info("Softphone interface initialized");
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat("Error initializing Softphone UI interface: {0}. Keep on retrying...", e.Message);
                    }
                }
            }
            else
                log.Warn("Softphone is not running. Init attempt will be repeated...");

        }

        /// <summary>
        /// OnCallStateChanged called back on receiving the call event from the Plantronics COM SDK.
        /// Hooked to ICOMCallEvent_Event.onCallStateChanged
        /// </summary>
        /// <param name="callEventArgs"></param>
        void _session_onCallStateChanged(COMCallEventArgs callEventArgs)
        {
            // Only hang-up, answer, resume and hold are passed on to the softphone; every other
            // Spokes state is only logged.
            switch (callEventArgs.CallState)
            {
                case CallState.CallState_CallEnded:
                    plantronics_NotOnCall(callEventArgs);
                    break;
                case CallState.CallState_AcceptCall:
                    plantronics_OnCallRinging(callEventArgs);
                    break;
                case CallState.CallState_Resumecall:
                    plantronics_OnCallResume(callEventArgs);
                    break;
                case CallState.CallState_HoldCall:
                    plantronics_OnCallHold(callEventArgs);
                    break;
                case CallState.CallState_TerminateCall:
                    // Terminate is ignored here; a headset hang-up reaches the softphone through
                    // CallState_CallEnded.
                    break;
            }

            log.Debug("Call State Changed: callid=" + callEventArgs.call.Id + " new state=" + callEventArgs.CallState);
        }

        /// <summary>
        /// Hooked to ICOMSessionManagerEvents_Event.onDeviceStateChanged
        /// </summary>
        /// <param name="deviceEventArgs"></param>
        static void _sessionManagerEvents_onDeviceStateChanged(COMStateDeviceEventArgs deviceEventArgs)
        {
            // Any device state change drops the old device reference and looks up the active
            // device again, so a plugged or unplugged headset is picked up.
            DetachDevice();
            AttachDevice();
        }

        /// <summary>
        /// Attach to the active Plantronics device and its device listener
        /// </summary>
        static void AttachDevice()
        {
            try
            {
                // May return null when no headset is connected; the softphone callbacks check
                // _device for null before they send anything to the SDK.
                _device = _session.GetActiveDevice();

                if (_device != null)
                {
                    log.Info("Device attached: " + _device.ProductName + ", Product ID = " + _device.ProductId.ToString("X"));
 
                    _deviceListener = _device.DeviceListener;                                        

                }
                else
                    log.Error("Unable to retrieve active device");

            }
            catch (Exception)
            {
                log.Error("Unable to retrieve/hook to active device");
            }   
        }

        /// <summary>
        /// Release all resources handled by Plantronics COM SDK object model.
        /// </summary>
        static void DetachDevice()
        {
            if (_device != null)
            {
                // Releases the runtime callable wrapper at once, not at garbage collection, so the
                // old device COM reference goes away before the new lookup.
                Marshal.ReleaseComObject(_device);
                _device = null;
            }
        }

        /// <summary>
        /// Trial management to show notification (it can be made invisible or notification balloon disabled)
        /// </summary>
        void OnTrialNotificationTimer(object sender, ElapsedEventArgs e)
        {
            // Timer callbacks run on a thread-pool thread, not on the UI thread.
            trayIcon.ShowBalloonTip(10000, "Headset Interface Trial Version", 
                                    "This is a trial version limited to 30 minutes.", ToolTipIcon.Info);
        }

        /// <summary>
        /// Trial management to stop the app
        /// </summary>
        void OnTrialTimerElapsed(object sender, ElapsedEventArgs e)
        {
            log.Warn("Trial session finished");
            // Reuses the tray Exit handler, so the tray icon is hidden before the message loop
            // ends.
            Exit(sender, e);
        }

        /// <summary>
        /// Try to init frcomm interface 
        /// </summary>
        void OnFrcommInitTimedEvent(object sender, ElapsedEventArgs e)
        {
            init_frcomm_ui();
        }

        /// <summary>
        /// CC54PRAC: descriptions from Zoiper
        /// User defined call action. Most of the call events are received with this callback.
        /// After receiving this call-back the Plantronics COM SDK is notified about answered, resumed or held calls.
        /// </summary>
        /// <param name="application"></param>
        /// <param name="crn"></param>
        /// <param name="flags"></param>
        /// <param name="state"></param>
        /// <param name="number"></param>
        /// <param name="name"></param>
        private void prac_callChanged(string application, int crn, int flags, RPC_CALL_STATE state,
                                        string number, string name)
        {
            try
            {
                switch (state)
                {
                    // Answer the call - resume if on hold; notify SDK about answered call
                    case RPC_CALL_STATE.RPC_CS_CONNECTED:
                        if (_device != null)
                        {
                            // activeCRNs tells a first connect (answered) from a reconnect after
                            // hold (resumed) for the same CRN.
                            if (activeCRNs.IndexOf(crn) == -1)
                            {
                                COMCall call = new COMCall();
                                call.Id = crn;

                                _callCommand.AnsweredCall(call);

                                // Added only after AnsweredCall returns; if it throws, the CRN is
                                // not tracked and the next connect is again sent as an answer.
                                activeCRNs.Add(crn);

                                log.InfoFormat("Softphone answered call CRN={0}", crn);            
                            }
                            else
                            {
                                COMCall call = new COMCall();
                                call.Id = crn;

                                _callCommand.ResumeCall(call);

                                log.InfoFormat("Softphone resumed call CRN={0}", crn);            
                            }
                        }

                        break;
                    case RPC_CALL_STATE.RPC_CS_HELD:
                        if (_device != null)
                        {
                            COMCall call = new COMCall();
                            call.Id = crn;

                            _callCommand.HoldCall(call);
                        }

                        // Logged even when no device is attached and nothing was sent.
                        log.InfoFormat("Softphone put call on hold CRN={0}", crn);            
                        break;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// CC54PRAC, event generated by Softphone
        /// Removed, tell users that the call is finished and free resources associated with it.
        /// This function is called after CC54PRAC::Close(call id) function is called. This is the
        /// last event received for this call. No more events will be received with same call id after this callback
        /// Softphone -> Plantronics
        /// </summary>
        /// <param name="application"></param>
        /// <param name="crn"></param>
        private void prac_callRemoved(string application, int crn)
        {
            try
            {
                if (_device != null)
                {
                    COMCall call = new COMCall();
                    call.Id = crn;

                    _callCommand.TerminateCall(call);           
                }

                // Removed whether or not a device was attached, so the list never keeps a finished
                // CRN; removing a CRN that is not in the list does nothing.
                activeCRNs.Remove(crn);

                log.InfoFormat("Softphone removed call CRN={0}", crn);            
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
         }

        /// <summary>
        /// CC54PRAC callback, Warning: callbacks may be called from backround thread
        /// Warning: always called on new call
        /// </summary>
        /// <param name="application"></param>
        /// <param name="crn"></param>
        /// <param name="initiation"></param>
        private void prac_newCall(string application, int crn, RPC_CALL_INITIATION initiation, 
                                    string number, string name, RPC_CALL_STATE state, RPC_CALL_SEQUENCE sequence)
        {
            // An outgoing call is not added to activeCRNs here; it is added once the softphone
            // reports CONNECTED.
            if (initiation == RPC_CALL_INITIATION.CALLINIT_DIALED)
            {
                log.InfoFormat("Softphone: Outbound call to number={0}", number);

                if (_device != null)
                {
                    COMCall call = new COMCall();
                    call.Id = crn;
                    Contact contact = new Contact();
                    contact.Phone = number;
                    contact.Name = name;

                    _callCommand.OutgoingCall(call, contact, CallAudioRoute.AudioRoute_ToHeadset);
                 }
            }
            else
            {
                // An offered CRN that is already active is skipped, so a repeated notice does not
                // ring the headset a second time.
                if ((initiation == RPC_CALL_INITIATION.CALLINIT_OFFERED) && (activeCRNs.IndexOf(crn) == -1))
                {
                    log.InfoFormat("Sofpthone: Incomming call from number={0}, name={1}", number, name);

                    if (_device != null)
                    {
                        COMCall call = new COMCall();
                        call.Id = crn;
                        Contact contact = new Contact();
                        contact.Phone = number;
                        contact.Name = name;

                        _callCommand.IncomingCall(call, contact, CallRingTone.RingTone_Unknown, CallAudioRoute.AudioRoute_ToHeadset);

                    }
                }
            }
        }

        /// <summary>
        /// Plantronics Spokes / COM SDK, event generated by Spokes 
        /// sent by either Ivanti Voice or call control
        /// Plantronics -> Softphone
        /// </summary>
        /// <param name="callEventArgs"></param>
        private void plantronics_OnCallHold(COMCallEventArgs callEventArgs)
        {
            // Reconnects to the softphone first in case it restarted since the last event.
            init_frcomm_ui();

            try
            {
                // Only events from this app's own session, for calls it tracks, are passed on;
                // events from other Spokes sources are ignored.
                if ((callEventArgs.CallSource == SPOKES_SESSIONNAME) && 
                    (callEventArgs.CallState == CallState.CallState_HoldCall) &&
                    (activeCRNs.IndexOf(callEventArgs.call.Id) != -1)
                    )
                {
                    frcomm_ui.HoldCall(callEventArgs.call.Id);

                    log.InfoFormat("Headset put call on hold CRN={0}", callEventArgs.call.Id);
                }
             }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Plantronics Spokes / COM SDK, event generated by Spokes 
        /// sent by either Ivanti Voice or call control
        /// Plantronics -> Softphone
        /// </summary>
        /// <param name="callEventArgs"></param>
        private void plantronics_NotOnCall(COMCallEventArgs callEventArgs)
        {
            init_frcomm_ui();

            try
            {
                // No activeCRNs check here, so a ringing call that was never answered can also be
                // dropped from the headset.
                if (callEventArgs.CallSource == SPOKES_SESSIONNAME)
                {
                    frcomm_ui.DropCall(callEventArgs.call.Id);                    
                    log.InfoFormat("Softphone drops the call on Spokes event. CRN={0}", callEventArgs.call.Id);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
       }

        /// <summary>
        /// Plantronics Spokes / COM SDK, event generated by Spokes 
        /// sent by either Ivanti Voice or call control
        /// Plantronics -> Softphone
        /// </summary>
        /// <param name="callEventArgs"></param>
        private void plantronics_OnCallResume(COMCallEventArgs callEventArgs)
        {
            init_frcomm_ui();

            try
            {
                // Resume is allowed only for a CRN already in the answered list.
                if ((callEventArgs.CallSource == SPOKES_SESSIONNAME) &&
                    (callEventArgs.CallState == CallState.CallState_Resumecall) &&
                    (activeCRNs.IndexOf(callEventArgs.call.Id) != -1)
                    )
                {
                    log.InfoFormat("Retrieving call from hold on Spokes command, callId={0}", callEventArgs.call.Id);
                    frcomm_ui.RetrieveCall(callEventArgs.call.Id);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Plantronics Spokes / COM SDK, event generated by Spokes 
        /// sent by either Ivanti Voice or call control
        /// Plantronics -> Softphone
        /// </summary>
        /// <param name="callEventArgs"></param>
        private void plantronics_OnCallRinging(COMCallEventArgs callEventArgs)
        {
            init_frcomm_ui();

            try
            {
                // A CRN already in the list is already answered; only new calls are answered, so
                // repeated accept events do nothing.
                if ((callEventArgs.CallSource == SPOKES_SESSIONNAME) &&
                    (callEventArgs.CallState == CallState.CallState_AcceptCall) &&
                    (activeCRNs.IndexOf(callEventArgs.call.Id) == -1)
                    )
                {
                    log.InfoFormat("Spokes: Call on VoIP, callId={0}", callEventArgs.call.Id);

                    frcomm_ui.AnswerCall(callEventArgs.call.Id);

                    log.InfoFormat("Call answered, callId={0}", callEventArgs.call.Id);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("Error {0} in {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Handle system tray Exit event
        /// </summary>
        private void Exit(Object sender, EventArgs e)
        {
            // Hide tray icon, otherwise it will remain shown until user mouses over it
            trayIcon.Visible = false;
            // Application.Exit ends Application.Run in Main, which then releases the
            // single-instance mutex.
            log.Info("Application exits");
            Application.Exit();
        }
    }
}
