// Stand-in input for the softphone and headset stand-ins beside this file, whose hosts can't be had
// here: ONE background thread reads the program's standard input and hands each line beginning
// "softphone" to the softphone stand-in, each beginning "headset" to the headset's, which raise
// their events from it. Each call the program makes on a stand-in is printed as one line.
using System;
using System.Linq;
using System.Threading;

namespace Stubs
{
    public static class StandInInput
    {
        internal static Func<string[], Action> Softphone, Headset;

        static StandInInput()
        {
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    Take(line);
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads one input line into a stand-in's event and raises it. A line that can't be read,
        /// and an exception thrown by the program's handler, are printed as one line, as a COM event
        /// source gets an error code back and goes on.
        /// </summary>
        public static void Take(string line)
        {
            Action raise;
            try
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                raise = (words[0] == "softphone" ? Softphone : words[0] == "headset" ? Headset : null)(words);
            }
            catch (Exception)
            {
                Console.WriteLine("cannot read: " + line);
                return;
            }
            try
            {
                raise?.Invoke();
            }
            catch (Exception e)
            {
                Console.WriteLine("handler error: " + e.Message);
            }
        }

        internal static void Print(string word, string method, params object[] args)
        {
            Console.WriteLine(string.Join(" ", new object[] { word, method }.Concat(args)));
        }
    }
}
