/*
 * Converts a recorded BioRadio file into a BioCapture recording by replaying it through a virtual
 * device on a thread-pool thread. A session is first built from the virtual device's configuration
 * and signals. The file is then fed in chunks, and each chunk's scaled values go to a
 * SignalRecorder, with progress reported after every chunk. Event marker presses seen during
 * replay are collected, then written to the recorder at the end together with the packet counts,
 * before the recorder is closed.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using BioCapture.Recording;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.SignalProcessing.EventMarkers;


namespace BioCapture
{
    public class BioRadioRecordingImporter
    {
        private CommunicationErrorArgs _communicationErrorArgs;

        public async Task ConvertBioRadioFileAsync(string inputFile, string outputFile, IProgress<double> progress, string applicationVersion)
        {
            // Task.Run keeps the replay off the caller's thread; anything thrown inside surfaces
            // when the returned task is awaited.
            await Task.Run(() =>
            {
                var deviceManager = new BioRadioDeviceManager(); // use blank deviceManager proxy to create and start a virtual device
                var virtualDevice = deviceManager.CreateVirtualDevice(inputFile);
                progress?.Report(virtualDevice.Progress); // report progress 0
                var session = InitializeSession(virtualDevice);

                using (var recorder = new SignalRecorder<BioRadioSignal>(virtualDevice.BaseDevice, session, outputFile, applicationVersion, virtualDevice.RecordingStartTime))
                {
                    // Flattens the signal groups into one list of BioRadioSignal, fetched once and
                    // reused for every chunk.
                    var signals = virtualDevice.BaseDevice.SignalGroups.SelectMany(s => s).Select(i => i).OfType<BioRadioSignal>().ToList();
                    virtualDevice.BaseDevice.CommunicationError += Device_CommunicationError;
                    var bioRadioDevice = (BioRadioDevice)virtualDevice.BaseDevice;
                    // Each press time is appended to _timeOfEventMarkers and reaches the recorder
                    // only in the finally block.
                    bioRadioDevice.EventMarkerButtonPushed += (object o, BioRadioButtonEventArgs e) =>
                    {
                        _timeOfEventMarkers.Add(e.PressedTime);
                    };

                    try
                    {
                        while (!virtualDevice.EndOfFileReached)
                        {
                            virtualDevice.FeedNextChunk(10 * 1024);

                            // Signals are recorded in parallel, so recorder.AddData runs on
                            // several threads at once, one signal per call.
                            System.Threading.Tasks.Parallel.ForEach(signals, signal =>
                            {
                                recorder.AddData(signal, signal.GetScaledValueArray());
                            });

                            progress?.Report(virtualDevice.Progress); // report progress 0-1;
                        }
                    }
                    finally
                    {
                        // Runs both at end of file and when feeding throws, so markers and packet
                        // counts are written and the recorder is closed either way. Markers are
                        // added in parallel, so their insertion order is not fixed.
                        Parallel.ForEach(_timeOfEventMarkers, timeOfEventMarker =>
                        {
                            recorder.AddEvent(timeOfEventMarker);
                        });

                        recorder.MissedPacketCount = ((BioRadioDevice)virtualDevice.BaseDevice).DroppedPacketCount;
                        recorder.TotalPacketCount = (UInt64)((BioRadioDevice)virtualDevice.BaseDevice).TotalPackets;
                        recorder.StopAndClose();
                    }
                }
            });
        }

        /// <summary>
        /// Keeps only the most recent communication error.
        /// </summary>
        private void Device_CommunicationError(object sender, CommunicationErrorArgs e)
        {
            _communicationErrorArgs = e;
        }

        private List<TimeSpan> _timeOfEventMarkers = new List<TimeSpan>();

        /// <summary>
        /// Definitions must be added before InitializeSignalDefinitionFromPresets runs, because
        /// that method only visits entries already in the list. Each definition starts with gain 1
        /// and offset 0, and its preset may then overwrite these.
        /// </summary>
        private static BioCaptureSession InitializeSession(VirtualDeviceAdapter virtualDevice)
        {
            var bioCaptureSession = BioCaptureSession.Create();

            bioCaptureSession.DeviceConfig = ((BioRadioDevice)virtualDevice.BaseDevice).GetConfiguration();

            var signals = virtualDevice.BaseDevice.SignalGroups.SelectMany(s => s).Select(i => i).OfType<BioRadioSignal>().ToList();

            foreach (var brSignal in signals)
            {
                bioCaptureSession.CustomSignalDefinitions.Add(new CustomSignalDefinition(brSignal));
            }

            bioCaptureSession.InitializeSignalDefinitionFromPresets();

            return bioCaptureSession;
        }
    }
}
