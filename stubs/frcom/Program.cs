// Stand-in for the softphone's process, which can't be had here: HeadsetInterface connects only
// while exactly one process named frcom runs (under Mono, the native frcom that frcom.csproj
// bundles). It runs until it is ended and does nothing else.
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
