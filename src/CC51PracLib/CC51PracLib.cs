/*
 * Declares the softphone call enums and the UI remote-control interface that the headset bridge
 * uses. Call events arrive tagged with these values, and the ICC54UIApplication methods are called
 * with a call reference number to answer, hold, retrieve or drop a call.
 */
using System;
using System.Runtime.InteropServices;

namespace CC51PracLib
{
    [TypeIdentifier("948f1449-90b3-495f-bae2-af51e10282ce", "CC51PracLib.RPC_CALL_INITIATION")]
    public enum RPC_CALL_INITIATION
    {
        CALLINIT_OFFERED,
        CALLINIT_DIALED
    }

    [TypeIdentifier("948f1449-90b3-495f-bae2-af51e10282ce", "CC51PracLib.RPC_CALL_SEQUENCE")]
    public enum RPC_CALL_SEQUENCE
    {
        CSEQ_CONTINUES,
        CSEQ_LAST,
        CSEQ_NOSEQ
    }

    /// <summary>
    /// Counting from RPC_CS_IDLE at zero, RPC_CS_CONNECTED is 5 and RPC_CS_HELD is 6; these are the
    /// only two states the callChanged handler acts on.
    /// </summary>
    [TypeIdentifier("948f1449-90b3-495f-bae2-af51e10282ce", "CC51PracLib.RPC_CALL_STATE")]
    public enum RPC_CALL_STATE
    {
        RPC_CS_IDLE,
        RPC_CS_OFFERED,
        RPC_CS_ACCEPTED,
        RPC_CS_DIALING,
        RPC_CS_ALERTED,
        RPC_CS_CONNECTED,
        RPC_CS_HELD,
        RPC_CS_DISCONNECTED,
        _RPC_CS_MAX
    }

    [ComImport, TypeIdentifier, Guid("F8E3A9A0-3491-444C-BE8F-B6D717FF683E")]
    public interface ICC54UIApplication
    {
        [DispId(2)]
        void AnswerCall([In] int crn);
        [DispId(3)]
        void HoldCall([In] int crn);
        [DispId(4)]
        void RetrieveCall([In] int crn);
        [DispId(5)]
        void DropCall([In] int crn);
    }
}
