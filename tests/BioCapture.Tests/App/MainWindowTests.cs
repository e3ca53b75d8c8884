/*
 * Drives MainWindow through its menu items against a StandInRelayServer on a loopback port, with
 * the program's settings pointed at that relay and a temporary folder for files. Each test runs
 * the window on its own STA thread through RunWindow and waits by pumping: PumpUntil runs Windows
 * messages and also drains a QueueContext, which is where the window's await continuations land,
 * so async calls such as import and open complete on that same thread. Configure answers the
 * configuration dialog from a timer tick, and ImportAndOpen builds a recording from a
 * StandInSdCard file so tests can inspect graphs, printing and refiltering without live data.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BcDataRelay;
using BioCapture;
using BioCapture.Recording;
using RaldaRex.Devices.BioRadio;
using RaldaRex.UI.BioRadio;
using Xunit;

namespace BioCapture.Tests.App
{
    /// <summary>
    /// The main window's jobs, reached through its menu items as the program joins them, against
    /// the relay stand-in on a free loopback port. Each test runs the window on a UI thread of its
    /// own and pumps its messages.
    /// </summary>
    [Collection("WinForms")]
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own relay and folder.
        /// </summary>
        private readonly StandInRelayServer relay = new StandInRelayServer();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "apptests_" + Guid.NewGuid().ToString("N"));

        public MainWindowTests()
        {
            Directory.CreateDirectory(folder);
            // Port 0 lets the system pick a free port; relay.Port then holds the one it chose.
            relay.Start("127.0.0.1", 0);
            // These settings are process-wide and must be set before a window connects, so the
            // connect item goes to this relay.
            BioCapture.Properties.Settings.Default.UseTcpDevice = true;
            BioCapture.Properties.Settings.Default.TcpDeviceAddress = "127.0.0.1:" + relay.Port;
        }

        public void Dispose()
        {
            relay.Dispose();
            // An IOException, for example from a file still open, is swallowed so cleanup cannot
            // hide the test's own result.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void ConnectBuildsOneGraphPerSignal()
        {
            RunWindow(window =>
            {
                Click(window, "connectToolStripMenuItem");

                Assert.NotNull(window.Device);
                // Flattens the signal groups and keeps only BioRadioSignal entries; the graphs
                // must match them one for one, in the same order.
                var signals = window.Device.SignalGroups.SelectMany(g => g).OfType<BioRadioSignal>().ToList();
                Assert.NotEmpty(signals);
                Assert.Equal(signals, window.Graphs.Select(g => g.SignalDefinition.Signal));
            });
        }

        [Fact]
        public void ConfigureOkProgramsTheDeviceAndRebuildsTheGraphs()
        {
            RunWindow(window =>
            {
                Click(window, "connectToolStripMenuItem");
                var before = window.Graphs.ToList();
                // The edit picks 250 in the dialog's SampleRate combo before OK is clicked.
                Configure(window, dialog => ((ComboBox)dialog.Controls.Find("SampleRate", true).Single()).SelectedItem = 250);

                Assert.Equal("Device configured.", window.StatusText);
                Assert.Equal(250, window.Device.GetConfiguration().SampleRate);
                Assert.NotEmpty(window.Graphs);
                // No graph from before the change may survive; all of them are rebuilt.
                Assert.All(window.Graphs, g => Assert.DoesNotContain(g, before));
                Assert.All(window.Graphs, g => Assert.Equal(250, g.SignalDefinition.Signal.SamplesPerSecond));
            });
        }

        [Fact]
        public void ConfigureStartsFromTheCommandLineConfigurationFile()
        {
            var fromFile = StandInRelayServer.DefaultConfiguration();
            fromFile.Name = "FromFile";
            string json = Path.Combine(folder, "config.json");
            // The configuration is saved as JSON under the name FromFile, so it can be told apart
            // from the device's default.
            File.WriteAllText(json, new BioRadioConfigurationJsonConverter().GetJson(fromFile));
            // This parses into the shared CommandLineOptions.Current, not a fresh object, because
            // that is what the window is expected to read.
            Assert.True(CommandLine.Parser.Default.ParseArguments(new[] { "-c", json }, CommandLineOptions.Current));
            try
            {
                RunWindow(window =>
                {
                    Click(window, "connectToolStripMenuItem");
                    string shown = null;
                    // Captures what the dialog's Name field shows when it opens, before OK.
                    Configure(window, dialog => shown = dialog.Controls.Find("Name", true).Single().Text);

                    Assert.Equal("FromFile", shown);
                    Assert.Equal("FromFile", window.Device.GetConfiguration().Name);
                });
            }
            finally
            {
                // Clears the path so later tests do not start from this file.
                CommandLineOptions.Current.DeviceConfigFilePath = null;
            }
        }

        [Fact]
        public void StartAcquisitionPlotsData()
        {
            RunWindow(window =>
            {
                Click(window, "connectToolStripMenuItem");
                Click(window, "startAcquisitionToolStripMenuItem");

                // Waits up to 10 s for every graph to plot at least one sample; the status text is
                // the failure message.
                Assert.True(PumpUntil(() => window.Graphs.All(g => window.PlottedSampleCounts[g] > 0), 10000), window.StatusText);
                Click(window, "stopAcquisitionToolStripMenuItem");
            });
        }

        [Fact]
        public void RecordingWritesARecordingThatOpens()
        {
            string path = Path.Combine(folder, "live.bcrx");
            RunWindow(window =>
            {
                Click(window, "connectToolStripMenuItem");
                // Recording starts through StartRecording with a path rather than through a menu
                // item.
                window.StartRecording(path);
                // The condition is never met, so this just pumps messages for 1.5 s and returns
                // false while data arrives.
                PumpUntil(() => false, 1500);
                Click(window, "stopRecordingToolStripMenuItem");
            });

            // Loaded after RunWindow has returned, once the window has stopped recording and
            // closed.
            using (var recording = SignalRecording<BioRadioSignal>.LoadAsync(path, CancellationToken.None).Result)
            {
                // Only a third of the 1.5 s is required, leaving room for the stream to start.
                Assert.True(recording.RecordingLength > TimeSpan.FromSeconds(0.5), recording.RecordingLength.ToString());
                Assert.True(recording.TotalPacketsCount > 0);
            }
        }

        [Fact]
        public void ImportedSdCardFileOpensWithOneGraphPerSignal()
        {
            RunWindow(window =>
            {
                // A 3 s file with one marker at 1 s.
                ImportAndOpen(window, "imported", 3, 1.0);

                Assert.NotNull(window.Recording);
                Assert.Single(window.Recording.EventList);
                // The graphs must be built from the session's custom signal definitions, in their
                // order.
                Assert.Equal(window.Recording.SessionInfo.CustomSignalDefinitions, window.Graphs.Select(g => g.SignalDefinition));
                // The marker at 1 s lies in the first 5 s view of every graph.
                Assert.All(window.Graphs, g => Assert.Single(g.waveformGraph1.Annotations));
            });
        }

        [Fact]
        public void PrintDrawsTheGraphsOntoThePage()
        {
            RunWindow(window =>
            {
                // A 2 s file with no markers.
                ImportAndOpen(window, "print", 2);
                // As File > Print fills the document; no printer here, so its page goes to a bitmap.
                var page = new System.Drawing.Bitmap(1100, 850);
                using (var graphics = System.Drawing.Graphics.FromImage(page))
                using (var document = new PagePrinter { GraphControlsToPrint = window.Graphs.Cast<RaldaRex.UI.GraphControls.GraphControl>().ToList() })
                {
                    graphics.Clear(System.Drawing.Color.Black);
                    // The page is 1100 by 850 with margins at (50, 50) sized 1000 by 750; it is
                    // cleared to black first, so any drawn pixel stands out.
                    document.PrintOnePage(new System.Drawing.Printing.PrintPageEventArgs(graphics, new System.Drawing.Rectangle(50, 50, 1000, 750), new System.Drawing.Rectangle(0, 0, 1100, 850), null));
                }

                // One band of the margin height per graph, captured on white; outside the margins
                // the page is untouched.
                int band = 750 / window.Graphs.Count;
                // Checks the centre of each band at x = 550, mid-width of the margins; with 5
                // graphs the band is 150 and the centres are at y = 125, 275, 425, 575 and 725.
                for (int i = 0; i < window.Graphs.Count; i++)
                    Assert.NotEqual(System.Drawing.Color.Black.ToArgb(), page.GetPixel(550, 50 + band * i + band / 2).ToArgb());
                // (20, 425) lies left of the 50-pixel margin.
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), page.GetPixel(20, 425).ToArgb());
            });
        }

        [Fact]
        public void ChangedNotchRefiltersAndSaveRecordingKeepsIt()
        {
            string path = null;
            RunWindow(window =>
            {
                path = ImportAndOpen(window, "notch", 2);
                var graph = window.Graphs[0];
                // Changing the notch should start refiltering; the status text beginning
                // "Filtered" marks the end.
                graph.SelectedNotchFilter = NotchFilterOption.SixtyHz;
                Assert.True(PumpUntil(() => window.StatusText.StartsWith("Filtered"), 10000), window.StatusText);

                // The change counts as unsaved until the save item is clicked.
                Assert.True(window.Recording.HasSessionChanged());
                Click(window, "saveRecordingToolStripMenuItem");
                Assert.False(window.Recording.HasSessionChanged());
            });

            // Reloading from disk shows the notch was written to the file, not only held in
            // memory.
            using (var recording = SignalRecording<BioRadioSignal>.LoadAsync(path, CancellationToken.None).Result)
                Assert.Equal(NotchFilterOption.SixtyHz, recording.SessionInfo.CustomSignalDefinitions[0].NotchOption);
        }

        /// <summary>
        /// Exposes the protected OnPrintPage so one page can be drawn into a bitmap without a print
        /// job.
        /// </summary>
        private sealed class PagePrinter : GraphPrintDocument
        {
            public void PrintOnePage(System.Drawing.Printing.PrintPageEventArgs e)
            {
                OnPrintPage(e);
            }
        }

        /// <summary>
        /// Device > Configure, with <paramref name="edit"/> done in the dialog before its OK.
        /// </summary>
        private static void Configure(MainWindow window, Action<BioRadioConfigurationForm> edit)
        {
            // Clicking the menu item does not return until the dialog closes, so the dialog is
            // answered from a timer that ticks on the UI thread every 200 ms while it is shown.
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<BioRadioConfigurationForm>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    // The timer stops before the edit so a later tick cannot run the edit or click
                    // OK a second time.
                    timer.Stop();
                    edit(dialog);
                    ((Button)dialog.Controls.Find("OK", true).Single()).PerformClick();
                };
                // Started before the click, because the click itself does not return while the
                // dialog is open.
                timer.Start();
                Click(window, "configureToolStripMenuItem");
            }
        }

        /// <summary>
        /// Writes a stand-in SD-card file of the given length, imports it to name.bcrx through the
        /// window and opens that; returns its path.
        /// </summary>
        private string ImportAndOpen(MainWindow window, string name, double seconds, params double[] markerSeconds)
        {
            string sdCard = Path.Combine(folder, name + ".bin");
            string path = Path.Combine(folder, name + ".bcrx");
            // Uses the relay's default configuration and the current time as the recording's
            // start.
            StandInSdCard.Write(sdCard, StandInRelayServer.DefaultConfiguration(), DateTime.Now, seconds, markerSeconds);
            // The import reports success as a bool; the status text says why it failed.
            Assert.True(Await(window.ImportBioRadioFileAsync(sdCard, path)), window.StatusText);
            Await(window.OpenRecordingAsync(path));
            return path;
        }

        private static void Click(MainWindow window, string itemName)
        {
            // Only the drop-down items of the top-level menus are searched; Single throws if the
            // name is missing or duplicated.
            var item = window.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
                .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Name == itemName);
            // PerformClick does nothing on a disabled item, so the test fails here with the status
            // text instead.
            Assert.True(item.Enabled, itemName + " is disabled: " + window.StatusText);
            item.PerformClick();
            // Processes the messages the click has queued before the test goes on.
            Application.DoEvents();
        }

        private static T Await<T>(Task<T> task)
        {
            // The task's continuations are queued to QueueContext and run only while this thread
            // pumps, so blocking on the task would never let it finish; this waits at most 30 s.
            Assert.True(PumpUntil(() => task.IsCompleted, 30000), "timed out");
            // GetResult rethrows the task's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        private static void Await(Task task)
        {
            // Turns a plain Task into a Task<bool> so the generic overload can pump it; GetResult
            // in the continuation passes on any failure.
            Await(task.ContinueWith(t => { t.GetAwaiter().GetResult(); return true; }));
        }

        private static bool PumpUntil(Func<bool> condition, int timeoutMs)
        {
            var watch = Stopwatch.StartNew();
            // The condition is tested before any pumping, so one that already holds returns true
            // at once.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    return false;
                Action posted;
                // Runs every continuation posted so far, on this UI thread.
                while (uiContext.Queue.TryDequeue(out posted))
                    posted();
                Application.DoEvents();
                // Set again after DoEvents in case message handling installed a different context
                // on this thread, so later awaits still post to the queue.
                SynchronizationContext.SetSynchronizationContext(uiContext);
                // A short sleep keeps the loop from spinning the CPU.
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Runs what the window posts (its await continuations) on the test's UI thread when pumped;
        /// Mono's WinForms context would post to the first thread that ever used it.
        /// </summary>
        private sealed class QueueContext : SynchronizationContext
        {
            /// <summary>
            /// Concurrent because Post can be called from pool threads while the UI thread drains
            /// the queue.
            /// </summary>
            public readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // Post only queues the callback; it runs when PumpUntil dequeues it.
                Queue.Enqueue(() => d(state));
            }
        }

        /// <summary>
        /// Static so the helpers can reach it; each RunWindow replaces it with a fresh one.
        /// </summary>
        private static QueueContext uiContext;

        /// <summary>
        /// Shows a new MainWindow on a UI thread of its own, runs the body there, and closes the window.
        /// </summary>
        private static void RunWindow(Action<MainWindow> body)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    // A new queue for each window, so nothing left over from an earlier test runs.
                    uiContext = new QueueContext();
                    using (var window = new MainWindow())
                    {
                        window.Show();
                        Application.DoEvents();
                        // Set after the window is shown and pumped once, so the window's own setup
                        // cannot replace it before the body runs.
                        SynchronizationContext.SetSynchronizationContext(uiContext);
                        try
                        {
                            body(window);
                        }
                        finally
                        {
                            // Closes the window even when the body throws; the using block then
                            // disposes it.
                            window.Close();
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception left on this thread would not reach xUnit, so it is kept and
                    // thrown again on the test thread.
                    error = e;
                }
            });
            // WinForms windows and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The test fails rather than hangs if the window thread does not finish in 90 s.
            Assert.True(thread.Join(90000), "the window test timed out");
            // The original exception becomes the inner exception, so its stack trace is kept.
            if (error != null)
                throw new Exception(error.Message, error);
        }
    }
}
