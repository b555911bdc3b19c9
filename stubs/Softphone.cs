// Stand-in for the softphone's remote-control COM server (CC51PracLib), which can't be had here:
// it raises its three events from input lines beginning "softphone" (see StandInInput), once Open
// has been called, and prints each call the program makes on it. After "softphone starting", the
// next Open fails, as it does while the softphone is still starting up.
using System;
using System.Linq;
using Stubs;

namespace CC51PracLib
{
    public delegate void ICC54PRACEvents_newCallEventHandler(string application, int crn, RPC_CALL_INITIATION initiation,
                                                             string number, string name, RPC_CALL_STATE state, RPC_CALL_SEQUENCE sequence);
    public delegate void ICC54PRACEvents_callChangedEventHandler(string application, int crn, int flags, RPC_CALL_STATE state,
                                                                 string number, string name);
    public delegate void ICC54PRACEvents_callRemovedEventHandler(string application, int crn);

    public class CC54PRAC
    {
        private string application;
        private bool starting;

        public event ICC54PRACEvents_newCallEventHandler newCall;
        public event ICC54PRACEvents_callChangedEventHandler callChanged;
        public event ICC54PRACEvents_callRemovedEventHandler callRemoved;

        public CC54PRAC()
        {
            StandInInput.Softphone = Take;
        }

        public ICC54UIApplication Open(string name)
        {
            StandInInput.Print("softphone", "Open", name);
            if (starting)
            {
                starting = false;
                throw new InvalidOperationException("the softphone is still starting up");
            }
            application = name;
            return new UIApplication();
        }

        /// <summary>
        /// Reads "starting", "new CRN offered|dialed NUMBER NAME...", "removed CRN" or "STATE CRN".
        /// </summary>
        private Action Take(string[] words)
        {
            if (words[1] == "starting")
                return () => starting = true;
            if (application == null)
            {
                Console.WriteLine("softphone: not connected");
                return null;
            }
            int crn = int.Parse(words[2]);
            if (words[1] == "new")
            {
                bool offered = words[3] == "offered";
                if (!offered && words[3] != "dialed")
                    throw new FormatException(words[3]);
                string number = words[4], name = string.Join(" ", words.Skip(5));
                return () => newCall?.Invoke(application, crn,
                    offered ? RPC_CALL_INITIATION.CALLINIT_OFFERED : RPC_CALL_INITIATION.CALLINIT_DIALED, number, name,
                    offered ? RPC_CALL_STATE.RPC_CS_OFFERED : RPC_CALL_STATE.RPC_CS_DIALING, RPC_CALL_SEQUENCE.CSEQ_NOSEQ);
            }
            if (words[1] == "removed")
                return () => callRemoved?.Invoke(application, crn);
            var state = (RPC_CALL_STATE)Enum.Parse(typeof(RPC_CALL_STATE), "RPC_CS_" + words[1], true);
            return () => callChanged?.Invoke(application, crn, 0, state, "", "");
        }

        private class UIApplication : ICC54UIApplication
        {
            public void AnswerCall(int crn) { StandInInput.Print("softphone", "AnswerCall", crn); }
            public void HoldCall(int crn) { StandInInput.Print("softphone", "HoldCall", crn); }
            public void RetrieveCall(int crn) { StandInInput.Print("softphone", "RetrieveCall", crn); }
            public void DropCall(int crn) { StandInInput.Print("softphone", "DropCall", crn); }
        }
    }
}
