/*
 * Plots one BioRadio signal described by a CustomSignalDefinition and keeps the graph and that
 * definition in step in both directions. The constructor reads the definition to set the Y range,
 * caption, colours, grid and notch choice. It then subscribes to the graph's grid and colour
 * events, whose handlers copy user changes back into the definition. When the definition raises
 * PropertyChanged, the Y caption and the configurable range are recomputed. The notch choice lives
 * in a field mirrored by a three-item combo box in the context menu, and changes to it are
 * reported through NotchFilterSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RaldaRex.Devices.BioRadio;
using RaldaRex.Devices.BioRadio.Configuration;
using RaldaRex.UI.FilterControls;
using RaldaRex.UI.BioRadio;
using RaldaRex.UI.GraphControls;
using RaldaRex.Devices.Common;
using NationalInstruments.UI;
using BioCapture;
using BioCapture.Controls;


namespace BioCaptureControlLibrary
{
    public class BioCaptureGraphControl : GraphControl
    {
        /// <summary>
        /// Raised after selectedNotchFilter has been updated from the combo box, so handlers can
        /// read SelectedNotchFilter. It also fires when code sets SelectedNotchFilter to a value
        /// that moves the combo's index.
        /// </summary>
        public event EventHandler NotchFilterSelectionChanged;

        /// <summary>
        /// Added to the base class's MenuStrip in the constructor; clicking it opens the definition
        /// editing dialog.
        /// </summary>
        private ToolStripMenuItem propertiesItem = new ToolStripMenuItem("Signal Properties...");

        private IContainer components;
        private ToolStripMenuItem signalPropertiesToolStripMenuItem;
        private ToolStripMenuItem notchFilterToolStripMenuItem;
        private ToolStripMenuItem offToolStripMenuItem;
        private ToolStripMenuItem FiftyHzToolStripMenuItem;
        private ToolStripMenuItem SixtyHzToolStripMenuItem1;
        private ToolStripMenuItem testToolStripMenuItem;
        private ToolStripMenuItem notchToolStripMenuItem;
        private ToolStripComboBox notchSelectComboBox;

        #region Initialization
        public BioCaptureGraphControl(double stepSize, CustomSignalDefinition signalDef)
            : base(stepSize)
        {
            // Must run before SetUpNotchFilterMenuOption, which inserts and uses
            // notchToolStripMenuItem and notchSelectComboBox created here.
            InitializeComponent();

            // Assigned to the field, not through the SignalDefinition property, because that
            // setter first unsubscribes from the current field, which is still null here and would
            // throw.
            signalDefinition = signalDef;
            signalDefinition.PropertyChanged += signalDefinition_PropertyChanged;

            MenuStrip.Items.Add(propertiesItem);

            SetUpNotchFilterMenuOption();

            propertiesItem.Click += propertiesItem_Click;

            waveformGraph1.Plots[0].ProcessSpecialValues = true;// this allows the graph control to use BioRadio.BioRadioSignal.NullSignalValue so that those values don't get graphed

            waveformGraph1.PlotAreaColor = signalDef.PlotAreaColor;
            waveformGraph1.Plots[0].LineColor = signalDef.PlotLineColor;

            Signal signal = signalDefinition.Signal;
            Tag = signal;

            //set these things based on the signal
            waveformGraph1.YAxes[0].Range = GetRange(); //SignalScaler needs to be calculated before we can call GetRange()
            waveformGraph1.YAxes[0].Caption = signalDefinition.Units;
            waveformGraph1.YAxes[0].MajorDivisions.LabelFormat = new BioCaptureGraphYAxisFormatString();
            waveformGraph1.YAxes[0].CaptionVisible = true;

            // The X axis shows a five-second window starting at tick zero.
            waveformGraph1.XAxes[0].Range = new Range(new DateTime(0), new TimeSpan(0, 0, 5));
            waveformGraph1.XAxes[0].CaptionVisible = false;

            // Sized from the sample rate, e.g. a 250 samples-per-second signal keeps 250 * 60 =
            // 15000 points.
            waveformGraph1.Plots[0].HistoryCapacity = signal.SamplesPerSecond * 60;//allow graphing of up to 60 seconds of data

            //MAKE SURE THIS IS THE LAST THING DONE BEFORE EXITING THE CONSTRUCTOR
            GridVisible = signalDef.GridVisible;
            gridlinesToolStripMenuItem.Checked = GridVisible;  //this needs to be done because the event above doesn't get fired on construction
            PlotLineColor = signalDef.PlotLineColor;
            // Moving the combo to match can fire SelectedIndexChanged and with it
            // NotchFilterSelectionChanged.
            SelectedNotchFilter = signalDef.NotchOption;

            // These handlers are attached only after the initial values are applied, so applying
            // the definition's own settings does not write them straight back into it.
            GridVisibilityChanged += BioCaptureGraphControl_GridVisibilityChanged;
            PlotAreaColorChanged += BioCaptureGraphControl_PlotAreaColorChanged;
            PlotLineColorChanged += BioCaptureGraphControl_PlotLineColorChanged;
        }

        /// <summary>
        /// Scales the signal's raw minimum and maximum through the definition and rounds them to
        /// two decimals. The type test is exact, so a subclass of BioPotentialChannelConfiguration
        /// takes the plain scaled range.
        /// </summary>
        private Range GetRange()
        {
            double minValue = Math.Round(signalDefinition.GetScaledValue(signalDefinition.Signal.MinValue), 2);
            double maxValue = Math.Round(signalDefinition.GetScaledValue(signalDefinition.Signal.MaxValue), 2);

            //BioPotentialChannel specific code!
            if (signalDefinition.Signal.Configuration.GetType() == typeof(BioPotentialChannelConfiguration))
            {
                return GetBioPotentialChannelRange(minValue, maxValue);
            }

            return new Range(minValue, maxValue);
        }

        /// <summary>
        /// Sets the <paramref name="yAxisMinimum"/> and the <paramref name="yAxisMaximum"/> to specific values if the BioRadio configuration preset values are using specific biopotential BioRadio configurations.
        /// </summary>
        /// <param name="yAxisMinimum">Minimum value initially calculated using the <paramref name="signalDefinition"/>.GetScaledValue(<paramref name="signalDefinition"/>.Signal.MinValue) method.</param>
        /// <param name="yAxisMaximum">Maximum value initially calculated using the <paramref name="signalDefinition"/>.GetScaledValue(<paramref name="signalDefinition"/>.Signal.MaxValue) method.</param>
        private Range GetBioPotentialChannelRange(double yAxisMinimum, double yAxisMaximum)
        {
            // Listed presets get fixed symmetric ranges whatever the scaling gives, e.g. Coreg_EMG
            // always shows -750 to 750; any other preset falls through to the scaled bounds passed
            // in.
            switch ((SignalPresets)signalDefinition.Signal.Configuration.PresetCode)
            {
                case SignalPresets.Coreg_EKG:
                    return new Range(-25.0, 25.0);
                case SignalPresets.Coreg_EMG:
                    return new Range(-750.0, 750.0);
                case SignalPresets.Coreg_EOG:
                    return new Range(-25.0, 25.0);
                case SignalPresets.Coreg_EEG:
                    return new Range(-25.0, 25.0);
                case SignalPresets.EEGEMG:
                    return new Range(-20.0, 20.0);
            }
            return new Range(yAxisMinimum, yAxisMaximum);
        }

        /// <summary>
        /// The property name is ignored: any change redoes the caption and the range.
        /// </summary>
        private void signalDefinition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //units, range are updated when the signal val changes
            ReconfigureGraphSignalProperties();
        }


        private void SetUpNotchFilterMenuOption()
        {
            // Index 0 puts the notch item first in the context menu, ahead of the items the base
            // class added.
            MenuStrip.Items.Insert(0, notchToolStripMenuItem);
            // Selecting "None" gives the combo a defined start and fires SelectedIndexChanged,
            // which sets selectedNotchFilter to None.
            notchSelectComboBox.SelectedIndex = 0;
        }
        #endregion

        #region Getters & Setters
        public bool PropertiesMenuEnabled
        {
            get { return propertiesItem.Enabled; }
            set { propertiesItem.Enabled = value; }
        }

        public NotchFilterOption SelectedNotchFilter
        {
            get { return selectedNotchFilter; }
            set 
            { 
                // The field is set first because setNotchSelectComboBoxSelectedItem reads it to
                // choose the index.
                selectedNotchFilter=value;
                setNotchSelectComboBoxSelectedItem();
            }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // FilterDialog comes from the base class; only its ApplyFilter event changes state
            // here.
            FilterDialog.FilterSetupEventHandler += FilterDialog_FilterSetupEventHandler;
        }

        private void FilterDialog_FilterSetupEventHandler(object sender, FilterForm.FilterSetupEventArgs e)
        {
            FilterForm filterControls = sender as FilterForm;

            switch (e.Event)
            {
                case FilterForm.FilterSetupEventArgs.Events.ApplyFilter:
                    // Only ApplyFilter is handled. The filter description is copied
                    // into the definition so it is kept with the channel's settings.
                    SignalDefinition.FilterInfo = filterControls.FilterDescription;
                    break;
            }
        }


        private void propertiesItem_Click(object sender, EventArgs e)
        {
            // The dialog edits SignalDefinition directly. On OK only the caption is refreshed
            // here; other changes reach the graph through PropertyChanged.
            using (CustomSignalDefinitionForm customSignalDefinitionForm = new CustomSignalDefinitionForm(SignalDefinition))
            {
                if (customSignalDefinitionForm.ShowDialog() == DialogResult.OK)
                {
                    waveformGraph1.YAxes[0].Caption = SignalDefinition.Units;
                }
            }
        }

        private void BioCaptureGraphControl_PlotLineColorChanged(object sender, EventArgs e)
        {
            // Reads the colour back from the graph rather than from the event arguments.
            SignalDefinition.PlotLineColor = waveformGraph1.Plots[0].LineColor;
        }

        private void BioCaptureGraphControl_PlotAreaColorChanged(object sender, EventArgs e)
        {
            SignalDefinition.PlotAreaColor = waveformGraph1.PlotAreaColor;
        }

        private void BioCaptureGraphControl_GridVisibilityChanged(object sender, EventArgs e)
        {
            SignalDefinition.GridVisible = GridVisible;
        }

        private void ReconfigureGraphSignalProperties()
        {
            waveformGraph1.YAxes[0].Caption = SignalDefinition.Units;
            BioRadioSignal signal = SignalDefinition.Signal;

            UpdateConfigurableRange(signal);
        }

        /// <summary>
        /// Widens the raw limits by 25% before scaling and rounds to four decimals, then orders the
        /// bounds. If GetScaledValue gives 12.5 for the minimum and -12.5 for the maximum, as with
        /// a negative gain, the range becomes -12.5 to 12.5. Equal bounds, such as 3 and 3, become
        /// 3 to 3.001, so the range never has zero width.
        /// </summary>
        public void UpdateConfigurableRange(BioRadioSignal signal)
        {
            double minValue = Math.Round(SignalDefinition.GetScaledValue(signal.MinValue * 1.25), 4);
            double maxValue = Math.Round(SignalDefinition.GetScaledValue(signal.MaxValue * 1.25), 4);
            if (minValue > maxValue)
            {
                ConfigurableRange = new Range(maxValue, minValue);
            }
            else if (minValue == maxValue)
            {
                ConfigurableRange = new Range(minValue, maxValue + 0.001);
            }
            else
            {
                ConfigurableRange = new Range(minValue, maxValue);
            }
        }

        /// <summary>
        /// The setter moves the PropertyChanged subscription from the old definition to the new
        /// one, so both must be non-null. Assigning does not refresh the axes; only later change
        /// events from the new definition do.
        /// </summary>
        public CustomSignalDefinition SignalDefinition
        {
            get { return signalDefinition; }
            set
            {
                signalDefinition.PropertyChanged -= signalDefinition_PropertyChanged;
                signalDefinition = value;
                signalDefinition.PropertyChanged += signalDefinition_PropertyChanged;
            }
        }


        ///*****************************NOTCH SELECTION STUFF***************************///
        
        private void notchSelectComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSelectedNotchFilter();
            if (NotchFilterSelectionChanged != null) { NotchFilterSelectionChanged(this, new EventArgs()); }

        }

        private void SetSelectedNotchFilter() 
        {
            // Maps by the item text. Anything that is neither "None" nor "50Hz", including a null
            // selection, becomes SixtyHz.
            if ((string)notchSelectComboBox.SelectedItem == "None"){
                selectedNotchFilter = NotchFilterOption.None;
            }else if ((string)notchSelectComboBox.SelectedItem == "50Hz"){
                selectedNotchFilter = NotchFilterOption.FiftyHz;
            }else{
                selectedNotchFilter = NotchFilterOption.SixtyHz;
            }
        }

        private void setNotchSelectComboBoxSelectedItem() 
        {
            switch (selectedNotchFilter)
            {
                case NotchFilterOption.FiftyHz:
                    // The indices follow the order "None", "50Hz", "60Hz" in which
                    // InitializeComponent fills the combo.
                    notchSelectComboBox.SelectedIndex = 1;
                    break;
                case NotchFilterOption.SixtyHz:
                    notchSelectComboBox.SelectedIndex = 2;
                    break;
                default: //NotchFilterOption.None
                    notchSelectComboBox.SelectedIndex = 0;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
                signalDefinition.PropertyChanged -= signalDefinition_PropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit on xyCursor1 and SuspendLayout/ResumeLayout bracket the setup, so the
        /// cursor and layout are not updated piecemeal while the menu items are built.
        /// </summary>
        private void InitializeComponent()
        {
            signalPropertiesToolStripMenuItem = new ToolStripMenuItem();
            notchFilterToolStripMenuItem = new ToolStripMenuItem();
            offToolStripMenuItem = new ToolStripMenuItem();
            FiftyHzToolStripMenuItem = new ToolStripMenuItem();
            SixtyHzToolStripMenuItem1 = new ToolStripMenuItem();
            testToolStripMenuItem = new ToolStripMenuItem();
            notchToolStripMenuItem = new ToolStripMenuItem();
            notchSelectComboBox = new ToolStripComboBox();
            ((ISupportInitialize)xyCursor1).BeginInit();
            SuspendLayout();
            // 
            // signalPropertiesToolStripMenuItem
            // 
            signalPropertiesToolStripMenuItem.Name = "signalPropertiesToolStripMenuItem";
            signalPropertiesToolStripMenuItem.Size = new Size(32, 19);
            // 
            // notchFilterToolStripMenuItem
            // 
            notchFilterToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { offToolStripMenuItem, FiftyHzToolStripMenuItem, SixtyHzToolStripMenuItem1 });
            notchFilterToolStripMenuItem.Name = "notchFilterToolStripMenuItem";
            notchFilterToolStripMenuItem.Size = new Size(159, 22);
            notchFilterToolStripMenuItem.Text = "Notch Filter";
            // 
            // offToolStripMenuItem
            // 
            offToolStripMenuItem.CheckOnClick = true;
            offToolStripMenuItem.Name = "offToolStripMenuItem";
            offToolStripMenuItem.Size = new Size(100, 22);
            offToolStripMenuItem.Text = "Off";
            // 
            // FiftyHzToolStripMenuItem
            // 
            FiftyHzToolStripMenuItem.CheckOnClick = true;
            FiftyHzToolStripMenuItem.Name = "FiftyHzToolStripMenuItem";
            FiftyHzToolStripMenuItem.Size = new Size(100, 22);
            FiftyHzToolStripMenuItem.Text = "50Hz";
            // 
            // SixtyHzToolStripMenuItem1
            // 
            SixtyHzToolStripMenuItem1.CheckOnClick = true;
            SixtyHzToolStripMenuItem1.Name = "SixtyHzToolStripMenuItem1";
            SixtyHzToolStripMenuItem1.Size = new Size(100, 22);
            SixtyHzToolStripMenuItem1.Text = "60Hz";
            // 
            // testToolStripMenuItem
            // 
            testToolStripMenuItem.Name = "testToolStripMenuItem";
            testToolStripMenuItem.Size = new Size(159, 22);
            testToolStripMenuItem.Text = "Test";
            // 
            // notchToolStripMenuItem
            // 
            notchToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { notchSelectComboBox });
            notchToolStripMenuItem.Name = "notchToolStripMenuItem";
            notchToolStripMenuItem.Size = new Size(127, 22);
            notchToolStripMenuItem.Text = "Notch Filter";
            // 
            // notchSelectComboBox
            // 
            notchSelectComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            notchSelectComboBox.Items.AddRange(new object[] { "None", "50Hz", "60Hz" });
            notchSelectComboBox.Name = "notchSelectComboBox";
            notchSelectComboBox.Size = new Size(121, 23);
            notchSelectComboBox.SelectedIndexChanged += notchSelectComboBox_SelectedIndexChanged;
            // 
            // BioCaptureGraphControl
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "BioCaptureGraphControl";
            ((ISupportInitialize)xyCursor1).EndInit();
            ResumeLayout(false);
        }

        private CustomSignalDefinition signalDefinition;
        private NotchFilterOption selectedNotchFilter;

    }
}
