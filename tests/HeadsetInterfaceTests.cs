using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HeadsetInterface;
using log4net;
using log4net.Appender;
using log4net.Config;
using Stubs;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace HeadsetInterface.Tests
{
    /// <summary>
    /// One program for the whole run, as Main starts it: its softphone and Spokes objects are
    /// static, and under Mono a headset once attached can't be detached.
    /// </summary>
    public class RunningProgram : IDisposable
    {
        /// <summary>
        /// Never cleared, so every count taken from it covers the whole run, not just one test.
        /// </summary>
        public readonly MemoryAppender Log = new MemoryAppender();
        public readonly StringWriter Output = new StringWriter();
        public HeadsetInterfaceApplicationContext Context;
        public readonly Thread Loop;

        public RunningProgram()
        {
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(HeadsetInterfaceApplicationContext).Assembly), Log);
            Console.SetOut(TextWriter.Synchronized(Output));
            var created = new ManualResetEvent(false);
            // A separate thread keeps Application.Run from blocking the tests; it must be STA for
            // Windows Forms and a background thread so it can't keep the test process alive.
            Loop = new Thread(() =>
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Context = new HeadsetInterfaceApplicationContext();
                // Set before Run, so the constructor waits only for the context to exist; after 30
                // s it goes on anyway and Context may still be null.
                created.Set();
                Application.Run(Context);
            }) { IsBackground = true };
            Loop.SetApartmentState(ApartmentState.STA);
            Loop.Start();
            created.WaitOne(30000);
        }

        public void Dispose()
        {
            foreach (var frcom in Process.GetProcessesByName("frcom"))
                frcom.Kill();
        }
    }

    /// <summary>
    /// Runs the tests in the order they are written: the program's links are made once, never undone.
    /// </summary>
    public class InWrittenOrder : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            // Sorts by each test method's metadata token, taken to rise in the order the methods
            // are declared.
            return testCases.OrderBy(c => ((IReflectionMethodInfo)c.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }

    [TestCaseOrderer("HeadsetInterface.Tests.InWrittenOrder", "HeadsetInterface.Tests")]
    public class HeadsetInterfaceTests : IClassFixture<RunningProgram>
    {
        private readonly RunningProgram program;

        public HeadsetInterfaceTests(RunningProgram program)
        {
            this.program = program;
        }

        /// <summary>
        /// A misspelled name gives a null FieldInfo and so a NullReferenceException.
        /// </summary>
        private object Field(string name)
        {
            return typeof(HeadsetInterfaceApplicationContext).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
                                                             .GetValue(program.Context);
        }

        /// <summary>
        /// Types one input line and gives back what the stand-ins print meanwhile.
        /// </summary>
        private string Send(string line)
        {
            // Take raises the event on this thread, so the handler is done when it returns; the
            // text after this offset is what was printed meanwhile, including anything from other
            // threads.
            int start = program.Output.ToString().Length;
            StandInInput.Take(line);
            return program.Output.ToString().Substring(start);
        }

        private int Logged(string message)
        {
            return program.Log.GetEvents().Count(e => e.RenderedMessage == message);
        }

        private Process StartSoftphone()
        {
            var frcom = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "frcom")) { UseShellExecute = false });
            // Polls every 50 ms until a lookup by the name frcom lists the new process, so the
            // next headset event can see it.
            while (!Process.GetProcessesByName("frcom").Any(p => p.Id == frcom.Id))
                Thread.Sleep(50);
            // Each headset event first looks for the softphone
            Send("headset HoldCall 0");
            return frcom;
        }

        private static void Stop(Process frcom)
        {
            frcom.Kill();
            // Waiting for exit keeps the killed process from still being listed when the next
            // event looks for a softphone.
            frcom.WaitForExit();
        }

        private void WithSoftphone(Action job)
        {
            var frcom = StartSoftphone();
            try
            {
                job();
            }
            finally
            {
                // Runs even when an assertion fails, so no frcom is left to count as a second
                // softphone in a later test.
                Stop(frcom);
            }
        }

        [Fact]
        public void StartRunsUntilTrayExit()
        {
            var trayIcon = (NotifyIcon)Field("trayIcon");
            Assert.True(trayIcon.Visible);
            // Join timing out shows the message loop is still running.
            Assert.False(program.Loop.Join(1000));

            // Ends Application.Run; later tests raise events through Send on the test thread and
            // don't need that loop.
            trayIcon.ContextMenu.MenuItems.Cast<MenuItem>().Single(i => i.Text == "Exit").PerformClick();

            Assert.True(program.Loop.Join(10000));
            Assert.False(trayIcon.Visible);
            Assert.Equal(1, Logged("Application exits"));
        }

        [Fact]
        public void HeadsetEventWhileNoSoftphoneRunsIsLoggedAsError()
        {
            // Taken first, so the check below counts only the error from this one event.
            int errors = program.Log.GetEvents().Count(e => e.Level == log4net.Core.Level.Error);

            Assert.DoesNotContain("softphone", Send("headset AcceptCall 5"));

            Assert.Equal(errors + 1, program.Log.GetEvents().Count(e => e.Level == log4net.Core.Level.Error));
        }

        [Fact]
        public void SoftphoneLinkIsMadeOncePerFrcomProcess()
        {
            const string notRunning = "Softphone is not running. Init attempt will be repeated...";
            int warnings = Logged(notRunning);
            // No frcom exists yet, so this event finds no softphone.
            Send("headset HoldCall 0");
            Assert.True(Logged(notRunning) > warnings);

            // The first Open fails while the softphone starts up; it is tried again on the next event
            Send("softphone starting");
            var first = StartSoftphone();
            // The exact counts here and below hold only because no earlier test linked a
            // softphone; StartSoftphone's own headset event made this failed attempt.
            Assert.Equal(1, Logged("Error initializing Softphone UI interface: the softphone is still starting up. Keep on retrying..."));
            Send("headset HoldCall 0");
            Assert.Equal(1, Logged("Softphone interface initialized"));
            Send("headset HoldCall 0");
            Assert.Equal(1, Logged("Softphone interface initialized"));

            warnings = Logged(notRunning);
            // With two frcom processes running, the softphone is reported as not running.
            var second = StartSoftphone();
            Assert.True(Logged(notRunning) > warnings);

            Stop(first);
            Send("headset HoldCall 0");
            // The process left is a different one, so a second link is made.
            Assert.Equal(2, Logged("Softphone interface initialized"));
            Stop(second);
        }

        [Fact]
        public void NothingIsSentToHeadsetWhileNoneIsPlugged()
        {
            WithSoftphone(() =>
            {
                // The softphone is linked, but no headset is plugged until the next test.
                Assert.DoesNotContain("headset", Send("softphone new 1 offered 0611223344 Alice"));
                Assert.DoesNotContain("headset", Send("softphone new 2 dialed 0622 Bob"));
                Assert.DoesNotContain("headset", Send("softphone connected 1"));
                Assert.DoesNotContain("headset", Send("softphone held 1"));
                Assert.DoesNotContain("headset", Send("softphone removed 1"));
            });
        }

        [Fact]
        public void HeadsetLinkAttachesPluggedHeadset()
        {
            // Logged once at startup, when no headset was active.
            Assert.Equal(1, Logged("Unable to retrieve active device"));

            // The product id is read as hex: 0x4321 is 17185, logged back as 4321.
            Send("headset plug 4321 Test Headset");

            Assert.Equal(1, Logged("Device attached: Test Headset, Product ID = 4321"));
        }

        [Fact]
        public void SoftphoneCallsArePassedToHeadset()
        {
            WithSoftphone(() =>
            {
                Send("headset plug 4321 Test Headset");
                Assert.Contains("headset IncomingCall 7 0611223344 Alice RingTone_Unknown AudioRoute_ToHeadset",
                                Send("softphone new 7 offered 0611223344 Alice"));
                Assert.Contains("headset OutgoingCall 8 0622 Bob AudioRoute_ToHeadset", Send("softphone new 8 dialed 0622 Bob"));
                // The first connected state of call 7 counts as an answer; the same state after
                // held, below, counts as a resume.
                Assert.Contains("headset AnsweredCall 7", Send("softphone connected 7"));
                Assert.Contains("headset HoldCall 7", Send("softphone held 7"));
                Assert.Contains("headset ResumeCall 7", Send("softphone connected 7"));
                Assert.Contains("headset TerminateCall 7", Send("softphone removed 7"));
            });
        }

        [Fact]
        public void HeadsetCallsArePassedToSoftphone()
        {
            WithSoftphone(() =>
            {
                Send("headset plug 4321 Test Headset");
                // Accepted even though the softphone never reported call 9.
                Assert.Contains("softphone AnswerCall 9", Send("headset AcceptCall 9"));
                Send("softphone connected 9");
                Assert.Contains("softphone HoldCall 9", Send("headset HoldCall 9"));
                Assert.Contains("softphone RetrieveCall 9", Send("headset Resumecall 9"));
                Assert.Contains("softphone DropCall 9", Send("headset CallEnded 9"));
                // After the drop, a headset TerminateCall passes nothing on.
                Assert.DoesNotContain("softphone", Send("headset TerminateCall 9"));
                // The extra words give a CallSource other than the registered session name.
                Assert.DoesNotContain("softphone", Send("headset CallEnded 9 Other Source"));
            });
        }

        [Fact]
        public void OnlyCallsTheSoftphoneConnectedAreTakenAsActive()
        {
            WithSoftphone(() =>
            {
                Send("headset plug 4321 Test Headset");
                // Call 10 is not connected on the softphone yet, so hold and resume are not passed
                // on.
                Assert.DoesNotContain("softphone", Send("headset HoldCall 10"));
                Assert.DoesNotContain("softphone", Send("headset Resumecall 10"));

                Send("softphone new 10 offered 0611223344 Alice");
                Send("softphone connected 10");
                // A repeated offer for a connected crn brings no second IncomingCall, and
                // accepting it again answers nothing.
                Assert.DoesNotContain("headset IncomingCall", Send("softphone new 10 offered 0611223344 Alice"));
                Assert.DoesNotContain("softphone AnswerCall", Send("headset AcceptCall 10"));
            });
        }

        [Fact]
        public void TrialEndsTheProgramOnceAfterThirtyMinutes()
        {
            var trial = (System.Timers.Timer)Field("trial_timer");
            Assert.True(trial.Enabled);
            Assert.False(trial.AutoReset);
            // 30 × 60 × 1000 = 1,800,000 ms, fired once because AutoReset is false.
            Assert.Equal(30 * 60 * 1000, trial.Interval);

            var balloon = (System.Timers.Timer)Field("trial_baloon_timer");
            Assert.True(balloon.Enabled);
            Assert.True(balloon.AutoReset);
            // Repeats every 300,000 ms, which is five minutes.
            Assert.Equal(5 * 60 * 1000, balloon.Interval);
        }
    }
}
