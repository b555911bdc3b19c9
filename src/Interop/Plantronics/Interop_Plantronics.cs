/*
 * Mirrors the Plantronics COM SDK enumerations that the headset bridge passes to the SDK or reads
 * from it. Each TypeIdentifier attribute gives an enum a scope GUID and type name, so the runtime
 * can treat it as equivalent to a same-named type with that identity. Members without an explicit
 * value count up from the previous member, starting at zero.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.Plantronics
{
    /// <summary>
    /// Both outgoing and incoming calls reported to the SDK pass AudioRoute_ToHeadset, which is
    /// value 0.
    /// </summary>
    [Guid("B012B82E-FAC9-4130-83B9-4792C266E39C"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.CallAudioRoute")]
    public enum CallAudioRoute
    {
        AudioRoute_ToHeadset,
        AudioRoute_ToSpeaker
    }

    /// <summary>
    /// Call-state events from the SDK are switched on this enum. CallState_CallEnded (8) makes the
    /// softphone drop the call, AcceptCall (1) answers it, HoldCall (3) holds it and Resumecall (4)
    /// retrieves it. TerminateCall (2) and every other value are only logged.
    /// </summary>
    [Guid("EA5CF474-7B60-3C13-B8DE-4D171CD24DE7"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.CallState")]
    public enum CallState
    {
        CallState_Unknown,
        CallState_AcceptCall,
        CallState_TerminateCall,
        CallState_HoldCall,
        CallState_Resumecall,
        CallState_Flash,
        CallState_CallInProgress,
        CallState_CallRinging,
        CallState_CallEnded,
        CallState_TransferToHeadSet,
        CallState_TransferToSpeaker,
        CallState_MuteON,
        CallState_MuteOFF,
        CallState_MobileCallRinging,
        CallState_MobileCallInProgress,
        CallState_MobileCallEnded,
        CallState_Don,
        CallState_Doff,
        CallState_CallIdle,
        CallState_Play,
        CallState_Pause,
        CallState_Stop,
        CallState_DTMFKey,
        CallState_RejectCall,
        CallState_Hook,
        CallState_HookIdle,
        CallState_HookDocked,
        CallState_HookUndocked,
        CallState_BaseEvent,
        CallState_AnsweredAndEnded,
        CallState_UnansweredAndEnded,
        CallState_DeviceChange,
        CallState_DeviceArrived,
        CallState_MakeCall
    }


    /// <summary>
    /// RingTone_Unknown is the only member, so it is the value incoming calls pass to the SDK; its
    /// value is zero.
    /// </summary>
    [TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.CallRingTone"), Guid("7FE9141C-95BC-4C47-A08A-D2A7E71175BF")]
    public enum CallRingTone
    {
        RingTone_Unknown
    }

    /// <summary>
    /// ATDStateChange_Unknown is -1, so the default value zero is ATDStateChange_MobileCallEnded
    /// rather than Unknown.
    /// </summary>
    [TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.DeviceATDStateChange"), Guid("9D0D58DD-69AD-3F6B-94EB-273513D82603")]
    public enum DeviceATDStateChange
    {
        ATDStateChange_Unknown = -1,
        ATDStateChange_MobileCallEnded = 0,
        ATDStateChange_MobileInComing = 1,
        ATDStateChange_MobileOutGoing = 2,
        ATDStateChange_MobileOnCall = 3,
        ATDStateChange_PstnInComingCallRingOn = 4,
        ATDStateChange_PstnInComingCallRingOff = 5,
        ATDStateChange_DeskphoneHeadset = 6,
        ATDStateChange_MobileCallerID = 7
    }


    /// <summary>
    /// The explicit 17 on PstnInComingCallRingOn equals what counting would give, because
    /// MobileLinkDown is already 16. Numbering then carries on from there and ends with
    /// DeskphoneHeadset at 31.
    /// </summary>
    [TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.BaseEventTypeExt"), Guid("A054EC9C-52AE-37E9-9A07-A26421396B7A")]
    public enum BaseEventTypeExt
    {
        BaseEventTypeExt_Unknown,
        BaseEventTypeExt_FeatureMask,
        BaseEventTypeExt_Password,
        BaseEventTypeExt_RFPowerMode,
        BaseEventTypeExt_RFLinkType,
        BaseEventTypeExt_VoipTalk,
        BaseEventTypeExt_PstnTalk,
        BaseEventTypeExt_MobileTalk,
        BaseEventTypeExt_VoipTalkHeld,
        BaseEventTypeExt_PstnTalkHeld,
        BaseEventTypeExt_MobileTalkHeld,
        BaseEventTypeExt_PstnLinkEstablished,
        BaseEventTypeExt_PstnLinkDown,
        BaseEventTypeExt_VoipLinkEstablished,
        BaseEventTypeExt_VoipLinkDown,
        BaseEventTypeExt_MobileLinkEstablished,
        BaseEventTypeExt_MobileLinkDown,
        BaseEventTypeExt_PstnInComingCallRingOn = 17,
        BaseEventTypeExt_PstnInComingCallRingOff,
        BaseEventTypeExt_InterfaceStateChange,
        BaseEventTypeExt_PstnTalkAndVoipTalkHeld,
        BaseEventTypeExt_PstnTalkAndMobileTalkHeld,
        BaseEventTypeExt_VoipTalkAndMobileTalkHeld,
        BaseEventTypeExt_PstnTalkAndSubscribeHeld,
        BaseEventTypeExt_Subscribe,
        BaseEventTypeExt_SubscribeHeld,
        BaseEventTypeExt_DialPad,
        BaseEventTypeExt_BTAudioLocation,
        BaseEventTypeExt_VoipTalkAndSubscribeHeld,
        BaseEventTypeExt_MobileTalkAndSubscribeHeld,
        BaseEventTypeExt_SerialNumber,
        BaseEventTypeExt_DeskphoneHeadset
    }

    /// <summary>
    /// Values run from 1 to 9 and no member is zero, so a default-initialized COMCustomData matches
    /// no named value.
    /// </summary>
    [Guid("DB6A5ED2-4A0A-495F-8F24-6B9F1A12EB60"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.COMCustomData")]
    public enum COMCustomData
    {
        Custom_Data_Password = 1,
        Custom_Data_Feature_Lock = 2,
        Custom_Data_Raw = 3,
        Custom_Data_Raw_Input = 4,
        Custom_Data_Raw_Output = 5,
        Custom_Data_Communication_Test = 6,
        Custom_Data_Headset_Serial_Number = 7,
        Custom_Data_Base_Serial_Number = 8,
        Custom_Data_Raw_HID_Pipe_Data = 9
    }

    /// <summary>
    /// Event types run from 0 to 6, with DeviceEventType_Unknown at zero. Headset, base and ATD
    /// each get a button-press value followed by a state-change value.
    /// </summary>
    [Guid("870689EC-3BD8-33FE-924D-77841FF30ACA"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.COMDeviceEventType")]
    public enum COMDeviceEventType
    {
        DeviceEventType_Unknown,
        DeviceEventType_HeadsetButtonPressed,
        DeviceEventType_HeadsetStateChanged,
        DeviceEventType_BaseButtonPressed,
        DeviceEventType_BaseStateChanged,
        DeviceEventType_ATDButtonPressed,
        DeviceEventType_ATDStateChanged
    }

    /// <summary>
    /// Numbering starts at 1, so DeviceType_Base is 1, DeviceType_Headset is 2, and zero is not a
    /// named device type.
    /// </summary>
    [Guid("CE612259-71B0-3576-ABF1-6760D6CE93AE"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.COMDeviceType")]
    public enum COMDeviceType
    {
        DeviceType_Base = 1,
        DeviceType_Headset
    }

    /// <summary>
    /// LineType_PSTN is 0, LineType_VOIP is 1 and LineType_Mobile is 2.
    /// </summary>
    [Guid("90D3F534-A4BD-4893-B559-490155FC0ADA"), TypeIdentifier("69ED1B66-6D98-4C42-858E-7D8CB2728AB7", "Interop.Plantronics.COMLineType")]
    public enum COMLineType
    {
        LineType_PSTN,
        LineType_VOIP,
        LineType_Mobile
    }


}
