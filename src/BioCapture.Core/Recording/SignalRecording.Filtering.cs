using System;
using System.IO;
using System.Text;
using System.Threading;
using RaldaRex.SignalProcessing.Filtering;

namespace BioCapture.Recording
{
    public partial class SignalRecording<TSignal>
    {
        /// <summary>
        /// Samples read, scaled and filtered per step; the token is checked between steps.
        /// </summary>
        private const int FilterChunkSampleCount = 4096;

        /// <summary>
        /// Writes the signal's recorded values, scaled by the definition's Gain and Offset and
        /// passed through its filter and notch (each from a fresh state), into a new *.bcrxtmp
        /// file that replaces the signal's earlier one in _filteredData. Runs for one definition
        /// wait for each other.
        /// </summary>
        private void ProcessFilteredData(CustomSignalDefinition signalDef, CancellationToken ct)
        {
            // Runs for one definition never overlap: they share its notch filter, and the last to
            // run reads the definition's final values throughout.
            lock (signalDef)
            {
                var signal = signalDef.Signal as TSignal;
                IFilter customFilter = signalDef.FilterInfo == null ? null : signalDef.FilterInfo.GetNewFilter();
                IFilter notchFilter = signalDef.NotchFilter;
                notchFilter?.Reset();

                var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bcrxtmp");
                var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                try
                {
                    long remaining = (long)(RecordingLength.TotalSeconds * signal.SamplesPerSecond);
                    using (var reader = GetSignalRawDataReader(signal))
                    using (var writer = new BinaryWriter(fileStream, Encoding.Default, true))
                    {
                        var buffer = new double[FilterChunkSampleCount];
                        int count = buffer.Length;
                        while (remaining > 0 && count == buffer.Length)
                        {
                            ct.ThrowIfCancellationRequested();
                            count = 0;
                            try
                            {
                                while (count < buffer.Length && count < remaining)
                                {
                                    buffer[count] = signalDef.GetScaledValue(reader.ReadSingle());
                                    count++;
                                }
                            }
                            catch (EndOfStreamException)
                            {
                            }
                            remaining -= count;
                            var chunk = buffer;
                            if (count < buffer.Length)
                            {
                                chunk = new double[count];
                                Array.Copy(buffer, chunk, count);
                            }
                            if (count > 0)
                            {
                                WriteFilteredData(chunk, writer, customFilter, notchFilter, count);
                            }
                        }
                        writer.Flush();
                    }
                }
                catch
                {
                    fileStream.Dispose();
                    File.Delete(path);
                    throw;
                }

                lock (_filteredData)
                {
                    FileStream earlier;
                    if (_filteredData.TryGetValue(signal, out earlier))
                    {
                        earlier.Dispose();
                        File.Delete(earlier.Name);
                    }
                    _filteredData[signal] = fileStream;
                }
            }
        }
    }
}
