/*
 * Holds the settings needed to rebuild a recording session: the device configuration, one
 * CustomSignalDefinition per signal and the event marker list, all written and read as XML through
 * XmlSerializer. Sessions come from Create, which seeds the hardware marker, or from Load, and
 * SaveSession writes the same XML form back. Equals compares two sessions by serializing both and
 * comparing the text, so only what the serializer writes takes part.
 * InitializeSignalDefinitionFromPresets runs once the signal definitions are filled in, and sets
 * each definition's filter, gain, offset and units from its channel's preset code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using RaldaRex.Devices.Common;
using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.SignalProcessing.EventMarkers;
using RaldaRex.SignalProcessing.Filtering;
using System.Linq;

namespace BioCapture
{
    /// <summary>
    /// This class stores session meta-informatio for a recording. Session meta-information is recording-independent information
    /// (including neuro-signal information) that is sufficient to remake a session. The rationale for factoring this information
    /// out of the XML header is so it can be used in as a template for new sessions in the future.
    /// </summary>
    public class BioCaptureSession : ICloneable
    {
        /// <summary>
        /// The list is handed out by reference, so callers such as the importer add definitions to
        /// it directly. A null list makes InitializeSignalDefinitionFromPresets and Clone throw.
        /// </summary>
        public List<CustomSignalDefinition> CustomSignalDefinitions
        {
            get { return customSignalDefinitions; }
            set { customSignalDefinitions = value; }
        }

        public BioRadioConfiguration DeviceConfig { get; set; }

        /// <summary>
        /// Starts empty, so a session from Create has no signal definitions until some are added.
        /// </summary>
        private List<CustomSignalDefinition> customSignalDefinitions = new List<CustomSignalDefinition>();
        /// <summary>
        /// Left null by the constructor: Create fills it, and Load takes whatever the XML holds.
        /// </summary>
        private List<EventMarker> eventMarkerSettings;

        /// <summary>
        /// Private, so code outside the class obtains sessions through Create or Load.
        /// </summary>
        private BioCaptureSession() { }

        /// <summary>
        /// Opens the file read-only and closes it when deserialization returns or throws.
        /// </summary>
        public static BioCaptureSession Load(string filePath)
        {
            var serializer = new XmlSerializer(typeof(BioCaptureSession));
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return serializer.Deserialize(stream) as BioCaptureSession;
            }
        }

        /// <summary>
        /// FileMode.Create replaces any existing file at the path, and the file is closed once the
        /// stream overload returns.
        /// </summary>
        public void SaveSession(string path)
        {
            using (System.IO.FileStream outputStream = new FileStream(path, FileMode.Create))
            {
                SaveSession(outputStream);
            }
        }

        /// <summary>
        /// Leaves the stream open and positioned after the written XML; the caller owns and closes
        /// it.
        /// </summary>
        public void SaveSession(Stream outputStream)
        {
            XmlSerializer ser = new XmlSerializer(typeof(BioCaptureSession));
            ser.Serialize(outputStream, this);
        }

        public List<EventMarker> EventMarkerSettings
        {
            get { return eventMarkerSettings; }
            set { eventMarkerSettings = value; }
        }

        /// <summary>
        /// MemberwiseClone shares every field with the original. The signal definition list is then
        /// replaced by a new list that holds the same definition objects, and the device
        /// configuration is replaced by its own clone. EventMarkerSettings is not replaced, so both
        /// sessions keep one marker list.
        /// </summary>
        public object Clone()
        {
            var copy = MemberwiseClone() as BioCaptureSession;
            copy.CustomSignalDefinitions = new List<CustomSignalDefinition>(CustomSignalDefinitions);
            copy.DeviceConfig = (BioRadioConfiguration)DeviceConfig.Clone();
            return copy;
        }

        /// <summary>
        /// Serializes both sessions into separate memory streams and compares the resulting text.
        /// Two sessions are therefore equal exactly when their XML matches character for character.
        /// </summary>
        public bool Equals(BioCaptureSession obj)
        {
            BioCaptureSession that = obj;

            // Attempt to compare based on content save methods. Hacky, but it works.
            using (var thisStream = new MemoryStream())
            using (var thatStream = new MemoryStream())
            {
                this.SaveSession(thisStream);
                thisStream.Position = 0;
                var thisString = Encoding.ASCII.GetString(thisStream.ToArray());
                that.SaveSession(thatStream);
                var thatString = Encoding.ASCII.GetString(thatStream.ToArray());

#pragma warning disable S1698 // "==" should not be used when "Equals" is overridden
                return thisString == thatString;
#pragma warning restore S1698 // "==" should not be used when "Equals" is overridden
            }
        }

        /// <summary>
        /// Builds a fresh FilterDefinition at each non-null definition's sample rate. Assigning
        /// FilterInfo also rebuilds that definition's filter through its setter. Channels without a
        /// bio-potential configuration get a filter with no design.
        /// </summary>
        public void InitializeSignalDefinitionFromPresets()
        {
            foreach (var customSignalDefinition in CustomSignalDefinitions)
            {
                if (customSignalDefinition != null)
                {
                    var filterData = new FilterDefinition();
                    filterData.SamplingRate = customSignalDefinition.Signal.SamplesPerSecond;
                    // Uses exact type equality rather than is, so a configuration of a derived
                    // type falls to the else branch.
                    if (customSignalDefinition.Signal.Configuration.GetType() == typeof(BioPotentialChannelConfiguration))
                    {
                        var channelConfiguration = (BioPotentialChannelConfiguration)customSignalDefinition.Signal.Configuration;
                        // If it's not the default operation mode, just change the PresetCode based on operation mode
                        if (channelConfiguration.OperationMode != BioPotentialChannelMode.Normal)
                        {
                            // Normal mode keeps whatever PresetCode the channel already holds.
                            // GSR, TestSignal and RIP overwrite it, and any mode not listed leaves
                            // it unchanged.
                            switch (channelConfiguration.OperationMode)
                            {
                                case BioPotentialChannelMode.GSR:
                                    channelConfiguration.PresetCode = (ushort)SignalPresets.GSR;
                                    break;
                                case BioPotentialChannelMode.TestSignal:
                                    channelConfiguration.PresetCode = (ushort)SignalPresets.TEST;
                                    break;
                                case BioPotentialChannelMode.RIP:
                                    channelConfiguration.PresetCode = (ushort)SignalPresets.RIP;
                                    break;
                            }
                        }

                        // Read after the rewrite above, so the three other modes resolve
                        // to presets 5, 6 and 7. A code with no SignalPresets member goes to
                        // default.
                        SignalPresets preset = (SignalPresets)customSignalDefinition.Signal.Configuration.PresetCode;
                        // Example for ECG: the channel gets a 4th-order Butterworth bandpass from
                        // 0.5 to 20 at its own sample rate and a gain of 1000. A raw 0.0012 then
                        // becomes 1.2 through GetScaledValue, labelled mV.
                        switch (preset)
                        {
                            case SignalPresets.ECG:
                                filterData.Order = 4;
                                filterData.LowerCutoff = 0.5;
                                filterData.UpperCutoff = 20;
                                filterData.FilterDesign = FilterDesign.Butterworth;
                                filterData.FilterType = FilterType.Bandpass;
                                customSignalDefinition.FilterInfo = filterData;
                                // Against the Custom preset's gain of 1 in "V", a gain of 1000
                                // turns volts into millivolts.
                                customSignalDefinition.Gain = 1000;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Units = "mV";
                                break;
                            case SignalPresets.EEG:
                                filterData.Order = 4;
                                filterData.UpperCutoff = 20;
                                filterData.LowerCutoff = 0.05;
                                filterData.FilterDesign = FilterDesign.Butterworth;
                                filterData.FilterType = FilterType.Bandpass;
                                customSignalDefinition.FilterInfo = filterData;
                                // 1000 * 1000 = 1,000,000 turns volts into microvolts, so 0.00005
                                // becomes 50 µV.
                                customSignalDefinition.Gain = 1000 * 1000;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Units = "µV";
                                break;
                            case SignalPresets.EMG:
                                filterData.Order = 4;
                                // Only LowerCutoff is set for this highpass, so UpperCutoff keeps
                                // whatever a new FilterDefinition holds.
                                filterData.LowerCutoff = 30;
                                filterData.FilterDesign = FilterDesign.Butterworth;
                                filterData.FilterType = FilterType.Highpass;
                                customSignalDefinition.FilterInfo = filterData;
                                customSignalDefinition.Gain = 1000;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Units = "mV";
                                break;
                            case SignalPresets.EOG:
                                filterData.Order = 4;
                                filterData.LowerCutoff = 1;
                                filterData.FilterDesign = FilterDesign.Butterworth;
                                filterData.FilterType = FilterType.Lowpass;
                                customSignalDefinition.FilterInfo = filterData;
                                customSignalDefinition.Gain = 1000;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Units = "mV";
                                break;
                            case SignalPresets.RIP:
                                filterData.Order = 2;
                                filterData.LowerCutoff = 0.1;
                                filterData.UpperCutoff = 10;
                                filterData.FilterDesign = FilterDesign.Butterworth;
                                filterData.FilterType = FilterType.Bandpass;
                                customSignalDefinition.FilterInfo = filterData;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Gain = 1000;
                                customSignalDefinition.Units = "mV";
                                break;
                            // Custom and GSR apply no filtering and pass values through unscaled
                            // with gain 1 and offset 0. They differ only in the units label.
                            case SignalPresets.Custom:
                                filterData.FilterDesign = FilterDesign.None;
                                customSignalDefinition.FilterInfo = filterData;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Gain = 1;
                                customSignalDefinition.Units = "V";
                                break;
                            case SignalPresets.GSR:
                                filterData.FilterDesign = FilterDesign.None;
                                customSignalDefinition.FilterInfo = filterData;
                                customSignalDefinition.Offset = 0;
                                customSignalDefinition.Gain = 1;
                                customSignalDefinition.Units = "µS";
                                break;
                            // Covers TEST and any code with no case here. Filtering is turned off,
                            // but gain, offset and units keep their earlier values; for a new
                            // definition these are 1, 0 and the signal's own units.
                            default:
                                filterData.FilterDesign = FilterDesign.None;
                                customSignalDefinition.FilterInfo = filterData;
                                break;
                        }
                    }
                    else
                    {
                        // Other channel types keep their gain, offset and units and only get an
                        // unfiltered FilterDefinition.
                        filterData.FilterDesign = FilterDesign.None;
                        customSignalDefinition.FilterInfo = filterData;
                    }
                }
            }
        }

        /// <summary>
        /// Starts with a single hardware event marker. DeviceConfig and the signal definitions are
        /// left for the caller to fill, as the importer's InitializeSession does.
        /// </summary>
        public static BioCaptureSession Create()
        {
            var bioCaptureSession = new BioCaptureSession();

            bioCaptureSession.EventMarkerSettings = new List<EventMarker>();
            bioCaptureSession.EventMarkerSettings.Add(EventMarker.HardwareMarker);
            return bioCaptureSession;
        }
    }
}
