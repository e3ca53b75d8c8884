/*
 * Holds the settings shared by every channel kind and converts them to and from a 35-byte
 * descriptor: index byte, type byte, 30-byte zero-padded ASCII name, big-endian preset code and a
 * flag byte. Subclasses read their own parameters from byte 35 onward and append them in GetBytes,
 * as the biopotential configuration does with four bytes. Equality ignores ChannelIndex and
 * Connected, and AssignFrom copies writable properties by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    [System.Xml.Serialization.XmlInclude(typeof(MemsChannelConfiguration))]
    [System.Xml.Serialization.XmlInclude(typeof(AuxiliaryChannelConfiguration))]
    [System.Xml.Serialization.XmlInclude(typeof(BioPotentialChannelConfiguration))]
    [System.Xml.Serialization.XmlInclude(typeof(EventMarkerChannelConfiguration))]
    [System.Xml.Serialization.XmlInclude(typeof(PulseOxChannelConfiguration))]
    [System.Xml.Serialization.XmlInclude(typeof(NotConnectedExternalSensorConfiguration))]
    public abstract class ChannelConfiguration
    {
        // The custom parameters for a channel start at byte 35 of the channel descriptor
        internal const int CustomParametersStartIndex = 35;
        
        // Size decided based upon SDK notes
        internal const int MaxChannelNameLength = 30;

        /// <summary>
        /// Each subclass returns a fixed code; GetBytes writes it as the type byte and ChannelType
        /// exposes its name as text.
        /// </summary>
        internal abstract ChannelTypeCode TypeCode { get; }

        /// <summary>
        /// Has no setter, so reflection code that sets only writable properties skips it, while the
        /// JSON converter reads it to pick the external sensor class.
        /// </summary>
        public string ChannelType
        {
            get
            {
                return this.TypeCode.ToString();
            }
        }

        /// <summary>
        /// Written as a single byte, so only 0 to 255 survive a round trip through GetBytes.
        /// </summary>
        public int ChannelIndex { get; set; }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                // Matches the 30-byte name field; a 30-character name fills it with no terminator,
                // which DecodeAscii handles by taking the whole field. A null value fails here on
                // Length.
                if (value.Length > MaxChannelNameLength)
                {
                    throw new ArgumentException($"Name cannot exceed \"{MaxChannelNameLength}\" characters");
                }

                name = value;
            }
        }

        public bool Enabled { get; set; }

        public bool Saved { get; set; }

        public bool Streamed { get; set; }

        public UInt16 PresetCode { get; set; }

        // set to true if connector pin is connected, false if not
        [System.Xml.Serialization.XmlIgnore()]
        public bool Connected { get; internal set; }
        
        private String name = String.Empty;

        /// <summary>
        /// Creates a new channel configuration with a default name
        /// </summary>
        public ChannelConfiguration()
        {
            this.Name = String.Empty;
            this.Saved = true;
            this.Streamed = true;

        }

        /// <summary>
        /// Reads the first 35 bytes; the type byte is skipped because the subclass being built
        /// already fixes TypeCode. An array shorter than 35 bytes makes one of the reads or the
        /// preset conversion throw.
        /// </summary>
        protected internal ChannelConfiguration(byte[] bytes)
        {

            
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    BinaryReader reader = new BinaryReader(ms);

                    this.ChannelIndex = reader.ReadByte();
                    reader.ReadByte(); // ChannelType

                    // this is ascii encoded
                    byte[] nameBytes = reader.ReadBytes(ChannelConfiguration.MaxChannelNameLength);
                    this.Name = DecodeAscii(nameBytes);

                    // convert to host order from network order
                    this.PresetCode = BitConverter.ToUInt16(reader.ReadBytes(2).Reverse().ToArray(), 0);
                    // Only the top four bits are used: 0xB0 gives enabled, saved and streamed but
                    // not connected.
                    byte flags = reader.ReadByte();
                    this.Enabled = ((flags & 0x80) == 0x80);
                    this.Connected = ((flags & 0x40) == 0x40);
                    this.Saved = ((flags & 0x20) == 0x20);
                    this.Streamed = ((flags & 0x10) == 0x10);
                
                }
        }

        /// <summary>
        /// Takes bytes up to the first zero, or the whole buffer if there is none, so padding
        /// written by GetBytes is dropped on reading.
        /// </summary>
        private static String DecodeAscii(byte[] buffer)
        {
            int nullTerminatorIndex = Array.IndexOf(buffer, (byte)0, 0);
            if (nullTerminatorIndex < 0)
            {
                nullTerminatorIndex = buffer.Length;
            }
            
            String str = System.Text.Encoding.ASCII.GetString(buffer, 0, nullTerminatorIndex);
            return (str != null) ? str : string.Empty;

        }
            
        /// <summary>
        /// Writes the layout the byte constructor reads, so a name of at most 30 characters
        /// round-trips, though non-ASCII characters come back as '?'.
        /// </summary>
        internal virtual byte[] GetBytes()
        {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryWriter writer = new BinaryWriter(ms);

                    writer.Write((byte)this.ChannelIndex);
                    writer.Write((byte)this.TypeCode);

                    //enforcing max length of channel name to ensure preset message isn't truncated
                    // ASCII, as the name is read back, gives one byte per character.
                    writer.Write(System.Text.Encoding.ASCII.GetBytes(this.Name.PadRight(MaxChannelNameLength, '\0')));

                    // Reversal mirrors the constructor; on a little-endian host a preset code of
                    // 258 is written as 0x01 then 0x02.
                    writer.Write(BitConverter.GetBytes(this.PresetCode).Reverse().ToArray());

                    byte flags = 0;
                    if (Enabled)
                    {
                        flags |= 0x80;
                    }

                    // Connected has an internal setter and is skipped by XML serialization, but is
                    // still encoded in the flag byte.
                    if (Connected)
                    {
                        flags |= 0x40;
                    }

                    if (Saved)
                    {
                        flags |= 0x20;
                    }

                    if (Streamed)
                    {
                        flags |= 0x10;
                    }

                    writer.Write(flags);

                    return ms.ToArray();
                }
        }

        /// <summary>
        /// A non-ChannelConfiguration argument fails the cast and null fails on first property
        /// access; both reach the catch and return false. Instances of different subclasses are
        /// never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                ChannelConfiguration c = (ChannelConfiguration)obj;
                return
                        (c.Enabled == Enabled) &&
                        (c.Name.Equals(Name)) &&
                        (c.PresetCode == PresetCode) &&
                        (c.Saved == Saved) &&
                        (c.Streamed == Streamed) &&
                        (this.GetType() == c.GetType());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses only Name and PresetCode, both compared by Equals, so equal configurations hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() ^ PresetCode.GetHashCode();
        }

        //assigns the given channelConfig's properties into the this one to update it
        internal void AssignFrom(ChannelConfiguration channelConfig)
        {
            //get all properties of channelConfig, not including read-only properties, that aren't ChannelIndex
            foreach (PropertyInfo channelProp in channelConfig.GetType().GetProperties().Where(p => p.Name != "ChannelIndex" && p.CanWrite))
            {
                // Properties come from the source's runtime type, so copying from a subclass with
                // properties this instance lacks makes SetValue throw.
                object channelPropValue = channelProp.GetValue(channelConfig);
                channelProp.SetValue(this, channelPropValue);
            }

        }

        /// <summary>
        /// Channels 11 to 20 sit two to a pod; rounding (index - 10) / 2 up gives pods 1 to 5, so
        /// 11 and 12 map to pod 1 and 20 to pod 5.
        /// </summary>
        internal int GetExternalSensorPodId()
        {
            if (this.ChannelIndex < 11 || this.ChannelIndex > 20)
            {
                throw new IndexOutOfRangeException($"The channel index {ChannelIndex} is not contained within an external sensor pod.");
            }

            int podId = (ChannelIndex - 10) / 2;

            if ((ChannelIndex - 10) % 2 > 0)
            {
                podId++;
            }

            return podId;
        }
    }

    public class BioPotentialChannelConfiguration
       : ChannelConfiguration
    {
        private static int[] ValidBitResolutions;

        static BioPotentialChannelConfiguration()
        {
            ValidBitResolutions = new int[] { 12, 16, 24 };
        }

        internal override ChannelTypeCode TypeCode
        {
            get
            {
                return ChannelTypeCode.BioPotential;
            }
        }

        public int Gain { get; set; }

        public BioPotentialChannelMode OperationMode { get; set; }

        public CouplingType Coupling { get; set; }

        /// <summary>
        /// The static constructor fills the array before any instance initializer reads it, so the
        /// default resolution is 12.
        /// </summary>
        private int bitResolution = ValidBitResolutions[0];

        public int BitResolution
        {
            get
            {
                return bitResolution;
            }
            set
            {
                // Any value other than 12, 16 or 24 throws, including one read from a descriptor,
                // which then fails construction.
                bool isValidResolution = ValidBitResolutions.Contains(value);
                if (isValidResolution)
                {
                    this.bitResolution = value;
                }
                else
                {
                    throw new ArgumentException("Invalid bit resolution");
                }
            }
        }

        /// <summary>
        /// The base constructor consumes bytes 0 to 34; the four custom bytes follow in the order
        /// GetBytes writes them.
        /// </summary>
        internal BioPotentialChannelConfiguration(byte[] bytes)
            : base(bytes)
        {
            // Read the custom parameters
            using (MemoryStream stream = new MemoryStream(bytes.Skip(ChannelConfiguration.CustomParametersStartIndex).ToArray()))
            {
                // Custom parts
                BinaryReader reader = new BinaryReader(stream);
                this.Gain = reader.ReadByte();
                this.OperationMode = (BioPotentialChannelMode)reader.ReadByte();
                this.Coupling = (CouplingType)reader.ReadByte();
                this.BitResolution = reader.ReadByte();
            }
        }

        public BioPotentialChannelConfiguration() : base() { }

        internal override byte[] GetBytes()
        {
            byte[] baseMessage = base.GetBytes();

            using (var stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // Each parameter takes one byte, so a gain above 255 keeps only its low eight
                // bits; the full message is 39 bytes.
                writer.Write((byte)this.Gain);

                byte mode = (byte)this.OperationMode;
                writer.Write(mode);

                writer.Write((byte)this.Coupling);

                writer.Write((byte)this.BitResolution);

                return baseMessage.Concat(stream.ToArray()).ToArray();
            }
        }

        public override bool Equals(object obj)
        {
            if (base.Equals(obj))
            {
                BioPotentialChannelConfiguration c = obj as BioPotentialChannelConfiguration;
                return (c != null) &&
                        (this.Coupling == c.Coupling) &&
                        (this.Gain == c.Gain) &&
                        (this.OperationMode == c.OperationMode) &&
                        (this.BitResolution == c.BitResolution);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Gain and BitResolution are compared by Equals, so equal configurations hash alike
            // whatever their ChannelIndex.
            return BitResolution.GetHashCode() ^ Gain.GetHashCode();
        }
    }
}
