/*
 * Builds the editor on a clone of the configuration. It lays out a row of global controls, one
 * table row per bio-potential channel, the MEMS box, and one table row per external sensor slot.
 * Each table row's controls are kept as an array in channelRows or sensorRows, in the same order
 * as the configuration's lists. ok_Click reads them back by list index and by column position, so
 * row order and column order must match between the constructor and ok_Click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RaldaRex.Devices.BioRadio.Configuration;

namespace RaldaRex.UI.BioRadio
{
    /// <summary>
    /// Edits a copy of a BioRadio configuration: the global settings, each bio-potential channel,
    /// the MEMS channel and each external sensor slot. OK writes the controls into the copy, which
    /// Configuration then returns; Cancel leaves the configuration given as it was.
    /// </summary>
    public class BioRadioConfigurationForm : Form
    {
        /// <summary>
        /// Items are boxed ints, so a configured rate or bit resolution is selected only when it
        /// equals one of these values; ok_Click unboxes the selection back to int.
        /// </summary>
        static readonly int[] SampleRates = { 250, 500, 1000, 2000, 4000, 8000, 16000 };
        static readonly int[] BitResolutions = { 12, 16, 24 };
        /// <summary>
        /// Positions matter: index 1 is Auxiliary and 2 is Pulse-ox, both in the constructor's
        /// choice of kind and in the switch of ok_Click.
        /// </summary>
        static readonly string[] SensorKinds = { "Not connected", "Auxiliary", "Pulse-ox" };

        readonly BioRadioConfiguration configuration;
        readonly TextBox nameBox = new TextBox { Name = "Name", MaxLength = 16 };
        readonly ComboBox sampleRateBox = List("SampleRate", SampleRates.Cast<object>());
        readonly ComboBox terminationBox = List("Termination", Enum.GetValues(typeof(BioPotentialTermination)).Cast<object>());
        readonly CheckBox groundBox = new CheckBox { Name = "PatientGroundDriven", Text = "Patient ground driven", AutoSize = true };
        readonly CheckBox leadOffBox = new CheckBox { Name = "PerformLeadOffDetection", Text = "Lead-off detection", AutoSize = true };
        readonly CheckBox memsBox = new CheckBox { Name = "MemsEnabled", Text = "MEMS enabled", AutoSize = true };
        /// <summary>
        /// Each array is one table row; entry i pairs with BioPotentialChannels[i] or
        /// ExternalSensors[i] of the copy, and its controls sit in header-column order.
        /// </summary>
        readonly List<Control[]> channelRows = new List<Control[]>();
        readonly List<Control[]> sensorRows = new List<Control[]>();

        public BioRadioConfigurationForm(BioRadioConfiguration configuration)
        {
            // Every edit goes into this clone, so Cancel needs no undo; the caller sees changes
            // only by reading Configuration after OK.
            this.configuration = (BioRadioConfiguration)configuration.Clone();
            Text = "BioRadio Configuration";
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterParent;

            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
            layout.Controls.Add(Row(new Label { Text = "Name", AutoSize = true }, nameBox, new Label { Text = "Sample rate", AutoSize = true }, sampleRateBox,
                                    new Label { Text = "Termination", AutoSize = true }, terminationBox, groundBox, leadOffBox));

            // Eight headers give eight columns; the header labels fill the first row, and each
            // channel's eight controls then fill exactly one row.
            var channels = Table("BioPotentialChannels", "Channel", "Enabled", "Name", "Gain", "Mode", "Coupling", "Bits", "Preset");
            foreach (BioPotentialChannelConfiguration channel in this.configuration.BioPotentialChannels)
            {
                // Column positions here are the indexes ok_Click reads: 1 Enabled, 2 Name, 3 Gain,
                // 4 mode, 5 coupling, 6 bits, 7 preset.
                var row = new Control[]
                {
                    new Label { Text = channel.ChannelIndex.ToString(), AutoSize = true },
                    new CheckBox { Checked = channel.Enabled, AutoSize = true },
                    new TextBox { Text = channel.Name, MaxLength = 30 },
                    new NumericUpDown { Maximum = 255, Value = channel.Gain, Width = 60 },
                    List(null, Enum.GetValues(typeof(BioPotentialChannelMode)).Cast<object>(), channel.OperationMode),
                    List(null, Enum.GetValues(typeof(CouplingType)).Cast<object>(), channel.Coupling),
                    List(null, BitResolutions.Cast<object>(), channel.BitResolution),
                    new NumericUpDown { Maximum = ushort.MaxValue, Value = channel.PresetCode, Width = 70 }
                };
                channels.Controls.AddRange(row);
                channelRows.Add(row);
            }
            layout.Controls.Add(channels);
            layout.Controls.Add(memsBox);

            var sensors = Table("ExternalSensors", "Slot", "Sensor", "Transducer", "Enabled", "Name");
            foreach (ChannelConfiguration sensor in this.configuration.ExternalSensors)
            {
                // Any sensor that is neither auxiliary nor pulse-ox shows as Not connected. A
                // non-auxiliary slot still preselects BloodPressure as its transducer, so
                // switching it to Auxiliary starts with a valid choice.
                var auxiliary = sensor as AuxiliaryChannelConfiguration;
                var row = new Control[]
                {
                    new Label { Text = sensor.ChannelIndex.ToString(), AutoSize = true },
                    List(null, SensorKinds, SensorKinds[auxiliary != null ? 1 : sensor is PulseOxChannelConfiguration ? 2 : 0]),
                    List(null, Enum.GetValues(typeof(AuxiliaryTransducerType)).Cast<object>(), auxiliary != null ? auxiliary.PresetCode : AuxiliaryTransducerType.BloodPressure),
                    new CheckBox { Checked = sensor.Enabled, AutoSize = true },
                    new TextBox { Text = sensor.Name, MaxLength = 30 }
                };
                sensors.Controls.AddRange(row);
                sensorRows.Add(row);
            }
            layout.Controls.Add(sensors);

            // OK has no DialogResult of its own, so its click runs ok_Click before the form
            // closes; Cancel closes through its DialogResult without touching the copy.
            var ok = new Button { Name = "OK", Text = "OK" };
            var cancel = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += ok_Click;
            layout.Controls.Add(Row(ok, cancel));
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(layout);

            // These selections work because List has already filled each combo box with its items.
            nameBox.Text = this.configuration.Name;
            sampleRateBox.SelectedItem = this.configuration.SampleRate;
            terminationBox.SelectedItem = this.configuration.Termination;
            groundBox.Checked = this.configuration.PatientGroundDriven;
            leadOffBox.Checked = this.configuration.PerformLeadOffDetection;
            memsBox.Checked = this.configuration.MemsChannel.Enabled;
        }

        /// <summary>
        /// The edited copy: after OK it holds the values of the controls, otherwise it equals the
        /// configuration the form was given.
        /// </summary>
        public BioRadioConfiguration Configuration
        {
            get { return configuration; }
        }

        void ok_Click(object sender, EventArgs e)
        {
            configuration.Name = nameBox.Text;
            configuration.SampleRate = (int)sampleRateBox.SelectedItem;
            configuration.Termination = (BioPotentialTermination)terminationBox.SelectedItem;
            configuration.PatientGroundDriven = groundBox.Checked;
            configuration.PerformLeadOffDetection = leadOffBox.Checked;
            configuration.MemsChannel.Enabled = memsBox.Checked;
            for (int i = 0; i < channelRows.Count; i++)
            {
                Control[] row = channelRows[i];
                BioPotentialChannelConfiguration channel = configuration.BioPotentialChannels[i];
                channel.Enabled = ((CheckBox)row[1]).Checked;
                channel.Name = row[2].Text;
                // NumericUpDown yields decimals; the Maximum values of 255 and ushort.MaxValue set
                // above keep these casts within int and ushort.
                channel.Gain = (int)((NumericUpDown)row[3]).Value;
                channel.OperationMode = (BioPotentialChannelMode)((ComboBox)row[4]).SelectedItem;
                channel.Coupling = (CouplingType)((ComboBox)row[5]).SelectedItem;
                channel.BitResolution = (int)((ComboBox)row[6]).SelectedItem;
                channel.PresetCode = (ushort)((NumericUpDown)row[7]).Value;
            }
            // The copy shares its external sensor objects with the original, so each slot gets a
            // new object rather than an edited one.
            for (int i = 0; i < sensorRows.Count; i++)
            {
                Control[] row = sensorRows[i];
                ChannelConfiguration old = configuration.ExternalSensors[i];
                ChannelConfiguration sensor;
                // Index 0 or no selection gives a not-connected slot. Example: a slot that was
                // Auxiliary and now reads Pulse-ox gets PresetCode 0, while one that was already
                // Pulse-ox keeps its code.
                switch (((ComboBox)row[1]).SelectedIndex)
                {
                    case 1:
                        sensor = new AuxiliaryChannelConfiguration { PresetCode = (AuxiliaryTransducerType)((ComboBox)row[2]).SelectedItem };
                        break;
                    case 2:
                        sensor = new PulseOxChannelConfiguration { PresetCode = old is PulseOxChannelConfiguration ? old.PresetCode : (ushort)0 };
                        break;
                    default:
                        sensor = new NotConnectedExternalSensorConfiguration();
                        break;
                }
                // Index, Saved and Streamed have no control in the row, so they carry over from
                // the old object.
                sensor.ChannelIndex = old.ChannelIndex;
                sensor.Enabled = ((CheckBox)row[3]).Checked;
                sensor.Name = row[4].Text;
                sensor.Saved = old.Saved;
                sensor.Streamed = old.Streamed;
                configuration.ExternalSensors[i] = sensor;
            }
            // Setting DialogResult closes the modal form with OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// DropDownList allows only listed items; a null selected leaves the box empty, and a null
        /// name becomes an empty one.
        /// </summary>
        static ComboBox List(string name, IEnumerable<object> items, object selected = null)
        {
            var box = new ComboBox { Name = name ?? "", DropDownStyle = ComboBoxStyle.DropDownList, Width = 110 };
            box.Items.AddRange(items.ToArray());
            box.SelectedItem = selected;
            return box;
        }

        static FlowLayoutPanel Row(params Control[] controls)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(controls);
            return row;
        }

        /// <summary>
        /// Only ColumnCount is set, so the panel adds rows as controls arrive; the header labels
        /// take the first row.
        /// </summary>
        static TableLayoutPanel Table(string name, params string[] headers)
        {
            var table = new TableLayoutPanel { Name = name, ColumnCount = headers.Length, AutoSize = true };
            foreach (string header in headers)
                table.Controls.Add(new Label { Text = header, AutoSize = true });
            return table;
        }
    }
}
