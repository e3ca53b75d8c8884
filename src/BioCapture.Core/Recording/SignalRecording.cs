using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Ionic.Zip;
using System.Threading.Tasks;
using System.Xml.Serialization;
using RaldaRex.Devices.Common;
using RaldaRex.SignalProcessing;
using RaldaRex.SignalProcessing.EventMarkers;
using RaldaRex.SignalProcessing.Filtering;

namespace BioCapture.Recording
{
	/// <summary>
    /// Represents a recording created by the BioCapture application. Allows reading and writing having separate index for markers and separate for samples.
	/// </summary>
	public partial class SignalRecording<TSignal> : IDisposable where TSignal : Signal
    {
        /// <summary>
        /// Duration of each "{signalIndex}_{fileIndex}.rec" fragment entry; a fragment index is
        /// presumably derived from sample time divided by this.
        /// </summary>
        internal const int SecondsPerRecordingFragment = 120;
        /// <summary>
        /// The Session the recordings was taken 
        /// </summary>
        public BioCaptureSession SessionInfo => header.SessionInfo;

        #region Private Fields
		private string tempFolder = "";
        BioCaptureRecordingHeader header;
        internal BioCaptureRecordingHeader Header
        {
            get { return header; }
            set { header = value; }
        }
        private string TempFolder
        {
            get { return tempFolder; }
            set { tempFolder = value; }
        }

		TimeSpan recordingLength;

        public TimeSpan RecordingLength
        {
            get { return recordingLength; }
            set { recordingLength = value; }
        }

        public DateTime RecordingStartTime => header.RecordingStartTime;

        ZipFile compressedFile;
        private string recordingFilePath;
        private ConcurrentBag<Task> _ongoingProcessingTasks = new ConcurrentBag<Task>();
        private CancellationTokenSource _ongoingProcessingTasksCancelSource = new CancellationTokenSource();
        private Dictionary<TSignal, RecordingSignalStream<TSignal>> _signalStreamDict = new Dictionary<TSignal, RecordingSignalStream<TSignal>>();
        private Dictionary<TSignal, FileStream> _filteredData;

        private ZipFile CompressedFile
        {
            get { return compressedFile; }
            set { compressedFile = value; }
        }

        /// <summary>
        /// Keyed by zip entry name so fragment lookups by "{signalIndex}_{fileIndex}.rec" need no
        /// scan of the archive; filled once in the constructor.
        /// </summary>
        private SortedDictionary<string, ZipEntry> SortedZipEntryDict = new SortedDictionary<string, ZipEntry>();
        public string RecordingFilePath
        {
            get { return recordingFilePath; }
            set { recordingFilePath = value; }
        }

        #endregion

        /// <summary>
        /// Gets the event list.
        /// </summary>
        /// <value>
        /// The event list.
        /// </value>
        public List<RecordedEvent> EventList => Header.EventList;

        public string ApplicationVersionNumber => Header.ApplicationVersion;

        public int TotalPacketsCount => Header.TotalPackets;

        public int MissingPackets => Header.MissingPacketCount;

        /// <summary>
        /// Prevents a default instance of the <see cref="SignalRecording{TSignal}"/> class from being created.
        /// </summary>
        private SignalRecording(string path)
        {
            RecordingFilePath = path;
			
			// Rejects non-zip files before any stream is opened, so a bad path throws here rather
			// than inside ZipFile.Read.
			if(!ZipFile.IsZipFile(path))
			{
				throw new Exception("Not a valid recording file");
			}
            // The zip opens and owns this file's stream for the object's lifetime, so a Save to
            // the same path can reopen it; it is released through Dispose or when Save moves to a
            // new path.
            CompressedFile = ZipFile.Read(path);
            foreach (ZipEntry e in CompressedFile.Entries)
            {
                SortedZipEntryDict[e.FileName] = e;
            };
			Header = ExtractHeaderFromCompressedFile();
		    // Recording length comes from the stored header ticks, not from the fragment sizes, so
		    // read limits below trust the header.
		    RecordingLength = new TimeSpan(Header.RecordingLengthTicks);
        }


