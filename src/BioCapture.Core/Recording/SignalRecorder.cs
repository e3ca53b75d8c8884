using System;
using System.Collections.Generic;
using System.Linq;

namespace BioCapture.Recording
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.IO.Compression;
    using System.Xml.Serialization;
    using System.Threading;
    using Ionic.Zip;
    using RaldaRex.Devices.Common;
    using RaldaRex.Devices.BioRadio;
    using RaldaRex.SignalProcessing.EventMarkers;


    /// <summary>
    /// Writes enabled channels into one zip archive, saving finished fragments and an XML header as
    /// fragments arrive and again when the recording is stopped.
    /// </summary>
    public class SignalRecorder<TSignal> : IDisposable
    where TSignal: Signal
    {
        private BioCaptureSession sessionInfo;
        private Dictionary<BioRadioSignal,SignalFragmentWriter> signalWriterDict = null;
        private string recordingFileName = null;
        private string applicationVersion = null;
        private bool savedAndClosed = false;
        private DateTime recordStartTime = DateTime.MinValue;

        private List<RecordedEvent> eventList = new List<RecordedEvent>();
        private ZipFile recordingFile = null;

        // Fragments that have been computed since last save of the recording
        private List<FragmentEventArgs> currentPendingFragments = new List<FragmentEventArgs>();

        private BioCaptureSession SessionInfo
        {
            get
            {
                return this.sessionInfo;
            }
            set
            {
                this.sessionInfo = value;
            }
        }
        private Dictionary<BioRadioSignal,SignalFragmentWriter> SignalWriterDict
        {
            get
            {
                return this.signalWriterDict;
            }
            set
            {
                this.signalWriterDict = value;
            }
        }
        public string RecordingFileName
        {
            get
            {
                return this.recordingFileName;
            }
            private set
            {
                this.recordingFileName = value;
            }
        }
        public string ApplicationVersion
        {
            get
            {
                return this.applicationVersion;
            }
            private set
            {
                this.applicationVersion = value;
            }
        }
        private bool SavedAndClosed
        {
            get
            {
                return this.savedAndClosed;
            }
            set
            {
                this.savedAndClosed = value;
            }
        }
        private DateTime RecordStartTime
        {
            get
            {
                return this.recordStartTime;
            }
            set
            {
                this.recordStartTime = value;
            }
        }

        private List<RecordedEvent> EventList
        {
            get
            {
                return this.eventList;
            }
            set
            {
                this.eventList = value;
            }
        }

        public ulong MissedPacketCount
        {
            get;
            set;
        }

        public ulong TotalPacketCount
        {
            get;
            set;
        }

        public ZipFile RecordingFile
        {
            get
            {
                return this.recordingFile;
            }
            set
            {
                this.recordingFile = value;
            }
        }
        /// <summary>
        /// Constructor for SignalRecorder
        /// </summary>
        public SignalRecorder(IDaqDevice device, BioCaptureSession sessionInfo, string recordingFileName, string applicationVersion, DateTime startTime)
        {
            this.SessionInfo = sessionInfo;

            this.RecordingFileName = recordingFileName;
            // Any existing file with this name is replaced, so an earlier recording at the same
            // path is lost.
            if (File.Exists(recordingFileName))
            {
                File.Delete(recordingFileName);
            }
            // Fragments are already deflated, so the archive stores entries without compressing
            // them again.
            using (this.RecordingFile = new ZipFile(recordingFileName)
            {
                CompressionLevel = Ionic.Zlib.CompressionLevel.None
            })
            {
                // Saving an empty archive here lets later saves open the file with ZipFile.Read,
                // which needs an existing archive.
                this.RecordingFile.Save();
            }

            //Creates a writer for every enabled signal
            this.SetUpWriters(sessionInfo);

            this.ApplicationVersion = applicationVersion;
            this.RecordStartTime = startTime;
        }
        /// <summary>
        /// Allows users to add a configuration file to their recording to be imported when datadownloader is run.
        /// 
        /// </summary>
        private void AddChannelConfigFile()
        {
            string resultPath = this.CreateChannelConfigFile();
            using (this.RecordingFile = ZipFile.Read(this.RecordingFileName))
            {
                this.RecordingFile.AddFile(resultPath, "");
                this.RecordingFile.Save();
            }
            
            File.Delete(resultPath);
        }




        // Creates writers w/ event handlers for each Signal
        private void SetUpWriters(BioCaptureSession session)
        {
            SignalWriterDict = new Dictionary<BioRadioSignal, SignalFragmentWriter>();
            int sensorIndex = 0;
            foreach (var signalDefinition in session.CustomSignalDefinitions)
            {
                if (signalDefinition.Signal.Enabled)
                {
                    // Base names are counted over enabled signals only, so the second enabled
                    // channel writes "1_0.rec", "1_1.rec" and so on.
                    var fragmentWriter = new SignalFragmentWriter(signalDefinition.Signal, sensorIndex++.ToString());
                    fragmentWriter.FragmentComplete += fragmentWriter_FragmentCommitted;
                    this.SignalWriterDict[signalDefinition.Signal] = fragmentWriter;
                }
            }
        }

        // Handle completion of a chunk file write
        void fragmentWriter_FragmentCommitted(object sender, FragmentEventArgs e)
        {
            lock (currentPendingFragments)
            {
                currentPendingFragments.Add(e);
            }
            // The count is read outside the lock. A save is queued once the list reaches twice the
            // channel count, e.g. 8 fragments for 4 channels, and again for each fragment while a
            // failed save leaves it above that number.
            if (currentPendingFragments.Count >= SignalWriterDict.Count * 2) // once we have chunks from all channels...
            {

                // Saving runs on a pool thread so the caller feeding samples is not held up by
                // disk writes. A failed save there leaves its fragments pending for the next save;
                // the one in StopAndClose reports a failure to its caller.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try { AutoSaveRecording(o); }
                    catch (Exception) { }
                });
            }
        }

         // This function's signature matches that of System.Threading.WaitCallback, so it can run in a separate thread.
        // It's use is optional.
        // It can be used to automatically save the recording to a temporary file to prevent data loss during a recording.
        private void AutoSaveRecording(object o)
        {
            // Holding the lock for the whole save makes fragment handlers wait until the pending
            // list has been written and cleared.
            lock (currentPendingFragments)
            {
                if (currentPendingFragments.Count > 0)
                {
                    // The archive is reopened from disk for each save, so RecordingFile only
                    // refers to a live archive inside this block.
                    using (RecordingFile = ZipFile.Read(RecordingFileName))
                    {
                        foreach (var f in currentPendingFragments)
                        {
                            RecordingFile.AddEntry(f.FileName, f.DataChunk);
                        }
                        var header = CreateRecordingHeader();
                        // The header is replaced on every save so the recording length and packet
                        // counts match the fragments stored so far.
                        RecordingFile.UpdateEntry("header.xml", header);
                        int retryCount = 0;
                        bool success = false;
                        do
                        {
                            try
                            {
                                RecordingFile.Save();
                                success = true;
                            }
                            catch
                            {
                                // Save is tried up to four times in total; the fourth failure is
                                // rethrown and the pending fragments stay in the list.
                                if (++retryCount > 3) throw;
                            }
                        } while (!success); // Do help dealing with disk lock issues

                    }
                    currentPendingFragments.Clear();
                }
            }
        }

        /// <summary>
        /// Adds sample values of a signal to the recording.
        /// </summary>
        /// <param name="signal">example, this.device.Signals.EmgSignals[0]</param>
        /// <param name="values">the sample values to write</param>
        public void AddData(BioRadioSignal signal, double[] values)
        {
            // A signal with no writer, such as one not enabled when the recorder was built, throws
            // KeyNotFoundException.
            var writer = this.SignalWriterDict[signal];

            foreach (var value in values)
            {
                // Samples are narrowed from double to float, losing precision beyond float range
                // and resolution.
                writer.Write((float)value);
            }
        }

        /// <summary>
        /// Allows users to add an event to a SignalRecorder
         /// </summary>
        /// <param name="eventIndex"> An integer between 1 and 255. </param>
        public void AddEvent(int eventIndex)
        {
            // The event time is measured from the given start time with the local clock.
            TimeSpan timePassed = DateTime.Now.Subtract(this.RecordStartTime);
            this.EventList.Add(new RecordedEvent { EventIndex = eventIndex, RecordedTime = timePassed });
        }

        public void AddEvent(TimeSpan timeOfButtonPress)
        {
            // Events added this way always have index 0.
            this.EventList.Add(new RecordedEvent { EventIndex = 0, RecordedTime = timeOfButtonPress});
        }

        public void AddEvent(int eventIndex, TimeSpan timeOfButtonPress)
        {
            this.EventList.Add(new RecordedEvent { EventIndex = eventIndex, RecordedTime = timeOfButtonPress});
        }

        /// <summary>
        /// Stops and closes a recording, saves the given information to a file.
        /// </summary>
        public void Dispose()
        {
            if (!SavedAndClosed)
            {
                this.StopAndClose();
            }
        }

        public void StopAndClose()
        {
            foreach (var writer in SignalWriterDict.Values)
            {
                writer.Close();
            }

            // Set before saving so a later Dispose does not close the writers a second time, even
            // if the save throws.
            SavedAndClosed = true; // Avoids problems with Dispose being called again after this method
            // Runs on the calling thread, so the final fragments and header are saved before this
            // method returns.
            AutoSaveRecording(null);
        }


        // Returns the serialization of the header file byte array.
        private byte[] CreateRecordingHeader()
        {
            
            BioCaptureRecordingHeader header = new BioCaptureRecordingHeader();
            header.SessionInfo = SessionInfo;
            // Length comes from the first writer only and counts committed samples, e.g. 30000
            // samples at a 4 ms interval give 120 seconds; with no enabled channels First throws.
            header.RecordingLengthTicks = this.SignalWriterDict.Values.First().ValuesWrittenCount * this.SignalWriterDict.Values.First().Signal.SampleInterval.Ticks;
            header.Version = "2.0";
            header.ApplicationVersion = this.ApplicationVersion;
            header.RecordingStartTime = this.RecordStartTime;
            header.EventList = this.EventList;
            // The packet counts are cast to int, so values beyond int range do not keep their
            // value.
            header.MissingPacketCount = (int)this.MissedPacketCount;
            header.TotalPackets = (int)this.TotalPacketCount;
            XmlSerializer serializer = new XmlSerializer(typeof(BioCaptureRecordingHeader));

            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, header);
                return stream.ToArray();
            }
        }

        // Return the path of the channel config file
        private string CreateChannelConfigFile()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<TSignal>));

            // The same fixed file name in the temp folder is used every time and overwritten.
            string result = Path.GetTempPath() + "/" + "ChannelList.xml";
            var signalList = SignalWriterDict.Keys.ToList();

            using (StreamWriter sw = new StreamWriter(result, false))
            {

                serializer.Serialize(sw, signalList);
            }

            return result;
        }
    }

}
