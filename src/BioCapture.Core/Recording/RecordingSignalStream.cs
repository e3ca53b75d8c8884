/*
 * Presents one signal of a SignalRecording as a single read-only byte stream by joining the
 * per-fragment streams the recording hands out. Length comes from the signal's sample rate and the
 * recording length at 4 bytes per sample. Fragments are opened one at a time, and each is closed
 * before the next is requested. Reads move forward across fragment boundaries, while setting
 * Position jumps to the fragment that holds that byte; Seek, SetLength, Write and Flush throw
 * NotSupportedException.
 */
using System;
using System.IO;
using RaldaRex.Devices.Common;
using System.IO.Compression;

namespace BioCapture.Recording
{
    class RecordingSignalStream<TSignal> : Stream where TSignal:Signal
    {
        private SignalRecording<TSignal> recording;
        private TSignal signal;

        // Indexes and sizes are measured in bytes
        private int fragmentIndex; // index of fragment
        internal int totalFragments;  // total number of fragments
        /// <summary>
        /// Offset within the current fragment, kept in step with totalByteIndex, which counts from
        /// the start of the signal.
        /// </summary>
        private long byteIndex;
        private long totalByteIndex;
        private long totalBytesAvailable=0; // length of the current data
        private long bytesPerFragment; // number of bytes per fragment (except last one)

        private Stream currentFragmentStream;


        public RecordingSignalStream(SignalRecording<TSignal> recording, TSignal signal)
            : this(recording, signal, 0)
        {
        }
        
        public RecordingSignalStream(SignalRecording<TSignal> recording, TSignal signal, int fragmentStartIndex)
        {
            this.recording = recording;
            this.signal = signal;

            // Example: 250 samples per second for 10 seconds gives 250 * 10 * 4 = 10000 bytes,
            // truncated to a whole number.
            totalBytesAvailable = (long)(signal.SamplesPerSecond * this.recording.RecordingLength.TotalSeconds * 4);
            bytesPerFragment = SignalRecording<TSignal>.SecondsPerRecordingFragment*signal.SamplesPerSecond*4;
            // Integer division plus one counts a partial last fragment: 25000 bytes at 10000 per
            // fragment gives 2 + 1 = 3. An exact multiple such as 20000 also gives 3.
            totalFragments = (int)(totalBytesAvailable / bytesPerFragment) +1 ;

            fragmentIndex = fragmentStartIndex;
           
            // Opens the starting fragment at once, so the recording must already provide it during
            // construction.
            currentFragmentStream = this.recording.GetStreamByFragmentIndex(signal, fragmentIndex);
        }


        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            throw new NotSupportedException();
        }

        public override long Length
        {
            get { return totalBytesAvailable; }
        }

        public override long Position
        {
            get
            {
                return totalByteIndex;
            }
            set
            {
                // Maps an absolute byte position to a fragment and an offset: 25000 with 10000 per
                // fragment gives fragment 2, offset 5000. The fragment stream is reopened only
                // when the fragment changes, and it must accept a Position.
                int newFragmentIndex = (int)(value/bytesPerFragment);
                if (newFragmentIndex != fragmentIndex)
                {
                    fragmentIndex = newFragmentIndex;
                    currentFragmentStream.Close();
                    currentFragmentStream = recording.GetStreamByFragmentIndex(signal, fragmentIndex);
                }
                byteIndex = value%bytesPerFragment;
                currentFragmentStream.Position = byteIndex;
                totalByteIndex = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int readBytes = 0;

            // At the end of the signal no more bytes are read, whatever the fragments hold.
            if (totalByteIndex >= totalBytesAvailable)
            {
                return 0;
            }

            // When the request fits in what remains of the current fragment, one read is made, and
            // it may return fewer bytes than asked.
            if (bytesPerFragment - byteIndex+1 >= count)
            {

                int read = currentFragmentStream.Read(buffer, offset, count);
                totalByteIndex += read;
                byteIndex += read;
                readBytes = read;
                // Reaching the exact end of a fragment closes it and opens the next one, unless it
                // was the last.
                if (byteIndex == bytesPerFragment)
                {
                    byteIndex = 0;
                    currentFragmentStream.Close();
                    fragmentIndex++;
                    if (fragmentIndex < totalFragments)
                    {
                        currentFragmentStream = recording.GetStreamByFragmentIndex(signal, fragmentIndex);
                    }
                }
                return readBytes;
            }




            // Read the remaining bytes in the current fragment
            int writeOffset = offset;
            // Otherwise the request spans fragments, and each pass reads at most the rest of the
            // current fragment. For example, with 10000 per fragment, byteIndex 9000 and count
            // 3000, 1000 bytes come from this fragment and 2000 from the next.
            while (readBytes < count)
            {
                int bytesToRead = (int)(bytesPerFragment - byteIndex);
                if (count - readBytes < bytesToRead)
                {
                    bytesToRead = count - readBytes;
                }
                int read = currentFragmentStream.Read(buffer, writeOffset, bytesToRead);
                // A fragment stream that returns nothing ends the read early with whatever was
                // gathered so far.
                if (read == 0)
                {
                    break;
                }

                byteIndex += read;
                totalByteIndex += read;
                readBytes += read;
                writeOffset += read;

                if (byteIndex == bytesPerFragment)
                {
                    byteIndex = 0;
                    currentFragmentStream.Close();
                    fragmentIndex++;
                    // After the last fragment no new stream is opened and the loop stops.
                    if (fragmentIndex >= totalFragments)
                    {
                        break;
                    }else
                    {
                        currentFragmentStream = recording.GetStreamByFragmentIndex(signal, fragmentIndex);
                    }
                }
            }

            return readBytes;
        }

        /// <summary>
        /// Closes only the fragment stream currently open, since earlier ones were closed as
        /// reading moved past them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                currentFragmentStream.Close();
            base.Dispose(disposing);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
