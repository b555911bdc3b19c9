/*
 * Declares enums for call state, line type and serial number kind, with explicit values, so int
 * casts map to fixed numbers.
 */
using Interop.Plantronics;

namespace Plantronics.UC.SpokesWrapper
{
    public enum OnCallCallState
    {
        Ringing = 0,
        OnCall = 1,
        Idle = 2,
    }

    public enum Multiline_LineType
    {
        PC = 0,
        Mobile = 1,
        Deskphone = 2
    }


    public enum SerialNumberTypes
    {
        Headset = 0,
        Base = 1,
    }

    /// <summary>
    /// Has the same names and values as OnCallCallState, so an int cast converts one to the other.
    /// </summary>
    public enum MobileCallState
    {
        Ringing = 0,
        OnCall = 1,
        Idle = 2,
    }
}
