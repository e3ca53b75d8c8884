/*
 * Runs the application in one of two modes: live with a connected BioRadio, or reviewing an opened
 * recording. Live, connecting builds a session and one graph per signal, and the acquisition timer
 * drains each signal, hands it to the recorder while recording, and appends the scaled, filtered
 * values; plottedSampleCounts turns appended samples into the live time axis and marker times.
 * With a recording, one ViewSpan starting at recordingViewStart is plotted per graph, and the
 * slider and filter changes re-plot it. Each state change ends in UpdateMenus, which derives every
 * managed menu item from the device, timer, recorder, recording and graphs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BioCapture.Controls;
using BioCapture.Recording;
using BioCaptureControlLibrary;
using NationalInstruments.UI;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.Common.TransportLayer;
using RaldaRex.SignalProcessing.EventMarkers;
using RaldaRex.UI.BioRadio;
using RaldaRex.UI.FilterControls;
using RaldaRex.UI.GraphControls;

namespace BioCapture
{
    /// <summary>
    /// The main window: connects, configures and acquires from a BioRadio, records it, and opens,
    /// reviews, re-filters, saves, exports and prints recordings. One graph per signal definition.
    /// The WPF-hosted pieces (battery bar, time slider) are created only when needed, in methods of
    /// their own, so the window still opens where WPF can't run.
    /// </summary>
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Seconds shown by each graph at once, as BioCaptureGraphControl sets its X axis.
        /// </summary>
        private static readonly TimeSpan ViewSpan = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Shared by the Open, Record and Import dialogs.
        /// </summary>
        private const string RecordingFileFilter = "BioCapture recording (*.bcrx)|*.bcrx";

        /// <summary>
        /// Set only by the path constructor and read once, when the window is first shown.
        /// </summary>
        private readonly string recordingPathToOpen;
        private readonly BioRadioDeviceManager deviceManager = new BioRadioDeviceManager();
        private BioRadioDevice device;
        private BioCaptureSession session;
        private readonly List<BioCaptureGraphControl> graphs = new List<BioCaptureGraphControl>();
        /// <summary>
        /// Per graph, the samples appended since acquisition started; time of the newest sample =
        /// count × sample interval. Reset to zero in BuildGraphs and StartAcquisition.
        /// </summary>
        private readonly Dictionary<BioCaptureGraphControl, long> plottedSampleCounts = new Dictionary<BioCaptureGraphControl, long>();
        /// <summary>
        /// Non-null exactly while recording; the timer tick and UpdateMenus test it.
        /// </summary>
        private SignalRecorder<BioRadioSignal> recorder;
        private SignalRecording<BioRadioSignal> recording;
        /// <summary>
        /// Start of the span plotted from a recording; reset on open and set by the slider.
        /// </summary>
        private TimeSpan recordingViewStart = TimeSpan.Zero;

        // Typed loosely: StrengthBarToolStripItem and GraphTimeSlider need WPF.
        private ToolStripItem batteryBar;
        /// <summary>
        /// The ElementHost holding the slider, or null when there is no recording or WPF failed.
        /// </summary>
        private Control timeSliderHost;

        /// <summary>
        /// With no device, recording or graphs, UpdateMenus leaves only Connect, Open Recording and
        /// Import enabled among the items it manages.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            UpdateMenus();
        }

        /// <summary>
        /// Opens the recording at <paramref name="recordingPath"/> when the window is shown.
        /// </summary>
        public MainWindow(string recordingPath)
            : this()
        {
            // The chained this() has already built the controls; the file is opened only later,
            // from Shown.
            recordingPathToOpen = recordingPath;
        }

        internal static string ApplicationVersion
        {
            // Written into new recordings and imported files.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        internal IList<BioCaptureGraphControl> Graphs
        {
            get { return graphs; }
        }

        /// <summary>
        /// Samples plotted live per graph since acquisition started.
        /// </summary>
        internal IDictionary<BioCaptureGraphControl, long> PlottedSampleCounts
        {
            get { return plottedSampleCounts; }
        }

        internal BioRadioDevice Device
        {
            get { return device; }
        }

        internal SignalRecording<BioRadioSignal> Recording
        {
            get { return recording; }
        }

        internal string StatusText
        {
            get { return statusLabel.Text; }
        }

        /// <summary>
        /// Runs once the window is visible; the load is awaited, so the message loop keeps running
        /// while it reads.
        /// </summary>
        private async void MainWindow_Shown(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(recordingPathToOpen))
                await OpenRecordingAsync(recordingPathToOpen);
        }

        /// <summary>
        /// Example: connected and acquiring without recording enables Stop Acquisition, Record,
        /// Save Configuration and Disconnect, and disables Connect, Configure, Start, Open and
        /// Import.
        /// </summary>
        private void UpdateMenus()
        {
            bool connected = device != null;
            bool acquiring = acquisitionTimer.Enabled;
            connectToolStripMenuItem.Enabled = !connected;
            configureToolStripMenuItem.Enabled = connected && !acquiring;
            saveConfigurationToolStripMenuItem.Enabled = connected;
            startAcquisitionToolStripMenuItem.Enabled = connected && !acquiring;
            stopAcquisitionToolStripMenuItem.Enabled = acquiring;
            recordToolStripMenuItem.Enabled = connected && recorder == null;
            stopRecordingToolStripMenuItem.Enabled = recorder != null;
            disconnectToolStripMenuItem.Enabled = connected;
            openRecordingToolStripMenuItem.Enabled = !connected;
            importToolStripMenuItem.Enabled = !connected;
            saveRecordingToolStripMenuItem.Enabled = recording != null;
            exportToolStripMenuItem.Enabled = recording != null;
            printToolStripMenuItem.Enabled = graphs.Count > 0;
        }

        private void ShowStatus(string text)
        {
            statusLabel.Text = text;
        }

        #region Graphs

        /// <summary>
        /// Replaces the graphs with one per definition, each with its own filter dialog; the notch
        /// selection is written back to the definition.
        /// </summary>
        private void BuildGraphs(IEnumerable<CustomSignalDefinition> definitions)
        {
            // Unhooks the old definitions first, so a replaced definition no longer triggers
            // re-filtering.
            ClearGraphs();
            graphPanel.SuspendLayout();
            // Null definitions get no graph.
            foreach (var definition in definitions.Where(d => d != null))
            {
                var graph = new BioCaptureGraphControl(0.1, definition);
                graph.FilterDialog = new FilterForm(definition.Signal.Name);
                if (definition.FilterInfo != null)
                    graph.FilterDialog.FilterDescription = definition.FilterInfo;
                // Notch changes come from the graph; filter, gain and offset changes come from the
                // definition's PropertyChanged.
                graph.NotchFilterSelectionChanged += graph_NotchFilterSelectionChanged;
                // Removed again in ClearGraphs; each subscription lives as long as its graph.
                definition.PropertyChanged += definition_PropertyChanged;
                graph.Dock = DockStyle.Top;
                graph.Height = 150;
                graphs.Add(graph);
                // Each new graph starts with no live samples plotted.
                plottedSampleCounts[graph] = 0;
            }
            // Docked controls stack from the last added, so add in reverse to keep signal order.
            for (int i = graphs.Count - 1; i >= 0; i--)
                graphPanel.Controls.Add(graphs[i]);
            graphPanel.ResumeLayout();
            UpdateMenus();
        }

        private void ClearGraphs()
        {
            foreach (var graph in graphs)
            {
                // Unsubscribing before disposal keeps the definition, which can outlive the graph,
                // from calling into it.
                graph.SignalDefinition.PropertyChanged -= definition_PropertyChanged;
                graphPanel.Controls.Remove(graph);
                // The filter dialog is disposed separately from the graph.
                graph.FilterDialog.Dispose();
                graph.Dispose();
            }
            graphs.Clear();
            // The counts are keyed by the disposed graphs, so they go with them.
            plottedSampleCounts.Clear();
        }

        private BioCaptureGraphControl GraphOf(CustomSignalDefinition definition)
        {
            // Matches by reference; null when no graph shows the definition.
            return graphs.FirstOrDefault(g => g.SignalDefinition == definition);
        }

        /// <summary>
        /// Writes the notch choice to the definition first; RefilterAsync then does nothing live
        /// and re-filters only when a recording is open.
        /// </summary>
        private async void graph_NotchFilterSelectionChanged(object sender, EventArgs e)
        {
            var graph = (BioCaptureGraphControl)sender;
            graph.SignalDefinition.NotchOption = graph.SelectedNotchFilter;
            await RefilterAsync(graph.SignalDefinition);
        }

        private async void definition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names, Units among them, cause no re-filter.
            if (e.PropertyName == "FilterInfo" || e.PropertyName == "Gain" || e.PropertyName == "Offset")
                await RefilterAsync((CustomSignalDefinition)sender);
        }

        #endregion

        #region Device

        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A TCP device comes from the settings address; otherwise Bluetooth discovery runs
                // and the user picks one.
                if (Properties.Settings.Default.UseTcpDevice)
                {
                    device = deviceManager.GetTcpDevice(Properties.Settings.Default.TcpDeviceAddress);
                }
                else
                {
                    var picked = PickBluetoothDevice(deviceManager.DiscoverBluetoothDevices());
                    // Nothing found or nothing picked: device stays null and nothing else changes.
                    if (picked == null)
                        return;
                    device = deviceManager.GetBluetoothDevice(picked.Address);
                }
            }
            catch (Exception ex)
            {
                // Any failure leaves the window unconnected, since Connect is enabled only while
                // device is null.
                ShowStatus("Connect failed: " + ex.Message);
                return;
            }

            // Both handlers marshal onto the UI thread with BeginInvoke.
            device.CommunicationError += device_CommunicationError;
            device.EventMarkerButtonPushed += device_EventMarkerButtonPushed;
            // Closes any open recording before the new session replaces the graphs.
            CloseRecording();
            // BuildGraphs ends in UpdateMenus, which runs after device is set, so the connected
            // items enable here.
            BuildSession(device.GetConfiguration());
            ShowStatus("Connected to " + device.Name);
            // Comes after the status text is set, because a WPF failure appends its note to that
            // text.
            ShowBatteryBar();
        }

        /// <summary>
        /// A plain list of the devices found; null when none is picked.
        /// </summary>
        private BluetoothDeviceInfo PickBluetoothDevice(BluetoothDeviceInfo[] found)
        {
            // Reported in the status bar, and returns null just as a cancel does.
            if (found.Length == 0)
            {
                ShowStatus("No BioRadio found.");
                return null;
            }
            using (var form = new Form { Text = "Select a BioRadio", Width = 300, Height = 250, StartPosition = FormStartPosition.CenterParent })
            {
                // Binds the device array directly and shows each entry's Name.
                var list = new ListBox { Dock = DockStyle.Fill, DataSource = found, DisplayMember = "Name" };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                // A double-click acts as OK.
                list.DoubleClick += (s, a) => ok.PerformClick();
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Closing the form any other way gives a result other than OK, hence null.
                return form.ShowDialog(this) == DialogResult.OK ? (BluetoothDeviceInfo)list.SelectedItem : null;
            }
        }

        /// <summary>
        /// A new session for the device's signals under <paramref name="config"/>, and its graphs.
        /// </summary>
        private void BuildSession(BioRadioConfiguration config)
        {
            // A fresh session each time: the previous definitions are dropped along with their
            // graphs.
            session = BioCaptureSession.Create();
            session.DeviceConfig = config;
            // Flattens every signal group and keeps the BioRadioSignal entries, one definition per
            // signal in group order.
            foreach (var signal in device.SignalGroups.SelectMany(g => g).OfType<BioRadioSignal>())
                session.CustomSignalDefinitions.Add(new CustomSignalDefinition(signal));
            // Presets are applied only once every definition exists.
            session.InitializeSignalDefinitionFromPresets();
            BuildGraphs(session.CustomSignalDefinitions);
        }

        private void ShowBatteryBar()
        {
            try
            {
                // Created once per connection; RemoveBatteryBar clears the field on disconnect.
                if (batteryBar == null)
                    batteryBar = CreateBatteryBar();
                UpdateBatteryBar();
            }
            catch (Exception ex) when (IsWpfMissing(ex))
            {
                // batteryBar stays null, so the timer never tries to update it.
                ShowStatus(statusLabel.Text + " (no battery bar: WPF can't run here)");
            }
        }

        /// <summary>
        /// NoInlining keeps the WPF types inside this method, so their load failure is thrown when
        /// it is called, inside ShowBatteryBar's try, rather than when the caller is compiled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ToolStripItem CreateBatteryBar()
        {
            // Loads the WPF host type before the item exists: a half-built item can't be finalized.
            GC.KeepAlive(typeof(StrengthBarHost));
            var bar = new StrengthBarToolStripItem { ToolTipText = "Battery" };
            statusStrip1.Items.Add(bar);
            return bar;
        }

        /// <summary>
        /// Same NoInlining reason as CreateBatteryBar; the timer tick calls it once per tick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateBatteryBar()
        {
            var bar = batteryBar as StrengthBarToolStripItem;
            // Example: 3.8 V gives (3.8 − 3.5) / 0.6 × 100 = 50; voltages outside the range give
            // values below 0 or above 100.
            if (bar == null || device == null)
                return;
            // Charge from the cell voltage: 3.5 V empty to 4.1 V full.
            bar.StrengthBar.Value = (device.GetBatteryInfo().Voltage - 3.5) / 0.6 * 100;
        }

        private void RemoveBatteryBar()
        {
            // Does nothing when no bar was created, for example after a WPF failure.
            if (batteryBar == null)
                return;
            statusStrip1.Items.Remove(batteryBar);
            batteryBar.Dispose();
            // Cleared so the next connection creates a new bar.
            batteryBar = null;
        }

        /// <summary>
        /// True for the failures of WPF and its hosting where they can't run (as under Mono).
        /// </summary>
        private static bool IsWpfMissing(Exception ex)
        {
            // These exception types count as WPF being unavailable; any other exception propagates
            // from the callers' filters.
            return ex is FileNotFoundException || ex is TypeLoadException || ex is TypeInitializationException
                || ex is MissingMethodException || ex is NotImplementedException || ex is NotSupportedException;
        }

        private void configureToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BioRadioConfiguration config;
            // A configuration file given on the command line, not the device, supplies the
            // dialog's starting values.
            if (!string.IsNullOrEmpty(CommandLineOptions.Current.DeviceConfigFilePath))
                config = new BioRadioConfigurationJsonConverter().DeserializeJson(File.ReadAllText(CommandLineOptions.Current.DeviceConfigFilePath));
            else
                config = device.GetConfiguration();

            using (var dialog = new BioRadioConfigurationForm(config))
            {
                // A cancel leaves the device, session and graphs as they were.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    device.SetConfiguration(dialog.Configuration);
                }
                catch (Exception ex)
                {
                    // On failure the session is not rebuilt, so the graphs still match the
                    // previous configuration.
                    ShowStatus("Configuration failed: " + ex.Message);
                    return;
                }
            }
            // Re-reads the configuration from the device instead of taking the dialog's, so the
            // session holds the configuration as the device reports it.
            BuildSession(device.GetConfiguration());
            ShowStatus("Device configured.");
        }

        private void saveConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "Configuration (*.json)|*.json", DefaultExt = "json" })
            {
                // Saves the device's current configuration.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllText(dialog.FileName, new BioRadioConfigurationJsonConverter().GetJson(device.GetConfiguration()));
            }
        }

        private void startAcquisitionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartAcquisition();
        }

        /// <summary>
        /// Returns false when the device refuses, so StartRecording creates no recorder.
        /// </summary>
        private bool StartAcquisition()
        {
            try
            {
                device.StartAcquisition();
            }
            catch (Exception ex)
            {
                ShowStatus("Start failed: " + ex.Message);
                return false;
            }
            // Clears data, annotations and counts so the live axis restarts at zero.
            foreach (var graph in graphs)
            {
                graph.waveformGraph1.ClearData();
                graph.waveformGraph1.Annotations.Clear();
                plottedSampleCounts[graph] = 0;
            }
            // Started only after the device succeeds; UpdateMenus reads the timer's Enabled, so it
            // must come after Start.
            acquisitionTimer.Start();
            ShowStatus("Acquiring");
            UpdateMenus();
            return true;
        }

        private void stopAcquisitionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopAcquisition();
        }

        private void StopAcquisition()
        {
            // The recording is closed first, while the device still holds its packet counts.
            if (recorder != null)
                StopRecording();
            // When nothing is acquiring, only the menus are refreshed; Disconnect calls this
            // unconditionally.
            if (acquisitionTimer.Enabled)
            {
                acquisitionTimer.Stop();
                try
                {
                    device.StopAcquisition();
                }
                catch (Exception ex)
                {
                    ShowStatus("Stop failed: " + ex.Message);
                }
                ShowStatus("Stopped");
            }
            UpdateMenus();
        }

        /// <summary>
        /// Drains each signal, records it unscaled, and plots it scaled and filtered.
        /// </summary>
        private void acquisitionTimer_Tick(object sender, EventArgs e)
        {
            // Runs every 100 ms, the interval set for the timer.
            foreach (var graph in graphs)
            {
                var definition = graph.SignalDefinition;
                double[] values = definition.Signal.GetScaledValueArray();
                // An empty block leaves the graph and its count untouched.
                if (values.Length == 0)
                    continue;
                // The recorder gets the values before the definition's Gain and Offset, which the
                // recording applies again when it filters.
                if (recorder != null)
                    recorder.AddData(definition.Signal, values);

                // Gain and Offset first, then the filter, then the notch: the same order a
                // recording uses when it re-filters.
                values = values.Select(definition.GetScaledValue).ToArray();
                if (definition.Filter != null)
                    values = definition.Filter.FilterData(values);
                if (definition.NotchFilter != null)
                    values = definition.NotchFilter.FilterData(values);
                graph.waveformGraph1.PlotYAppend(values, definition.Signal.SampleInterval);

                // Example at 250 samples/s (4 ms interval): 2500 samples end at 10 s, so the axis
                // shows 5 to 10 s; at 1000 samples the end is 4 s and the start is clamped to 0.
                long count = plottedSampleCounts[graph] += values.Length;
                var end = TimeSpan.FromTicks(count * definition.Signal.SampleInterval.Ticks);
                graph.waveformGraph1.XAxes[0].Range = new Range(new DateTime(Math.Max(0, (end - ViewSpan).Ticks)), ViewSpan);
            }
            // The battery reading is refreshed on every tick while the bar exists.
            if (batteryBar != null)
                UpdateBatteryBar();
        }

        private void device_EventMarkerButtonPushed(object sender, BioRadioButtonEventArgs e)
        {
            // Posted to the UI thread without blocking the caller; the graphs and counts are
            // touched only there.
            BeginInvoke(new Action(() =>
            {
                // The recorder stores the marker as its index in the session's marker settings.
                if (recorder != null)
                    recorder.AddEvent(session.EventMarkerSettings.IndexOf(EventMarker.HardwareMarker));
                // Each graph is annotated at its own newest live time, so signals with different
                // rates each get the right position.
                foreach (var graph in graphs)
                    graph.AddAnnotation(TimeSpan.FromTicks(plottedSampleCounts[graph] * graph.SignalDefinition.Signal.SampleInterval.Ticks).TotalSeconds, EventMarker.HardwareMarker.Color);
            }));
        }

        private void device_CommunicationError(object sender, CommunicationErrorArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                // A lost device stops acquisition and any recording, but device stays set until
                // Disconnect.
                if (e.Error == CommunicationErrorArgs.DaqDeviceError.DeviceDisconnected)
                {
                    StopAcquisition();
                    ShowStatus("Device disconnected.");
                }
                else if (e.Error == CommunicationErrorArgs.DaqDeviceError.DaqGap)
                {
                    // A gap is only reported; acquisition continues.
                    ShowStatus("Dropped packets: " + device.DroppedPacketCount);
                }
            }));
        }

        private void recordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = RecordingFileFilter, DefaultExt = "bcrx" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    StartRecording(dialog.FileName);
            }
        }

        /// <summary>
        /// Records every drained block to <paramref name="path"/>, starting acquisition if needed.
        /// </summary>
        internal void StartRecording(string path)
        {
            // Starts acquisition when it isn't running; if that fails, no recorder is created.
            if (!acquisitionTimer.Enabled && !StartAcquisition())
                return;
            // DateTime.Now is the recording's start time.
            recorder = new SignalRecorder<BioRadioSignal>(device, session, path, ApplicationVersion, DateTime.Now);
            ShowStatus("Recording to " + path);
            UpdateMenus();
        }

        private void stopRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopRecording();
        }

        private void StopRecording()
        {
            // The device's packet counts are copied before the file is closed.
            recorder.MissedPacketCount = device.DroppedPacketCount;
            recorder.TotalPacketCount = (ulong)device.TotalPackets;
            recorder.StopAndClose();
            ShowStatus("Recorded " + recorder.RecordingFileName);
            // Clearing it re-enables Record and stops the tick from recording.
            recorder = null;
            UpdateMenus();
        }

        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Disconnect();
        }

        /// <summary>
        /// Order: stop acquisition and any recording, unhook the events, disconnect, then clear
        /// device and the battery bar.
        /// </summary>
        private void Disconnect()
        {
            StopAcquisition();
            device.CommunicationError -= device_CommunicationError;
            device.EventMarkerButtonPushed -= device_EventMarkerButtonPushed;
            device.Disconnect();
            device = null;
            RemoveBatteryBar();
            ShowStatus("Disconnected");
            UpdateMenus();
        }

        #endregion

        #region Recordings

        private async void openRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = RecordingFileFilter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    await OpenRecordingAsync(dialog.FileName);
            }
        }

        /// <summary>
        /// Opens a recording (asking first about unsaved changes to the one open), shows one graph
        /// per definition, the time slider, and the first view.
        /// </summary>
        internal async Task OpenRecordingAsync(string path)
        {
            // A cancel at the save prompt leaves the current recording open.
            if (!ConfirmCloseRecording())
                return;
            CloseRecording();
            ShowStatus("Opening " + path);
            try
            {
                // On failure recording stays null and the graphs are already gone, so the window
                // is empty.
                recording = await SignalRecording<BioRadioSignal>.LoadAsync(path, CancellationToken.None);
            }
            catch (Exception ex)
            {
                ShowStatus("Open failed: " + ex.Message);
                return;
            }
            // The graphs come from the recording's own definitions, not from a device.
            BuildGraphs(recording.SessionInfo.CustomSignalDefinitions);
            recordingViewStart = TimeSpan.Zero;
            // Example: a length of 1 h 2 min 3 s shows as 01:02:03; the colons are escaped for the
            // TimeSpan format.
            ShowStatus(string.Format("{0} ({1:hh\\:mm\\:ss})", path, recording.RecordingLength));
            // Created before the first plot; without WPF only the first view can be shown.
            ShowTimeSlider();
            foreach (var graph in graphs)
                PlotRecording(graph);
            UpdateMenus();
        }

        /// <summary>
        /// Plots the graph's filtered values from the view start for one view span, with the
        /// recorded events inside that span.
        /// </summary>
        private void PlotRecording(BioCaptureGraphControl graph)
        {
            var signal = graph.SignalDefinition.Signal;
            var start = new DateTime(recordingViewStart.Ticks);
            // Samples in one view, e.g. 5 s × 250 samples/s = 1250.
            int count = (int)(ViewSpan.TotalSeconds * signal.SamplesPerSecond);
            int read;
            // read is the number actually returned, fewer near the end, so only those are plotted.
            double[] values = recording.ReadFilteredValues(signal, start, count, out read, 1);
            graph.waveformGraph1.PlotY(values.Take(read).ToArray(), start, signal.SampleInterval);
            graph.waveformGraph1.XAxes[0].Range = new Range(start, ViewSpan);

            graph.waveformGraph1.Annotations.Clear();
            // Events in the half-open window from the view start to start plus ViewSpan.
            foreach (var recordedEvent in recording.EventList.Where(ev => ev.RecordedTime >= recordingViewStart && ev.RecordedTime < recordingViewStart + ViewSpan))
            {
                // EventIndex indexes the recording's own marker settings.
                var marker = recording.SessionInfo.EventMarkerSettings[recordedEvent.EventIndex];
                graph.AddAnnotation(recordedEvent.RecordedTime.TotalSeconds, marker.Name, marker.Color);
            }
        }

        private void ShowTimeSlider()
        {
            try
            {
                // Stays null on failure; CloseRecording and the Real Time item check for that.
                timeSliderHost = CreateTimeSlider();
            }
            catch (Exception ex) when (IsWpfMissing(ex))
            {
                ShowStatus(statusLabel.Text + " (no time slider: WPF can't run here)");
            }
        }

        /// <summary>
        /// NoInlining so a WPF load failure is thrown inside ShowTimeSlider's try.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Control CreateTimeSlider()
        {
            // Spans the whole recording and shows one ViewSpan at a time.
            var slider = new GraphTimeSlider(recording.RecordingLength, ViewSpan)
            {
                ShouldUseRealTime = realTimeToolStripMenuItem.Checked,
                ToolTipRecordingStartTime = recording.RecordingStartTime
            };
            slider.SliderValueChanged += (s, e) =>
            {
                // The slider value is in seconds; every graph re-plots from the new start.
                recordingViewStart = TimeSpan.FromSeconds(slider.slider1.Value);
                foreach (var graph in graphs)
                    PlotRecording(graph);
            };
            var host = new System.Windows.Forms.Integration.ElementHost { Dock = DockStyle.Bottom, Height = 40, Child = slider };
            Controls.Add(host);
            // Docking follows reverse z-order, so bringing the panel to the front last lets its
            // Fill take only the space the bottom host leaves.
            host.BringToFront();
            graphPanel.BringToFront();
            return host;
        }

        /// <summary>
        /// NoInlining for the same reason; it assumes timeSliderHost holds a GraphTimeSlider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTimeSliderRealTime(bool shouldUseRealTime)
        {
            ((GraphTimeSlider)((System.Windows.Forms.Integration.ElementHost)timeSliderHost).Child).ShouldUseRealTime = shouldUseRealTime;
        }

        /// <summary>
        /// Re-filters a signal of the open recording and redraws it; live, the definition's filters
        /// simply take effect.
        /// </summary>
        private async Task RefilterAsync(CustomSignalDefinition definition)
        {
            // Live, or a definition not in this recording: the new settings simply apply to the
            // next plotted values.
            if (recording == null || !recording.SessionInfo.CustomSignalDefinitions.Contains(definition))
                return;
            ShowStatus("Filtering " + definition.Signal.Name);
            await recording.UpdateSignalAsync(definition, CancellationToken.None);
            var graph = GraphOf(definition);
            // The recording can be closed while the await runs, so it is checked again before
            // plotting.
            if (graph != null && recording != null)
                PlotRecording(graph);
            ShowStatus("Filtered " + definition.Signal.Name);
        }

        private void saveRecordingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveRecording();
        }

        private void SaveRecording()
        {
            // Writes only when the session has changed.
            if (recording.HasSessionChanged())
            {
                recording.Save();
                ShowStatus("Saved " + recording.RecordingFilePath);
            }
        }

        /// <summary>
        /// Asks whether to save an open recording's changed session; false when cancelled.
        /// </summary>
        private bool ConfirmCloseRecording()
        {
            if (recording == null || !recording.HasSessionChanged())
                return true;
            // Yes saves and continues, No continues without saving, and Cancel or dismissing the
            // box returns false.
            switch (MessageBox.Show(this, "Save the changes to " + Path.GetFileName(recording.RecordingFilePath) + "?", "BioCapture", MessageBoxButtons.YesNoCancel))
            {
                case DialogResult.Yes:
                    SaveRecording();
                    return true;
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        private void CloseRecording()
        {
            // The slider exists only with a recording, so it is removed first.
            if (timeSliderHost != null)
            {
                Controls.Remove(timeSliderHost);
                timeSliderHost.Dispose();
                timeSliderHost = null;
            }
            if (recording != null)
            {
                // Graphs are cleared only when a recording was open; live graphs stay.
                ClearGraphs();
                recording.Dispose();
                recording = null;
            }
            UpdateMenus();
        }

        private void realTimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only while a slider exists; a new slider takes the checked state when created.
            if (timeSliderHost != null)
                SetTimeSliderRealTime(realTimeToolStripMenuItem.Checked);
        }

        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // ExportDialog is WPF-based, so it is built in a NoInlining method whose failure
                // is caught here.
                ShowExportDialog();
            }
            catch (Exception ex) when (IsWpfMissing(ex))
            {
                ShowStatus("Export needs WPF, which can't run here.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowExportDialog()
        {
            using (var dialog = new ExportDialog(recording, realTimeToolStripMenuItem.Checked, recording.SessionInfo.CustomSignalDefinitions))
                dialog.ShowDialog(this);
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Prints every graph; the cast requires each graph to be a GraphControl.
            using (var document = new GraphPrintDocument { GraphControlsToPrint = graphs.Cast<GraphControl>().ToList() })
            using (var dialog = new PrintDialog { Document = document })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    document.Print();
            }
        }

        private async void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string inputFile, outputFile;
            using (var dialog = new OpenFileDialog { Title = "BioRadio SD-card file", Filter = "All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                inputFile = dialog.FileName;
            }
            // Proposes the input's name with .bcrx, e.g. data.bin becomes data.bcrx.
            using (var dialog = new SaveFileDialog { Filter = RecordingFileFilter, DefaultExt = "bcrx", FileName = Path.GetFileNameWithoutExtension(inputFile) + ".bcrx" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                outputFile = dialog.FileName;
            }
            if (await ImportBioRadioFileAsync(inputFile, outputFile))
                MessageBox.Show(this, "Imported " + inputFile + " to " + outputFile + ".", "Import BioRadio File");
        }

        /// <summary>
        /// Converts an SD-card file to a recording, with progress in the status bar. Touches no WPF.
        /// </summary>
        internal async Task<bool> ImportBioRadioFileAsync(string inputFile, string outputFile)
        {
            // Disabled during the import; the finally's UpdateMenus re-enables it from the
            // connection state.
            importToolStripMenuItem.Enabled = false;
            statusProgressBar.Value = 0;
            statusProgressBar.Visible = true;
            ShowStatus("Importing " + inputFile);
            // Progress created on the UI thread posts reports back to it; p from 0 to 1 is scaled
            // and clamped, so 0.42 gives 42 and 1.3 gives 100.
            var progress = new Progress<double>(p => statusProgressBar.Value = (int)Math.Max(0, Math.Min(100, p * 100)));
            try
            {
                await new BioRadioRecordingImporter().ConvertBioRadioFileAsync(inputFile, outputFile, progress, ApplicationVersion);
                ShowStatus("Imported " + outputFile);
                return true;
            }
            catch (Exception ex)
            {
                ShowStatus("Import failed: " + ex.Message);
                return false;
            }
            finally
            {
                statusProgressBar.Visible = false;
                UpdateMenus();
            }
        }

        #endregion

        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the save prompt keeps the window open.
            if (!ConfirmCloseRecording())
            {
                e.Cancel = true;
                return;
            }
            // Disconnect also stops acquisition and any recording before the window closes.
            if (device != null)
                Disconnect();
            CloseRecording();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
