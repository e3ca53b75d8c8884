using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace RaldaRex.SignalProcessing.EventMarkers 
{
    /// <summary>
    /// Marker that ties a keyboard key, a display name and a colour to an event; stored as XML
    /// through its public properties.
    /// </summary>
    public class EventMarker
    {
        private char eventKey;
        /// <summary>
        /// Envent key assigned to this event.
        /// </summary>
        public char Key { get{return eventKey;} set{eventKey = value;}}

        private string eventName;
        /// <summary>
        /// Event name.
        /// </summary>
        public string Name { get{return eventName;} set{eventName = value;}}

        private Color eventColor;
        /// <summary>
        /// Event color
        /// </summary>
        [XmlIgnore]public Color Color { get { return eventColor; } set { eventColor = value; } }

        /// <summary>
        /// Helper property to serialize the unserializable color object.
        /// </summary>
        [XmlElement("Color")]public string ColorXmlString
        {
            // Returns the colour as text from the Color type converter, for example "Red" for a
            // named colour, so the same converter can read it back.
            get
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(Color));
                return conv.ConvertToString(Color);
            }
            // Reading XML sets Color through this setter; text the converter does not accept
            // raises an exception while loading.
            set
            {
                TypeConverter conv = TypeDescriptor.GetConverter(typeof(Color));
                Color = (Color)conv.ConvertFrom(value);

            }
        }

        /// <summary>
        /// Shared marker for events raised by the recording hardware rather than a key press. Every
        /// caller gets the same instance, so changing its fields changes it everywhere.
        /// </summary>
        public static EventMarker HardwareMarker = new EventMarker(){Key = (char)160, Name = "BioRadio Event", Color = Color.Red};

        /// <summary>
        /// Compares two markers to see if they are the same or similar.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Markers count as equal when any one of Key, Color or Name matches. Names are
            // compared without regard to case.
            if (obj == null) return false;
            if (obj is EventMarker)
            {
                var target = obj as EventMarker;
                if (target.Key == Key) return true;
                if (target.Color == Color) return true;
                if (string.Compare(target.Name, Name, true) == 0) return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
