using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RaldaRex.SignalProcessing.EventMarkers
{
    /// <summary>
    /// Event occurrence: the index of the marker and the time it was recorded, stored as XML.
    /// </summary>
    public class RecordedEvent
    {
        int eventIndex = 0;
        public int EventIndex { get { return eventIndex; } set { eventIndex = value; } }

        TimeSpan recordedTime = new TimeSpan();

        [XmlIgnore]
        public TimeSpan RecordedTime
        {
            get { return recordedTime; }
            set { recordedTime = value; }
        }

        /// <summary>
        /// Workaround since we can't seralize a TimeSpan element outside the assembly in which it is referenced
        /// </summary>
        [Browsable(false), XmlElement("RecordedTime"), EditorBrowsable(EditorBrowsableState.Never)]
        public long TimeSinceLastEventTicks
        {
            get { return recordedTime.Ticks; }
            set 
            { 
                recordedTime = new TimeSpan(value);
            }
        }
    }
}
