/*
 * Declares a logging contract that takes a method name and a message.
 */
namespace Plantronics.UC.SpokesWrapper
{
    public interface DebugLogger
    {
        void DebugPrint(string methodname, string str);
    }
}
