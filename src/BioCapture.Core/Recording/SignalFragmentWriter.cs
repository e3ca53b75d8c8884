using RaldaRex.Devices.Common;
using System;
using System.Linq;
using System.IO;
using System.IO.Compression;

namespace BioCapture.Recording
{
    class FragmentEventArgs : EventArgs
    {
        public string FileName { get; private set; }
        public byte[] DataChunk { get; private set; }
        public FragmentEventArgs(string fileName, byte[] chunk)
        {
            FileName = fileName;
            DataChunk = chunk;
        }
    }

    /// <summary>
    /// Buffers one signal's samples as 4-byte floats into deflate-compressed fragments of 120
    /// seconds each, handing every finished fragment to listeners instead of writing it to disk.
    /// </summary>
    class SignalFragmentWriter
    {
        private const int SecondsPerFragmentFile = 120;

        private string currentFileName;
        private string tempFilePath;
        private DeflateStream currentDeflateStream;
        private BinaryWriter writer;
        private long valuesWrittenCount = 0;
        private long totalValuesCommittedCount = 0;
        private MemoryStream chunkBuffer;
        
        private Signal signal;

        private string signalFileNameBase;

        public SignalFragmentWriter(Signal signal, string signalFileNameBase)
        {
            this.signal = signal;
            this.signalFileNameBase = signalFileNameBase;
            CreateNextWriter();
        }


        public event EventHandler<FragmentEventArgs> FragmentComplete;

        public long ValuesWrittenCount { get { return totalValuesCommittedCount; } }

        private void CreateNextWriter()
        {
            if (writer != null)
            {
                CommitFragment(); // the next fragment is being started, so let any listeners know we're done with this one
            }

            // The fragment index is derived from samples written so far; at 250 samples per
            // second, 60000 samples give index 2, so the fragment is named "<base>_2.rec".
            long fileIndex = valuesWrittenCount / (SecondsPerFragmentFile * signal.SamplesPerSecond);
            currentFileName = string.Format("{0}_{1}.rec", signalFileNameBase, fileIndex);
            chunkBuffer = new MemoryStream();
            // leaveOpen is true so that disposing the deflate stream does not dispose chunkBuffer
            // before its bytes are copied out.
            currentDeflateStream = new DeflateStream(chunkBuffer, CompressionMode.Compress, true);
            writer = new BinaryWriter(currentDeflateStream);
        }

        // Commit current writers and raise FragmentComplete event so this chunk can be written to the recording file
        private void CommitFragment()
        {
            writer.Flush();
            // MUST call Flush on DeflateStream for all remaining compressed bytes to be written
            currentDeflateStream.Flush();
            // Disposing the deflate stream writes the final compressed block, so ToArray must come
            // after it or the fragment is truncated.
            currentDeflateStream.Dispose();
            byte[] chunkContents = chunkBuffer.ToArray();
            writer.Close();
            chunkBuffer.Dispose();
            // ValuesWrittenCount reports only samples in fragments already handed on, not samples
            // still buffered; it is set first, as a listener may save the header at once.
            totalValuesCommittedCount = valuesWrittenCount;
            // Listeners get the whole compressed fragment as a byte array, and a fragment with no
            // samples is still raised.
            if (FragmentComplete != null) FragmentComplete(this, new FragmentEventArgs(currentFileName, chunkContents));
        }

        public void Write(float value)
        {
            writer.Write(value);
            valuesWrittenCount += 1;
            // A fragment is finished exactly when the sample count reaches a whole multiple of 120
            // seconds of samples.
            if (valuesWrittenCount % (signal.SamplesPerSecond * SecondsPerFragmentFile) == 0)
            {
                CreateNextWriter();
            }

        }

        public Signal Signal
        {
            get { return signal; }
        }

        public void Close()
        {
            // Raises FragmentComplete for the partial last fragment.
            CommitFragment();
        }
    }
}
