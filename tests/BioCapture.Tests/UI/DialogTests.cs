/*
 * Drives the filter dialog and the BioRadio configuration dialog through their own controls while
 * each is shown modally, then checks what the dialog exposes after it closes. ShowAndDo runs the
 * edits from the Shown event, inside ShowDialog's message loop, and each edit sequence ends with a
 * button click that closes the form. A timer closes the form if that click never comes. Find
 * locates named controls anywhere in the form, and unnamed controls are reached by row and column
 * index inside table layouts.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.SignalProcessing.Filtering;
using RaldaRex.UI.BioRadio;
using RaldaRex.UI.FilterControls;
using Xunit;

namespace BioCapture.Tests.UI
{
    /// <summary>
    /// The dialogs shown modally under xvfb; the edits are made in their controls once shown.
    /// Tests that open forms share this collection so they never run at the same time.
    /// </summary>
    [Collection("WinForms")]
    public class DialogTests
    {
        static void ShowAndDo(Form form, Action act)
        {
            // A Windows Forms timer ticks on the UI thread, so it can close the form from within
            // the modal loop; 10 s bounds a test whose edits leave the dialog open.
            using (var guard = new Timer { Interval = 10000 })
            {
                guard.Tick += (s, e) => { guard.Stop(); form.Close(); };
                // The guard starts before act, so it is already running if act returns without
                // closing the form.
                form.Shown += (s, e) => { guard.Start(); act(); };
                // Returns only once the form has closed, by OK, Cancel or the guard.
                form.ShowDialog();
            }
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls recursively; Single throws if the name matches no control or
            // more than one.
            return (T)form.Controls.Find(name, true).Single();
        }

        [Theory]
        [InlineData(FilterDesign.Elliptic, FilterType.Lowpass)]
        [InlineData(FilterDesign.InverseChebyshev, FilterType.Highpass)]
        [InlineData(FilterDesign.None, FilterType.None)]
        public void FilterFormOkAppliesTheChangedDesign(FilterDesign design, FilterType type)
        {
            var form = new FilterForm("Channel");
            // Every case starts from a Butterworth bandpass, so design and type both change, and
            // the lower cutoff moves from 1 to 30 Hz.
            form.FilterDescription = new FilterDefinition { FilterDesign = FilterDesign.Butterworth, FilterType = FilterType.Bandpass, Order = 4, SamplingRate = 250, LowerCutoff = 1, UpperCutoff = 40, Ripple = 1, Attenuation = 60 };
            var events = 0;
            form.FilterSetupEventHandler += (s, e) => { if (e.Event == FilterForm.FilterSetupEventArgs.Events.ApplyFilter) events++; };

            ShowAndDo(form, () =>
            {
                // SelectedIndex is set from the enum value, which relies on the combo items being
                // listed in enum order.
                Find<ComboBox>(form, "comboBoxFilterType").SelectedIndex = (int)type;
                Find<ComboBox>(form, "comboBoxFilterDesign").SelectedIndex = (int)design;
                Find<NumericUpDown>(form, "numericEditLowerCutoff").Value = 30;
                Find<Button>(form, "buttonOK").PerformClick();
            });

            // OK must raise ApplyFilter exactly once, including when the type is None.
            Assert.Equal(1, events);
            Assert.Equal(design, form.FilterDescription.FilterDesign);
            Assert.Equal(type, form.FilterDescription.FilterType);
            Assert.Equal(type != FilterType.None, form.ApplyFilter);
            if (type == FilterType.None)
            {
                Assert.Null(form._Ifilter);
                return;
            }
            Assert.Equal(30, form.FilterDescription.LowerCutoff);
            // The new filter stops what its type should stop; a filter built from the new description passes the rest.
            bool lowpass = type == FilterType.Lowpass;
            // At 250 Hz sampling with a 30 Hz cutoff, a lowpass must stop 100 Hz and pass 5 Hz and
            // a highpass the reverse; the form's own filter is checked on the stop band and a
            // filter rebuilt from its description on the pass band.
            Assert.InRange(Rms(form._Ifilter, lowpass ? 100 : 5), 0, 0.05);
            Assert.InRange(Rms(form.FilterDescription.GetNewFilter(), lowpass ? 5 : 100), 0.5, 0.8);
        }

        static double Rms(IFilter filter, double frequency)
        {
            double[] output = filter.FilterData(Enumerable.Range(0, 2500).Select(n => Math.Sin(2 * Math.PI * frequency * n / 250)).ToArray());
            // 2500 samples are filtered and the first 1250 skipped before taking the RMS, which
            // for a passed unit sine is near 0.707.
            return Math.Sqrt(output.Skip(1250).Average(x => x * x));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConfigurationDialogOkReturnsTheEditsAndCancelLeavesTheOriginal(bool ok)
        {
            var original = new BioRadioConfiguration { Name = "Radio", SampleRate = 500 };
            // The clone is taken before the form sees original, so it records the state that both
            // outcomes must leave untouched.
            var before = (BioRadioConfiguration)original.Clone();
            var form = new BioRadioConfigurationForm(original);

            ShowAndDo(form, () =>
            {
                Find<TextBox>(form, "Name").Text = "Edited";
                Find<ComboBox>(form, "SampleRate").SelectedItem = 2000;
                Find<CheckBox>(form, "PerformLeadOffDetection").Checked = true;
                // Unnamed controls sit in the panels row by row, 8 per row for channels and 5 per
                // row for sensors, so row r, column c is at index r * width + c.
                Control.ControlCollection channel = Find<TableLayoutPanel>(form, "BioPotentialChannels").Controls;
                ((CheckBox)channel[8 * 2 + 1]).Checked = true;          // channel 2
                channel[8 * 2 + 2].Text = "ECG";
                ((NumericUpDown)channel[8 * 2 + 3]).Value = 12;
                ((ComboBox)channel[8 * 2 + 4]).SelectedItem = BioPotentialChannelMode.TestSignal;
                ((ComboBox)channel[8 * 2 + 6]).SelectedItem = 24;
                Control.ControlCollection sensor = Find<TableLayoutPanel>(form, "ExternalSensors").Controls;
                ((ComboBox)sensor[5 * 3 + 1]).SelectedIndex = 1;       // slot 13: auxiliary
                ((ComboBox)sensor[5 * 3 + 2]).SelectedItem = AuxiliaryTransducerType.FlowRate;
                ((CheckBox)sensor[5 * 3 + 3]).Checked = true;
                sensor[5 * 3 + 4].Text = "Flow";
                Find<Button>(form, ok ? "OK" : "Cancel").PerformClick();
            });

            Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, form.DialogResult);
            // Neither OK nor Cancel changes the configuration passed in, so the dialog edits a
            // copy, and slot 13 in the original stays not connected.
            Assert.Equal(before, original);
            Assert.IsType<NotConnectedExternalSensorConfiguration>(original.ExternalSensors[2]);
            // Cancel must hand back a configuration equal to the original, and OK one that differs
            // from it.
            Assert.Equal(!ok, before.Equals(form.Configuration));
            if (!ok)
                return;
            BioRadioConfiguration edited = form.Configuration;
            Assert.Equal(new object[] { "Edited", 2000, true }, new object[] { edited.Name, edited.SampleRate, edited.PerformLeadOffDetection });
            // The row edited at offset 8 * 2 is read back as BioPotentialChannels[1].
            BioPotentialChannelConfiguration second = edited.BioPotentialChannels[1];
            Assert.Equal(new object[] { true, "ECG", 12, BioPotentialChannelMode.TestSignal, 24 }, new object[] { second.Enabled, second.Name, second.Gain, second.OperationMode, second.BitResolution });
            // The sensor row whose type was changed must now hold an auxiliary configuration at
            // ExternalSensors[2] with ChannelIndex 13.
            var flow = Assert.IsType<AuxiliaryChannelConfiguration>(edited.ExternalSensors[2]);
            Assert.Equal(new object[] { 13, AuxiliaryTransducerType.FlowRate, true, "Flow" }, new object[] { flow.ChannelIndex, flow.PresetCode, flow.Enabled, flow.Name });
        }
    }
}
