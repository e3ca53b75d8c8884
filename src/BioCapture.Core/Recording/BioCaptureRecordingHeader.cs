using System;
using System.Xml.Serialization;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.Devices.Common;
using RaldaRex.SignalProcessing.EventMarkers;
using System.Collections.Generic;

namespace BioCapture.Recording
{
    /// <summary>
    /// Header stream for a BioCapture recording.
    /// </summary>
    public class BioCaptureRecordingHeader
    {
        private string version;
        private BioCaptureSession sessionInfo;
        /// <summary>
        /// 1 second is 10,000,000 ticks, so a 2-minute recording stores 1,200,000,000.
        /// </summary>
        private Int64 recordingLengthTicks;
        private DateTime recordingStartTime;
        private string applicationVersion;
        private List<RecordedEvent> eventList = new List<RecordedEvent>();

        /// <summary>
        /// The version of the BioCapture application that was used to make this recording.
        /// </summary>
        public string Version { get { return version; } set { version = value; } }

        /// <summary>
        /// The session metadata object stored for this recording.
        /// </summary>
        public BioCaptureSession SessionInfo { get { return sessionInfo; } set { sessionInfo = value; } }

        /// <summary>
        /// The length of the recording in ticks (a tick is 100ns).
        /// </summary>
        public Int64 RecordingLengthTicks { get { return recordingLengthTicks; } set { recordingLengthTicks = value; } }

        /// <summary>
        /// The absolute start time of this recording.
        /// </summary>
        public DateTime RecordingStartTime { get { return recordingStartTime; } set { recordingStartTime = value; } }

        public string ApplicationVersion { get { return applicationVersion; } set { applicationVersion = value; } }

        /// <summary>
        /// Total number of packets recorded
        /// </summary>
        public int TotalPackets { get; set; }
        /// <summary>
        /// Number of packets missed during this recording
        /// </summary>
        public int MissingPacketCount { get; set; }

        /// <summary>
        /// XmlSerializer fills this list on load. Assigning a new list replaces it rather than
        /// merging.
        /// </summary>
        public List<RecordedEvent> EventList { get { return this.eventList; } set { this.eventList = value; } }
    }
}
