// Stand-in for the softphone's process, which can't be had here: HeadsetInterface connects only
// while exactly one process named frcom runs, and a Mono program's process name is its assembly's
// name. It runs until it is ended and does nothing else.
using System.Threading;

namespace frcom
{
    static class Program
    {
        static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
