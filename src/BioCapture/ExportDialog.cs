/*
 * Exports a recording's signals to a delimited text file, with one row for each sample of the
 * fastest signal. The constructor splits the chosen signals into fast ones (those at the top rate)
 * and slow ones. Clicking Export asks for a file name and runs ExportTask on a worker thread,
 * which reports elapsed seconds back to the progress bar. ExportTask opens one reader per signal
 * and writes a header. It then loops, writing a timestamp, the fast values, the held slow values
 * and the event marker flags, until a stream ends. The dialog closes after the export, whether it
 * succeeded or failed.
 */
using BioCapture.Recording;
using RaldaRex.Devices.BioRadio;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BioCapture
{
    public partial class ExportDialog : Form
    {
        SignalRecording<BioRadioSignal> recording;
        public SignalRecording<BioRadioSignal> Recording
        {
            get { return recording; }
            set { recording = value; }
        }
        /// <summary>
        /// Holds one reader per exported signal. ExportTask fills it in fast-then-slow order, and
        /// the end-of-data check looks at the first reader it yields.
        /// </summary>
        Dictionary<CustomSignalDefinition, BinaryReader> signalReaderDict;
        /// <summary>
        /// Comma by default. ExportTask switches it to a tab before writing anything if the Tab
        /// button is checked.
        /// </summary>
        string delimiter = ",";
        /// <summary>
        /// When true, timestamps count up from RecordingStartTime; otherwise they show elapsed
        /// time.
        /// </summary>
        bool shouldUseRealTime;
        /// <summary>
        /// Fixes the row rate: fastSignals[0] supplies both the per-row time step and the divisor
        /// used to pace the slow signals.
        /// </summary>
        List<CustomSignalDefinition> fastSignals = new List<CustomSignalDefinition>();
        List<CustomSignalDefinition> slowSignals = new List<CustomSignalDefinition>();


        public ExportDialog(SignalRecording<BioRadioSignal> recording, bool shouldUseRealTime, List<CustomSignalDefinition> signalsToExport)
        {
            InitializeComponent();

            this.Recording = recording;
            this.shouldUseRealTime = shouldUseRealTime;
            signalReaderDict = new Dictionary<CustomSignalDefinition, BinaryReader>();

            // The top rate is taken over the exported signals, so at least one of them is fast.
            // A signal counts as fast only when its rate exactly equals that rate.
            var highestRate = signalsToExport.Where(p => p != null).Max(p => p.Signal.SamplesPerSecond);

            foreach (var signal in signalsToExport)
            {
                if (signal == null)
                {
                    continue;
                }

                if (signal.Signal.SamplesPerSecond == highestRate)
                    fastSignals.Add(signal);
                else
                    slowSignals.Add(signal);
            }
            // The maximum is the recording length truncated to whole seconds, the same unit
            // ExportTask reports, so a 90.7 s recording gives 90.
            ExportProgressBar.theProgressBar.Maximum = (int)Recording.RecordingLength.TotalSeconds;
            ExportProgressBar.theProgressBar.Minimum = 1;
            ExportProgressBar.theProgressBar.Value = 0;
            ExportProgressBar.Progress = 0;
        }

        private void ExportTask(IProgress<int> progress)
        {
            foreach (CustomSignalDefinition signal in fastSignals.Concat(slowSignals))
            {
                if (ExportRawRadioButton.Checked)
                    signalReaderDict[signal] = Recording.GetSignalRawDataReader(signal.Signal);
                else
                    signalReaderDict[signal] = Recording.GetSignalProcessedDataReader(signal.Signal);

                // Rewinds each reader so every export starts from the first sample, wherever an
                // earlier use left the stream.
                signalReaderDict[signal].BaseStream.Position = 0;
            }

            if (TabRadioButton.Checked)
                delimiter = "\t";

            using (StreamWriter writer = new StreamWriter(saveFileDialog1.FileName))
            {
                WriteHeaderRow(writer);

                var totalRelativeTime = new TimeSpan();
                // Starts at the default DateTime, midnight, so formatting it as HH:mm:ss shows
                // elapsed time; after 1.5 s a row reads 00:00:01.5.
                var totalAbsoluteTime = new DateTime();
                var totalRealAbsoluteTime = Recording.RecordingStartTime;
                // Every row moves all three clocks forward by this one fast-signal interval.
                var timeInterval = fastSignals[0].Signal.SampleInterval;

                int eventsWritten = 0;

                int slowSamplesWritten = 0;
                List<double> slowValues = new List<double>();

                try
                {
                    // Row 0 is a multiple of every ratio, so this reads a first value from each
                    // slow signal and fills slowValues before any row is written.
                    LoadNextSlowValues(slowValues, 0);

                    while (true)
                    {
                        // The loop has no other exit. It stops when the first reader's stream is
                        // used up, or when any ReadSingle runs past its end. Both raise
                        // EndOfStreamException, and the catch below treats that as normal
                        // completion. The finally closes the readers on every exit.
                        if (signalReaderDict.Any() && signalReaderDict.Values.First().BaseStream.Position >= signalReaderDict.Values.First().BaseStream.Length)
                        {
                            throw new EndOfStreamException();
                        }

                        WriteTimestamp(writer, totalAbsoluteTime, totalRealAbsoluteTime);

                        WriteFastSignals(writer);

                        WriteSlowSignals(writer, ref slowSamplesWritten, slowValues);

                        WriteEventMarkers(writer, totalRelativeTime, timeInterval, eventsWritten);
                        writer.WriteLine();

                        totalRelativeTime += timeInterval;
                        totalAbsoluteTime += timeInterval;
                        totalRealAbsoluteTime += timeInterval;

                        // Progress<int> was created on the UI thread, so the report is posted
                        // there rather than touching the control from this worker thread.
                        if (progress != null)
                            progress.Report((int)totalRelativeTime.TotalSeconds);
                    }
                }
                catch (EndOfStreamException)
                {
                }
                finally
                {
                    foreach (var reader in signalReaderDict.Values)
                    {
                        reader.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one 0 or 1 column for each configured marker. It writes 1 when some event with
        /// that index falls in the half-open window from this row's time to the next row's. For
        /// example, with a 4 ms interval and a row at 1.000 s, an event at 1.002 s marks 1, but one
        /// at 1.004 s goes to the next row.
        /// </summary>
        private void WriteEventMarkers(StreamWriter writer, TimeSpan totalRelativeTime, TimeSpan timeInterval, int eventsWritten)
        {
            for (int i = 0; i < Recording.SessionInfo.EventMarkerSettings.Count; i++)
            {
                // Once the event list holds no more entries than eventsWritten, the search is
                // skipped and the column is 0.
                if (Recording.EventList.Count > eventsWritten)
                {
                    var matchingEvents = Recording.EventList.Where(ev => ev.EventIndex == i && ev.RecordedTime >= totalRelativeTime && ev.RecordedTime < totalRelativeTime.Add(timeInterval));
                    if (matchingEvents.Count() > 0)
                    {
                        writer.Write("{0}{1}", 1, delimiter);
                        eventsWritten++;
                        continue;
                    }
                }
                writer.Write("{0}{1}", 0, delimiter);
            }
        }

        /// <summary>
        /// The caller keeps the row count in slowSamplesWritten, passed by ref so it persists
        /// across rows; slowValues carries the held values between rows.
        /// </summary>
        private void WriteSlowSignals(StreamWriter writer, ref int slowSamplesWritten, List<double> slowValues)
        {
            // The first row's values were loaded before the loop. Later rows load theirs here,
            // after the end check, so streams that end together stop the export between rows.
            if (slowSamplesWritten > 0)
                LoadNextSlowValues(slowValues, slowSamplesWritten);
            slowSamplesWritten++;

            foreach (var value in slowValues)
            {
                // The invariant culture always writes '.' as the decimal mark, so values never
                // contain a comma that would clash with the comma delimiter.
                writer.Write(value.ToString(CultureInfo.InvariantCulture));
                writer.Write(delimiter);
            }
        }

        private void WriteFastSignals(StreamWriter writer)
        {
            foreach (var signal in fastSignals.OrderBy(s => s.Signal.Configuration.ChannelIndex))
            {
                // ReadSingle reads a 4-byte float. Running past the end raises
                // EndOfStreamException, which ExportTask treats as the end of the export.
                double val = signalReaderDict[signal].ReadSingle();

                writer.Write(val.ToString(CultureInfo.InvariantCulture));
                writer.Write(delimiter);
            }
        }

        private void WriteTimestamp(StreamWriter writer, DateTime timeStamp, DateTime realTimeStamp)
        {
            if (shouldUseRealTime)
            {
                // FFFF drops trailing zeros of the fraction, so a quarter second prints as .25.
                writer.Write("{0}{1}", realTimeStamp.ToString(@"yyyy-MM-dd HH:mm:ss.FFFF"), delimiter);
            }
            else
            {
                writer.Write("{0}{1}", timeStamp.ToString(@"HH:mm:ss.FFFF"), delimiter);
            }
        }

        /// <summary>
        /// Updates slowValues in place, by position in channel order. Signals that are not due on
        /// this row keep their previous value.
        /// </summary>
        void LoadNextSlowValues(List<double> slowValues, int row)
        {
            int i = 0;
            foreach (var signal in slowSignals.OrderBy(s => s.Signal.Configuration.ChannelIndex))
            {
                // Each slow signal keeps its value for as many rows as the fast rate is a
                // multiple of its own rate, for example 4 rows for 64 Hz beside 256 Hz.
                if (row % (fastSignals[0].Signal.SamplesPerSecond / signal.Signal.SamplesPerSecond) == 0)
                {
                    double val = signalReaderDict[signal].ReadSingle();
                    // The first call grows the list, and later calls overwrite the same slots,
                    // keeping positions in line with the header.
                    if (i < slowValues.Count)
                        slowValues[i] = val;
                    else
                        slowValues.Add(val);
                }
                i++;
            }
        }

        /// <summary>
        /// Header columns follow the same order as each data row: time, fast signals by channel,
        /// slow signals by channel, then markers. Every field, the last included, is followed by
        /// the delimiter.
        /// </summary>
        void WriteHeaderRow(StreamWriter writer)
        {
            if (shouldUseRealTime)
            {
                writer.Write("{0}{1}", "Real Time", delimiter);
            }
            else
            {
                writer.Write("{0}{1}", "Elapsed Time", delimiter);
            }
            foreach (var signalDef in fastSignals.OrderBy(s => s.Signal.Configuration.ChannelIndex))
            {
                writer.Write("{0}{1}", signalDef.Signal.Name, delimiter);
            }
            foreach (var signalDef in slowSignals.OrderBy(s => s.Signal.Configuration.ChannelIndex))
            {
                writer.Write("{0}{1}", signalDef.Signal.Name, delimiter);
            }
            foreach (var markerDef in Recording.SessionInfo.EventMarkerSettings)
            {
                writer.Write("{0}{1}", markerDef.Name, delimiter);
            }

            writer.WriteLine();
        }

        private async void ExportButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Disabling both buttons stops a second export from starting, and stops a close
                // from the Cancel button, while the background task is running.
                DisableButtons();

                var progressIndicator = new Progress<int>(ReportProgress);

                try
                {
                    // Any exception other than the EndOfStreamException that ExportTask handles
                    // itself reaches the catch below and is shown as an error.
                    await Task.Run(() => ExportTask(progressIndicator));

                    MessageBox.Show("Export successful.");
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Export failed: " + exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The dialog closes after both success and failure, so each dialog performs at
                    // most one export.
                    Close();
                }
            }
        }

        private void ReportProgress(int value)
        {
            ExportProgressBar.Progress = value;
        }

        private void DisableButtons()
        {
            ExportButton.Enabled = false;
            CancelButton.Enabled = false;
        }

        /// <summary>
        /// Closes without exporting. The designer also gives this button DialogResult.Cancel.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
