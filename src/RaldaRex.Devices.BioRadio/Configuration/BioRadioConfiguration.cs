/*
 * Holds a whole BioRadio setup: a name of up to 16 characters, a flag byte, a sample rate and 20
 * channel configurations (8 bio-potential, an event marker, MEMS and 10 external sensor slots).
 * The global part converts to and from an 18-byte block of name, flags and rate multiplier. Clone
 * uses that block to copy itself, and the device manager uses it to load recorded headers.
 * ChannelCollection exposes the separate channel fields through one positional index, so code
 * reading raw channel blocks can address them in order. IXmlSerializable reads and writes the
 * public properties by reflection, one element per property.
 */
using RaldaRex.Devices.BioRadio.Signals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Reflection;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public class BioRadioConfiguration : ICloneable, IXmlSerializable
    {
        #region Static Members

        /// <summary>
        /// Caps the Name length and sets the size of the name field in the 18-byte global block.
        /// </summary>
        internal const int MaxNameLength = 16;
        private EventMarkerChannelConfiguration eventMarkerChannel;
        private MemsChannelConfiguration memsChannel;
        /// <summary>
        /// Read-only view over _bioPotentialChannels. Because it wraps the array, elements replaced
        /// in the array, as ReadXml does, show through it.
        /// </summary>
        private ReadOnlyCollection<BioPotentialChannelConfiguration> bioPotentialChannelsWrapper;

        /// <summary>
        /// Each valid rate is 250 times a whole multiplier: 1, 2, 4, 8, 16, 32 or 64.
        /// </summary>
        private static int[] ValidSampleRates = new int[] { 250, 500, 1000, 2000, 4000, 8000, 16000 };

        #endregion

        #region Fields

        private string name = string.Empty;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // Longer names throw, keeping the name inside the 16-byte field; shorter ones are
                // NUL-padded when written.
                if (value.Length > MaxNameLength)
                {
                    throw new ArgumentException(string.Format("Name cannot exceed \"{0}\" characters", MaxNameLength));
                }
                this.name = value;
            }
        }

        /// <summary>
        /// Packs termination, ground drive and lead-off detection as bits, written to the global
        /// block as a single byte.
        /// </summary>
        private BioRadioConfigFlags ConfigFlags
        {
            get;
            set;
        }

        public BioPotentialTermination Termination
        {
            get
            {
                // Only the SingleEnded bit decides; when it is clear, termination reads as
                // Differential.
                if (ConfigFlags.HasFlag(BioRadioConfigFlags.SingleEnded))
                {
                    return BioPotentialTermination.SingleEnded;
                }
                else
                {
                    return BioPotentialTermination.Differential;
                }
            }
            set
            {
                // Sets or clears only the SingleEnded bit; the other flags keep their values.
                if (value == BioPotentialTermination.SingleEnded)
                {
                    this.ConfigFlags |= BioRadioConfigFlags.SingleEnded;
                }
                else
                {
                    this.ConfigFlags &= ~BioRadioConfigFlags.SingleEnded;
                }
            }
        }

        /// <summary>
        /// Backed by the DrvGround bit of ConfigFlags alone.
        /// </summary>
        public bool PatientGroundDriven
        {
            get
            {
                return ConfigFlags.HasFlag(BioRadioConfigFlags.DrvGround);
            }
            set
            {
                if (value)
                {
                    this.ConfigFlags |= BioRadioConfigFlags.DrvGround;
                }
                else
                {
                    this.ConfigFlags &= ~BioRadioConfigFlags.DrvGround;
                }
            }
        }

        /// <summary>
        /// Backed by the ConnCheck bit of ConfigFlags alone.
        /// </summary>
        public bool PerformLeadOffDetection
        {
            get
            {
                return ConfigFlags.HasFlag(BioRadioConfigFlags.ConnCheck);
            }
            set
            {
                if (value)
                {
                    this.ConfigFlags |= BioRadioConfigFlags.ConnCheck;
                }
                else
                {
                    this.ConfigFlags &= ~BioRadioConfigFlags.ConnCheck;
                }
            }
        }

        public int SampleRate
        {
            get
            {
                // Derived from the stored multiplier: a multiplier of 4 reads as 1000.
                return this.FrequencyMultiplier * 250;
            }
            set
            {
                // Only listed rates are accepted. 1000 stores 4, while 750 throws even though it
                // is a multiple of 250.
                if (ValidSampleRates.Contains(value))
                {
                    this.FrequencyMultiplier = value / 250;
                }
                else
                {
                    throw new ArgumentException("Invalid Sample Rate");
                }
            }
        }

        /// <summary>
        /// Stored as the global block's last byte. The byte constructor sets it directly, without
        /// the SampleRate check.
        /// </summary>
        private int FrequencyMultiplier
        {
            get;
            set;
        }

        /// <summary>
        /// Positional view over all 20 channels at indices 0–19; ChannelCollection decides which
        /// slots accept assignment.
        /// </summary>
        internal IList<ChannelConfiguration> Channels
        {
            get;
            set;
        }

        private BioPotentialChannelConfiguration[] _bioPotentialChannels;
        public ReadOnlyCollection<BioPotentialChannelConfiguration> BioPotentialChannels
        {
            get
            {
                return bioPotentialChannelsWrapper;
            }
        }

        public EventMarkerChannelConfiguration EventMarkerChannel
        {
            get
            {
                return eventMarkerChannel;
            }
            private set
            {
                eventMarkerChannel = value;
            }
        }

        public MemsChannelConfiguration MemsChannel
        {
            get
            {
                return memsChannel;
            }
            set
            {
                memsChannel = value;
            }
        }

        private ChannelConfiguration[] _externalSensors;
        /// <summary>
        /// The ten external sensor slots, reached as indices 10–19 of Channels. Replacing the array
        /// changes what those indices reach.
        /// </summary>
        public ChannelConfiguration[] ExternalSensors
        {
            get
            {
                return _externalSensors;
            }
            set
            {
                _externalSensors = value;
            }
        }
        #endregion

        #region Constructors
        public BioRadioConfiguration()
        {
            this._bioPotentialChannels = new BioPotentialChannelConfiguration[8];
            // ChannelIndex is 1-based: bio-potential channels are 1–8, the event marker 9, MEMS 10
            // and external sensors 11–20, each one above its Channels position.
            for (int c = 0; c < 8; c++)
            {
                this._bioPotentialChannels[c] = new BioPotentialChannelConfiguration()
                {
                    ChannelIndex = c + 1
                };
            }
            this.EventMarkerChannel = new EventMarkerChannelConfiguration() { ChannelIndex = 9 };
            this.MemsChannel = new MemsChannelConfiguration() { ChannelIndex = 10 };
            this._externalSensors = new ChannelConfiguration[10];
            for (int s = 0; s < _externalSensors.Length; s++)
            {
                this._externalSensors[s] = new NotConnectedExternalSensorConfiguration()
                {
                    ChannelIndex = 11+s //These are actually "not used" channels
                };
            }     
            this.Channels = new ChannelCollection(this);
            // Goes through the SampleRate setter, so the default multiplier is 1, a rate of 250.
            this.SampleRate = ValidSampleRates[0];
            this.bioPotentialChannelsWrapper = new ReadOnlyCollection<BioPotentialChannelConfiguration>(_bioPotentialChannels);
        }

        /// <summary>
        /// Reads the 18-byte global block after this() has built the defaults. The channels keep
        /// their default objects.
        /// </summary>
        internal BioRadioConfiguration(byte[] array) : this()
        {
            using (MemoryStream stream = new MemoryStream(array))
            {
                BinaryReader reader = new BinaryReader(stream);
                // The name is read up to the first NUL of its 16 bytes.
                this.Name = DecodeAscii(reader.ReadBytes(BioRadioConfiguration.MaxNameLength));
                this.ConfigFlags = (BioRadioConfigFlags)reader.ReadByte();
                this.FrequencyMultiplier = reader.ReadByte();
            }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Produces the 18-byte block that the byte constructor reads: 16 name bytes, the flags
        /// byte and the multiplier byte.
        /// </summary>
        internal byte[] ToGlobalConfigByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII);
                // ASCII gives one byte per character (others become '?'), so padding with NULs
                // keeps the block a fixed 16 bytes, and DecodeAscii stops at the first NUL when
                // reading it back.
                byte[] nameBytes = Encoding.ASCII.GetBytes(Name.PadRight(MaxNameLength,'\0'));
                writer.Write(nameBytes);
                writer.Write((byte)this.ConfigFlags);
                writer.Write((byte)this.FrequencyMultiplier);
                return stream.ToArray();
            }
        }
        static string DecodeAscii(byte[] buffer)
        {
            // With no NUL the whole buffer is the name, so a full 16-character name needs no
            // terminator.
            int nullAt = Array.IndexOf(buffer, (byte)0);
            if (nullAt < 0)
            {
                nullAt = buffer.Length;
            }
            return Encoding.ASCII.GetString(buffer, 0, nullAt);
        }
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            // Equal when name, flags and multiplier match and each of the 20 channels equals its
            // counterpart by the channel's own Equals.
            if (obj is BioRadioConfiguration)
            {
                BioRadioConfiguration other = (BioRadioConfiguration)obj;
                bool genEquals = Name.Equals(other.Name) && this.ConfigFlags == other.ConfigFlags && this.FrequencyMultiplier == other.FrequencyMultiplier;
                if (!genEquals)
                {
                    return false;
                }
                // Every channel takes part in equality: the bio-potential ones, the event marker,
                // MEMS and the external sensors.
                for (int c = 0; c < this.Channels.Count; c++)
                {
                    // A slot is skipped only when both sides are null.
                    if (this.Channels[c] != null || other.Channels[c] != null)
                    {
                        if (!this.Channels[c].Equals(other.Channels[c]))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Uses only flags and multiplier, so equal configurations always hash alike.
            // Configurations that differ only by name or channels share a hash.
            return this.ConfigFlags.GetHashCode() ^ this.FrequencyMultiplier.GetHashCode();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies the global settings through the byte block, then the channels. Positions 0–9 have
        /// their values copied into the clone's own objects. Positions 10–19 are assigned the same
        /// external sensor objects, so the clone and the original share them.
        /// </summary>
        public object Clone()
        {
            BioRadioConfiguration clone = new BioRadioConfiguration(this.ToGlobalConfigByteArray());
            for (int c = 0; c < this.Channels.Count; c++)
            {
                if (clone.Channels[c] != null && c < 10)
                {
                    clone.Channels[c].AssignFrom(this.Channels[c]);
                }
                else
                {
                    clone.Channels[c] = this.Channels[c];
                }
            }
            return clone;
        }

       /// <summary>
       /// Fixed 20-slot list mapping positions onto the parent's fields: 0–7 bio-potential, 8 event
       /// marker, 9 MEMS, and 10–19 ExternalSensors[index − 10]. Reading, Count and enumeration
       /// work; the other list operations throw NotSupportedException.
       /// </summary>
       internal class  ChannelCollection : IList<ChannelConfiguration>
        {
            public BioRadioConfiguration parent
            {
                get;
                set;
            }
            public ChannelCollection(BioRadioConfiguration parent)
            {
                this.parent = parent;
            }

            public ChannelConfiguration this[int index]
            {
                get
                {
                    if (index < 8)
                        return parent.BioPotentialChannels[index];
                    if (index == 8)
                        return parent.EventMarkerChannel;
                    if (index == 9)
                        return parent.MemsChannel;
                    // Position 12, for example, reads ExternalSensors[2].
                    return parent.ExternalSensors[index - 10];
                }
                set
                {
                // Assignments below 10 are silently dropped; those slots are changed with
                // AssignFrom instead.
                if (index >= 10)
                    parent.ExternalSensors[index - 10] = value;
                }
            }

            public int IndexOf(ChannelConfiguration item)
            {
                throw new NotSupportedException();
            }

            public void Insert(int index, ChannelConfiguration item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public void Add(ChannelConfiguration item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(ChannelConfiguration item)
            {
                throw new NotSupportedException();
            }

            public void CopyTo(ChannelConfiguration[] array, int arrayIndex)
            {
                throw new NotSupportedException();
            }

            public int Count
            {
                get 
                {
                    // 8 + 1 + 1 + 10, matching the default layout.
                    return 20;
                }
            }

            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            public bool Remove(ChannelConfiguration item)
            {
                throw new NotSupportedException();
            }

            public IEnumerator<ChannelConfiguration> GetEnumerator()
            {
                // Enumeration follows the indexer order (8 is the event marker, 9 is MEMS).
                var chans = this.parent.BioPotentialChannels.ToList<ChannelConfiguration>();
                chans.Add(this.parent.eventMarkerChannel);
                chans.Add(this.parent.memsChannel);
                chans.AddRange(parent.ExternalSensors);
                return chans.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            //We need to return null so that we don't disturb the .NET serialization.
            return null;
        }

        /// <summary>
        /// Reads the elements WriteXml produces, matching each element name to a public property by
        /// reflection, and finally consumes the wrapper's end element. An empty wrapper element
        /// leaves the defaults untouched.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
            PropertyInfo[] props = typeof(BioRadioConfiguration).GetProperties();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                string nodeName = reader.Name;
                if (!reader.IsEmptyElement)
                {
                    // An empty element has no start and end pair to step into, so only non-empty
                    // ones are entered.
                    reader.ReadStartElement(nodeName);
                }
                var prop = props.Where(t => t.Name == nodeName).FirstOrDefault();
                if (prop.PropertyType.IsPrimitive || prop.PropertyType == typeof(string) || prop.PropertyType.IsEnum)
                {
                    // Enums parse from their names ignoring case; other simple values convert from
                    // the element text with Convert.ChangeType.
                    object v = prop.PropertyType.IsEnum ? Enum.Parse(prop.PropertyType,Convert.ToString(reader.Value),true) : Convert.ChangeType(reader.Value, prop.PropertyType);
                    prop.SetValue(this, v);
                    reader.Read();
                }
                else if (prop.PropertyType == typeof(ReadOnlyCollection<BioPotentialChannelConfiguration>))
                {
                    string colName = reader.Name;
                    // Consumes consecutive channel elements of the same name. Each one replaces
                    // the array slot at ChannelIndex − 1, so ChannelIndex 3 lands in slot 2, and
                    // unlisted channels keep their defaults.
                    while (reader.Name == colName)
                    {
                        var s = new XmlSerializer(typeof(BioPotentialChannelConfiguration));
                        BioPotentialChannelConfiguration chan = (BioPotentialChannelConfiguration)s.Deserialize(reader);
                        this._bioPotentialChannels[chan.ChannelIndex - 1] = chan;
                    }
                }
                else
                {
                    // Other properties, such as EventMarkerChannel, MemsChannel and
                    // ExternalSensors, are deserialized whole and set through the property.
                    var s = new XmlSerializer(prop.PropertyType);
                    object intermediate = s.Deserialize(reader);
                    intermediate = Convert.ChangeType(intermediate, prop.PropertyType);
                    prop.SetValue(this, intermediate);
                }
                // Closes the property element unless the reader already stands on the next start
                // element.
                if (!reader.IsStartElement())
                {
                    reader.ReadEndElement();
                    reader.MoveToContent();
                }
            }
            reader.ReadEndElement();
            
        }

        /// <summary>
        /// Writes one element per public property, in reflection order. The internal Channels and
        /// the private flags and multiplier are not written; their state is carried by Termination,
        /// PatientGroundDriven, PerformLeadOffDetection and SampleRate.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (PropertyInfo prop in typeof(BioRadioConfiguration).GetProperties())
            {
                writer.WriteStartElement(prop.Name);
                // Enum values are written by name, which ReadXml parses back.
                if (prop.PropertyType.IsEnum)
                    writer.WriteString(Enum.Parse(prop.PropertyType, prop.GetValue(this, null).ToString()).ToString());
                else if (prop.PropertyType.IsPrimitive || prop.PropertyType == typeof(String))
                    writer.WriteString(prop.GetValue(this, null).ToString());
                else if (prop.PropertyType == typeof(System.Collections.ObjectModel.ReadOnlyCollection<BioPotentialChannelConfiguration>))
                {
                    // Each bio-potential channel becomes its own child element, which ReadXml puts
                    // back by ChannelIndex.
                    foreach (var chan in this.BioPotentialChannels)
                    {
                        XmlSerializer s = new XmlSerializer(typeof(BioPotentialChannelConfiguration));
                        s.Serialize(writer, chan);
                    }
                }
                else
                {
                    XmlSerializer s = new XmlSerializer(prop.PropertyType);
                    s.Serialize(writer, prop.GetValue(this, null));
                }
                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