        /// <summary>
		/// Loads a recording from a specified file path async
        /// </summary>
        /// <param name="path">The path of the file to load</param>
        /// <param name="ct">The cancellation token for the filtering tasks</param>
        public static async Task<SignalRecording<TSignal>> LoadAsync(string path, CancellationToken ct)
        {
            var recording = new SignalRecording<TSignal>(path);

            await recording.InitializeFilteredData(ct);
            return recording;
        }
        private async Task InitializeFilteredData(CancellationToken ct)
		{
		    _filteredData = new Dictionary<TSignal, FileStream>();
			// delete any old recording cache
		    var bcrxTmpFiles = Directory.GetFiles(Path.GetTempPath(), "*.bcrxtmp");
		    foreach (var f in bcrxTmpFiles)
		    {
                try
                {
                    File.Delete(f);
                }
                catch
                {
                    
                }
		    }
			// One background filtering task per custom signal; loading completes only after all of
			// them finish, and a failed task makes LoadAsync throw.
			foreach (var signalDef in Header.SessionInfo.CustomSignalDefinitions)
		    {
                _ongoingProcessingTasks.Add(Task.Run(() => ProcessFilteredData(signalDef, ct)));
            }
		    await Task.WhenAll(_ongoingProcessingTasks.ToArray());
		}

		/// <summary>
		/// Filters may return a new or resized array, so the result is reassigned; only the first
		/// count samples are written, narrowed to float.
		/// </summary>
		private static void WriteFilteredData(double[] buffer, BinaryWriter writer, IFilter customFilter, IFilter notchFilter, int count)
		{
			if (customFilter != null)
			{
				buffer = customFilter.FilterData(buffer);
			}

			// Notch filtering always runs after the custom filter.
			if (notchFilter != null)
			{
				buffer = notchFilter.FilterData(buffer);
			}

			for (var idx = 0; idx < count; idx++)
			{
				writer.Write((float)buffer[idx]);
			}
		}

		private BioCaptureRecordingHeader ExtractHeaderFromCompressedFile()
		{
            using (var outStream = new MemoryStream())
            {
                // Throws InvalidOperationException if the archive has no header.xml entry.
                CompressedFile.SelectEntries("header.xml").First().Extract(outStream);

                var serializer = new XmlSerializer(typeof(BioCaptureRecordingHeader));
                outStream.Position = 0;

                return (BioCaptureRecordingHeader) serializer.Deserialize(outStream);
            }
		}
      
		/// <summary>
		/// Reads the filtered data stream of signal from a specified time offset
		/// </summary>
		/// <param name="signal">The signal type to read from</param>
		/// <param name="count">The number of samples to read</param>
		/// <param name="valuesReadCount">Out: the actual number of sample read</param>
		/// <param name="decimateFactor">(Not implemented) If the data is oversampled, the data can be decimated</param>
		/// <param name="startTime">The time offset to read from</param>
		public double[] ReadFilteredValues(TSignal signal, DateTime startTime, int count, out int valuesReadCount,
			int decimateFactor)
		{
		    // startTime is treated as an offset: its Ticks count from DateTime.MinValue, so a
		    // value of 0:00:02 at 250 Hz gives startIndex 500 and byte position 2000.
		    double deltaSecs = startTime.Ticks / (double) TimeSpan.TicksPerSecond;
            // Throws KeyNotFoundException for a signal without a cached filtered stream.
            var fileStream = _filteredData[signal];
		    int startIndex = (int) (deltaSecs * signal.SamplesPerSecond);
		    fileStream.Position = startIndex * sizeof(float);
		    // leaveOpen is true because the cached file stream is shared and reused across reads;
		    // its position is moved by each call.
		    using (var reader = new BinaryReader(fileStream, Encoding.Default, true))
		    {
		        // Entries past valuesReadCount stay 0 when the cache ends early.
		        double[] buffer = new double[count];
		        valuesReadCount = 0;
                for (int i = 0; i < count; i++)
		        {
		            try
		            {
		                buffer[i] =  reader.ReadSingle();
		                valuesReadCount += 1;
                    }
		            catch (EndOfStreamException)
		            {
		                break;
		            }
		        }
		        return buffer;
		    }
		}


		public async Task UpdateSignalAsync(CustomSignalDefinition signalDef, CancellationToken ct)
		{
            var task = Task.Run(() => ProcessFilteredData(signalDef, ct));
            // The task is tracked with the load tasks; it waits for a run already in progress for
            // the same signal rather than cancelling it.
            _ongoingProcessingTasks.Add(task);
            await task;
		}

		private void ExtractValues(Stream outStream, TSignal signal, DateTime startTime, int count, out int valuesReadCount)
		{
            double deltaSecs = startTime.Ticks / (double)TimeSpan.TicksPerSecond;
            using (var signalReader = GetSignalReader(signal))
            {
                int startIndex = (int)(deltaSecs * signal.SamplesPerSecond);
                signalReader.BaseStream.Position = sizeof(float) * startIndex;
                valuesReadCount = 0;
                // Uses TimeOfDay, so the offset must be under 24 hours; with length 10 s, start 8
                // s and 250 Hz, at most 500 samples are read.
                var lastSampleTime = RecordingLength.Subtract(startTime.TimeOfDay).TotalSeconds;
                var maxSampleNumberLimit= (lastSampleTime * signal.SamplesPerSecond);
                count = (int)Math.Min(maxSampleNumberLimit, count);
                while (valuesReadCount < count)
                {
                    float value;
                    try
                    {
                        value = signalReader.ReadSingle();
                    }
                    catch (EndOfStreamException)
                    {
                        break;
                    }

                    // Each sample is written as 4 raw float bytes in machine byte order.
                    outStream.Write(BitConverter.GetBytes(value),0, 4);
                    valuesReadCount++;
                }

              // Closing the reader leaves the shared signal stream open because it was created
              // with leaveOpen.
              signalReader.Close();
            }
        }

        /// <summary>
        /// Reads the data stream of signal (can be a signal from a sensor or a custom signal that works on a raw signal).
        /// Allows to decimate (reduce sampling rate) of the signal while normally reading continious samples.
        /// </summary> 
        /// <param name="signal">The signal type to read from</param>
        /// <param name="startTime">The time offset to read from</param>
        /// <param name="count">The number of samples to read</param>
        /// <param name="valuesReadCount">Out: the actual number of sample read</param>
        /// <param name="decimateFactor">The factor to decimate the data, reducing the sampling rate by this factor.</param>
        public double[] ReadValues(TSignal signal, DateTime startTime, int count, out int valuesReadCount, int decimateFactor)
        {
            double deltaSecs = startTime.Ticks / (double)TimeSpan.TicksPerSecond;
            using (var signalReader = GetSignalReader(signal))
            {
                var sampleStartIndex = (int)(deltaSecs* signal.SamplesPerSecond);
                signalReader.BaseStream.Position = sizeof(float) * sampleStartIndex;
                var values = new double[count];
                valuesReadCount = 0;
                // Between kept samples, decimateFactor - 1 floats are skipped; factor 4 keeps
                // samples 0, 4, 8 and so on. A factor of 1 skips nothing; below 1 throws.
                var buffer = new byte[decimateFactor * sizeof(float)];
                var decimateByteLength = (decimateFactor - 1) * sizeof(float);

                var lastSampleTime = RecordingLength.Subtract(startTime.TimeOfDay).TotalSeconds;
                var maxSampleCountForRecordingLength = (lastSampleTime*signal.SamplesPerSecond);
                // The returned array still has the caller's original length; trailing entries stay
                // 0 when fewer are read.
                count = (int) Math.Min(maxSampleCountForRecordingLength, count);
                while (valuesReadCount < count)
                {
                    float value;
                    try
                    {
                        value = signalReader.ReadSingle();
                       
                    }
                    catch (EndOfStreamException)
                    {
                        break;
                    }
                    values[valuesReadCount++] = value;
                    if (decimateByteLength > 0)
                    {
                        try
                        {
                            var decimatedBytesRead = signalReader.Read(buffer, 0, decimateByteLength);
                            // A short skip means the stream ended, so reading stops rather than
                            // keeping a sample out of step.
                            if (decimatedBytesRead < decimateByteLength)
                                break;
                        }
                        catch (EndOfStreamException)
                        {
                            break;
                        }

                    }
                }
                signalReader.Close();
                return values;
            }
        }

        internal BinaryReader GetSignalReader(TSignal signal)
        {
            // The check runs outside the lock, so two threads can both create a stream; the later
            // assignment wins.
            if (!_signalStreamDict.ContainsKey(signal))
            {
                lock (_signalStreamDict)
                {
                    _signalStreamDict[signal] = new RecordingSignalStream<TSignal>(this, signal);
                }
            }
            // The per-signal stream is cached and shared, so concurrent readers of one signal move
            // the same position.
            return new BinaryReader(_signalStreamDict[signal], Encoding.Default, true);
        }

        private Object zipLocker = new Object();
        internal Stream GetStreamByFragmentIndex(TSignal signal, int fileIndex)
        {
            // Signal index is the position in CustomSignalDefinitions, matched by reference; a
            // missing signal gives -1 and then a missing entry key.
            var signalIndex = Header.SessionInfo.CustomSignalDefinitions.FindIndex(s => (object)s.Signal == (object)signal);
            var fileName = $"{signalIndex}_{fileIndex}.rec";
            var zipEntry = SortedZipEntryDict[fileName];
            using (var intermediateStream = new MemoryStream((int)zipEntry.UncompressedSize))
            {
                // Zip extraction from one archive is serialized because the entries share the
                // underlying file stream.
                lock (zipLocker)
                {
                    zipEntry.Extract(intermediateStream);
                }
                intermediateStream.Position = 0;
                // Entry contents are a second, raw deflate layer inside the zip entry, so they are
                // inflated again into memory.
                return new MemoryStream(Ionic.Zlib.DeflateStream.UncompressBuffer(intermediateStream.ToArray()));
            }   
        }

       public void Dispose()
        {
            CompressedFile.Dispose();
            // Filtered cache files are temporary and deleted on dispose; throws
            // NullReferenceException if loading never reached InitializeFilteredData.
            foreach (var fstream in _filteredData.Values)
            {
                var filepath = fstream.Name;
                fstream.Dispose();
                File.Delete(filepath);
            }
        }

        public BinaryReader GetSignalRawDataReader(TSignal s)
        {
            // This reader owns a new stream, not the cached one, so disposing it affects no other
            // reader.
            return new BinaryReader(new RecordingSignalStream<TSignal>(this, s));
        }

        public BinaryReader GetSignalProcessedDataReader(TSignal s)
        {
            var fStream = _filteredData[s];
            return new BinaryReader(fStream, Encoding.Default, true);
        }

        public void Save()
        {
            Save(RecordingFilePath);
        }

        public void Save(string path)
        {
            // Saving elsewhere first copies the archive, then reopens the zip on the copy; later
            // reads and saves use the new file while RecordingFilePath stays unchanged.
            if (path != RecordingFilePath)
            {
                CompressedFile.Dispose();
                File.Copy(RecordingFilePath, path, true);
                CompressedFile = new ZipFile(path);
            }

            using (MemoryStream headerResource = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(BioCaptureRecordingHeader));
                serializer.Serialize(headerResource, header);
                headerResource.Position = 0;
                // Only header.xml is replaced; sample fragments are kept as they are.
                CompressedFile.UpdateEntry("header.xml", headerResource);
                CompressedFile.Save(path);
            }
        }

        public bool HasSessionChanged()
        {
            using (var stream = new MemoryStream())
            {
                SessionInfo.SaveSession(stream);
                stream.Position = 0;
                // Compares the in-memory session with the header still stored in the archive; the
                // serialized stream above is not used in the comparison.
                var otherHeader = ExtractHeaderFromCompressedFile();
                return !otherHeader.SessionInfo.Equals(SessionInfo);
            }
        }
    }
}
