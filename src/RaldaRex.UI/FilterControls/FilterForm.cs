/*
 * Lets the user pick a filter design, a filter type and their parameters for one channel, and
 * turns that choice into an IFilter for whoever hosts the form. On Load the committed
 * FilterDescription is cloned into a working copy, the controls are filled from the committed
 * definition, and the design/type pair decides which parameter editors are enabled or shown. Every
 * edit marks ChangePending, which alone decides whether Apply is enabled. Apply and OK validate
 * the enabled editors, copy the control values into a new committed definition, then build a
 * filter or clear it and raise FilterSetupEventHandler with the ApplyFilter event; OK then closes,
 * and Cancel closes without copying anything.
 */
using System;
using System.Windows.Forms;
using RaldaRex.SignalProcessing.Filtering;

namespace RaldaRex.UI.FilterControls
{
    /// <summary>
    /// Summary description for FilterForm.
    /// </summary>
    /// 
    public partial class FilterForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Channel number put into the title when the form is entered; stays -1 until the caller
        /// sets Channel.
        /// </summary>
        private int _channel = -1;
        private int _sensor;
        private string _caption = string.Empty;
        /// <summary>
        /// True only while both the selected design and the selected type differ from None;
        /// recomputed by SetParameterControlsLayout and read by Apply and OK to choose between
        /// building a filter and clearing it.
        /// </summary>
        private bool _IsFiltered = false;
        
        /// <summary>
        /// Set true when Apply or OK built a new filter and false when they cleared it; exposed
        /// through ApplyFilter.
        /// </summary>
        bool _applyFilter = false;

        public bool ApplyFilter
        {
            get { return _applyFilter; }
            set { _applyFilter = value; }
        }

        /// <summary>
        /// The committed definition; Apply and OK replace it with the result of UpdateSettings, and
        /// RestoreDefaultValues resets it in place.
        /// </summary>
        private FilterDefinition filterDescription = new FilterDefinition(); 
        /// <summary>
        /// Working copy cloned from FilterDescription on Load; after InitializeDropDowns the
        /// binding source points at it, so the combos' Text bindings write into this copy and not
        /// into the committed one.
        /// </summary>
        private FilterDefinition tempFilterDescription = new FilterDefinition();
        /// <summary>
        /// Filter built from the committed definition by Apply or OK, or null after they remove
        /// filtering.
        /// </summary>
        public IFilter _Ifilter;
        /// <summary>
        /// Set by the change handlers and cleared on Load, Apply, OK and Cancel; SetButtonLayout
        /// enables Apply exactly when it is true.
        /// </summary>
        private Boolean ChangePending = false;

        public int Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        public int Sensor
        {
            get { return _sensor; }
            set { _sensor = value; }
        }

        /// <summary>
        /// Setting Caption also changes the window title at once; the Enter handler later replaces
        /// that title with the channel text.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            { 
                _caption = value;
                SetCaption();
            }
        }

        public FilterDefinition FilterDescription
        {
            get { return filterDescription; }
            set
            {
                // A definition that compares equal to the current one is ignored; otherwise it
                // becomes the binding source's data and caps both cutoff editors at half its
                // sampling rate, e.g. 500 Hz sampling gives a maximum of 250.
                if (filterDescription != value)
                {
                    filterDescription = value;
                    filterDefinitionBindingSource.DataSource = value;
                    numericEditUpperCutoff.Maximum = (decimal)(value.SamplingRate / 2.0);
                    numericEditLowerCutoff.Maximum = (decimal)(value.SamplingRate / 2.0);
                }

            }
        }

        /// <summary>
        /// Holds the clone made on Load; not reachable from outside the form.
        /// </summary>
        private FilterDefinition TempFilterDescription
        {
            get {return tempFilterDescription; }
            set { tempFilterDescription = value; }
        }

        public FilterForm(string Caption)
        {
            InitializeComponent();

            //     Do not do any processing if true.  The default implementation
            //     of form overloading creates two forms and loads twice.  The code
            //     below is to prevent the form from processing items twice
            if (comboBoxFilterDesign.Items.Count > 0)
            {
                // Leaves the caption and the list binding undone when the design combo already has
                // items, so the lists are bound only once.
                return;
            }
            else
            {

                // Writes the field directly, so the title is set here instead of through
                // SetCaption.
                _caption = Caption;
                this.Text = _caption;
                // Both lists come from the default FilterDefinition the form holds before any
                // caller assigns FilterDescription, and must be bound after InitializeComponent
                // has created the combos.
                BindFilterDesignList();
                BindFilterTypeList();
            }
        }

        private void InitializeDropDowns()
        {
            // The enum's numeric value is used as the list index, so FilterDesignList and
            // FilterTypeList must list their entries in enum order; setting these indexes also
            // raises the combo handlers, which is why Load clears ChangePending afterwards.
            comboBoxFilterDesign.SelectedIndex = (int)FilterDescription.FilterDesign;
            comboBoxFilterType.SelectedIndex = (int)FilterDescription.FilterType;
            numericEditOrder.Value = (decimal)FilterDescription.Order;
            // Ripple and attenuation are cut to whole numbers before display, e.g. a ripple of 2.7
            // shows as 2.
            numericEditRipple.Value = (int)FilterDescription.Ripple;
            numericEditAttenuation.Value = (int)FilterDescription.Attenuation;
            
            // The maxima are raised to the Nyquist value before the cutoffs are set, otherwise a
            // cutoff above the old maximum would be rejected; e.g. 1000 Hz sampling gives 500.
            decimal Nyquist = (decimal)(FilterDescription.SamplingRate / 2.0);
            numericEditLowerCutoff.Maximum = Nyquist;
            numericEditUpperCutoff.Maximum = Nyquist;
            // A cutoff outside its editor's range throws here and is ignored, leaving that
            // editor's previous value; if the lower cutoff fails, the upper one is not set either.
            try
            {
                numericEditLowerCutoff.Value = (decimal)FilterDescription.LowerCutoff;
                numericEditUpperCutoff.Value = (decimal)FilterDescription.UpperCutoff;
            }
            catch (ArgumentOutOfRangeException)
            {
                //nothing to do, just firewall the improper intialization of the value
            }
            
            // Rebinding to the working copy comes last, after the controls already hold the
            // committed values.
            filterDefinitionBindingSource.DataSource = TempFilterDescription;

        }

        #region FilterForm Events Protool

        /// <summary>
        /// Payload of FilterSetupEventHandler; this form raises it only with Event set to
        /// ApplyFilter.
        /// </summary>
        public class FilterSetupEventArgs : EventArgs
        {
            public enum Events
            {
                ApplyFilter,
                RemoveFilter,
                ParamterChange,
                PlotLineColorChange,
                PlotAreaColorChange,
                PlotGridLinesChange,
                Close
            }

            private Events _Event;

            public Events Event
            {
                get { return _Event; }
                set { _Event = value; }
            }

            private bool  _IsFiltered;

            public bool IsFiltered
            {
                get { return _IsFiltered; }
                set { _IsFiltered = value; }
            }

        }

        public delegate void FilterSetupEvent(object sender, FilterSetupEventArgs e);

        /// <summary>
        /// Raised after Apply or OK committed a change, by which time ApplyFilter, _Ifilter and
        /// FilterDescription already hold the new state.
        /// </summary>
        public event FilterSetupEvent FilterSetupEventHandler;

        protected virtual void OnEvent(FilterSetupEventArgs e)
        {
            // Does nothing when no handler is attached.
            if (FilterSetupEventHandler != null)
                FilterSetupEventHandler(this, e);
        }

        #endregion

        #region User Interface Layout Section

        //Methos to set layout of contols
        private void FilterSetup_Load(object sender, EventArgs e)
        {
            //Suppress warnings about invalid form values becaue we're loading from the QuickShow file
            SupressWarnings = true;

            //Set the TempFilter to the Current Filter until applied
            TempFilterDescription = (FilterDefinition)FilterDescription.Clone();

            // Values come from the committed FilterDescription, not the clone, and the combo
            // handlers this triggers set ChangePending, which is reset just below.
            InitializeDropDowns();
            comboBoxFilterType.Focus();

            //Track state for the Apply button
            ChangePending = false;
            // With ChangePending cleared, Apply starts disabled.
            SetButtonLayout();
            // Runs the Validating handlers once so the error icons reflect the loaded values; the
            // result is ignored, so invalid loaded values do not stop the form from opening.
            this.ValidateChildren();
            // Warnings shown through DisplayWarning are muted only for the duration of Load.
            SupressWarnings = false;
        }

        /// <summary>
        /// Set the button layout according to changes pending (ApplyChanges) and IsFiltered value
        /// </summary>
        private void SetButtonLayout()
        {
            //Don't run if we're in Design mode
            if (this.comboBoxFilterType.Items.Count == 0)
                return;

            // Apply ends up enabled exactly when ChangePending is true; the early return above
            // leaves it untouched while the type list is empty.
            buttonApply.Enabled = false;
            if (ChangePending)
            {
                buttonApply.Enabled = true;
            }
            else
            {
                buttonApply.Enabled  = false;
            }
        }

        /// <summary>
        /// Set the enable/disable state of field entry controls
        /// </summary>
        private void SetParameterControlsLayout()
        {
            // Nothing changes until both combos have a selection, for example while their lists
            // are still being bound.
            if (this.comboBoxFilterDesign.SelectedIndex == -1)
                return;
            if (this.comboBoxFilterType.SelectedIndex == -1)
                return;

            // Every editor is enabled first and the switch then only disables what the chosen
            // design and type do not use; upper-cutoff visibility changes only through
            // EnableUpperCutoff and DisableUpperCutoff, so EnableAll does not show it again.
            EnableAll();
            FilterType fType = (FilterType)this.comboBoxFilterType.SelectedValue;
            FilterDesign fDesign = (FilterDesign)this.comboBoxFilterDesign.SelectedValue;

            // Butterworth keeps ripple and attenuation on, Chebyshev and InverseChebyshev turn
            // both off, Bessel turns off attenuation and Elliptic turns off ripple; Lowpass and
            // Highpass hide the upper cutoff, Bandpass and Bandstop show it, and a None type
            // disables everything. For example Elliptic with Bandpass leaves order, both cutoffs
            // and attenuation enabled.
            switch (fDesign)
            {

                case FilterDesign.None:
                    DisableAll();
                    break;

                case FilterDesign.Butterworth:
                    switch (fType)
                    {
                        case FilterType.None:
                            DisableAll();
                            break;
                        case FilterType.Lowpass:
                            DisableUpperCutoff();
                            break;
                        case FilterType.Highpass:
                            DisableUpperCutoff();
                            break;
                        case FilterType.Bandpass:
                        case FilterType.Bandstop:
                            EnableUpperCutoff();
                            break;
                    }
                    break;

                case FilterDesign.Chebyshev:
                    switch (fType)
                    {
                        case FilterType.None:
                            DisableAll();
                            break;
                        case FilterType.Lowpass:
                            DisableRipple();
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Highpass:
                            DisableRipple();
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Bandpass:
                        case FilterType.Bandstop:
                            EnableUpperCutoff();
                            DisableRipple();
                            DisableAttenuation();
                            break;
                    }
                    break;

                case FilterDesign.InverseChebyshev:
                    switch (fType)
                    {
                        case FilterType.None:
                            DisableAll();
                            break;
                        case FilterType.Lowpass:
                            DisableRipple();
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Highpass:
                            DisableRipple();
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Bandpass:
                        case FilterType.Bandstop:
                            EnableUpperCutoff();
                            DisableRipple();
                            DisableAttenuation();
                            break;
                    }
                    break;

                case FilterDesign.Bessel:
                    switch (fType)
                    {
                        case FilterType.None:
                            DisableAll();
                            break;
                        case FilterType.Lowpass:
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Highpass:
                            DisableAttenuation();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Bandpass:
                        case FilterType.Bandstop:
                            EnableUpperCutoff();
                            DisableAttenuation();
                            break;
                    }
                    break;

                case FilterDesign.Elliptic:
                    switch (fType)
                    {
                        case FilterType.None:
                            DisableAll();
                            break;
                        case FilterType.Lowpass:
                            DisableRipple();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Highpass:
                            DisableRipple();
                            DisableUpperCutoff();
                            break;
                        case FilterType.Bandpass:
                        case FilterType.Bandstop:
                            EnableUpperCutoff();
                            DisableRipple();
                            break;
                    }
                    break;
                // An unlisted design keeps every editor enabled from EnableAll.
                default:
                    break;
            }

            //Use this section to set the filtered state based on
            //state of form.
            if (((FilterDesign)comboBoxFilterDesign.SelectedValue == FilterDesign.None) || ((FilterType)comboBoxFilterType.SelectedValue == FilterType.None))
            {
                // Filtering counts as off when either selection is None.
                _IsFiltered = false;
            }
            else
            {
                _IsFiltered = true;
            }

            // Single-cutoff types relabel the lower editor as the one cutoff.
            if ((fType == FilterType.Highpass) || (fType == FilterType.Lowpass))
            {
                labelLowerCutoff.Text = "Cutoff";
            }
            else
            {
                labelLowerCutoff.Text = "Lower Cutoff";
            }
        }

        /// <summary>
        /// Disables without hiding; only the upper cutoff pair is ever hidden.
        /// </summary>
        private void DisableAll()
        {
            labelAttenuation.Enabled = numericEditAttenuation.Enabled = false;
            labelLowerCutoff.Enabled = numericEditLowerCutoff.Enabled = false;
            labelOrder.Enabled = numericEditOrder.Enabled = false;
            labelRipple.Enabled = numericEditRipple.Enabled = false;
            labelUpperCutoff.Enabled = numericEditUpperCutoff.Enabled = false;
        }

        private void EnableAll()
        {
            labelAttenuation.Enabled = numericEditAttenuation.Enabled = true;
            labelLowerCutoff.Enabled = numericEditLowerCutoff.Enabled = true;
            labelOrder.Enabled = numericEditOrder.Enabled = true;
            labelRipple.Enabled = numericEditRipple.Enabled = true;
            labelUpperCutoff.Enabled = numericEditUpperCutoff.Enabled = true;
        }

        /// <summary>
        /// Shows and enables the upper cutoff pair, undoing DisableUpperCutoff.
        /// </summary>
        private void EnableUpperCutoff()
        {
            labelUpperCutoff.Enabled = numericEditUpperCutoff.Enabled = true;
            labelUpperCutoff.Visible = numericEditUpperCutoff.Visible = true;
        }

        private void EnableAttenuation()
        {
            labelAttenuation.Enabled = numericEditAttenuation.Enabled = true;
        }

        private void EnableRipple()
        {
            labelRipple.Enabled = numericEditRipple.Enabled = true;
        }

        private void DisableLowerCutoff()
        {
            labelLowerCutoff.Enabled = numericEditLowerCutoff.Enabled = false;
        }

        private void EnableLowerCutoff()
        {
            labelLowerCutoff.Enabled = numericEditLowerCutoff.Enabled = true;
        }

        /// <summary>
        /// Hides as well as disables, so single-cutoff filters show only one cutoff field.
        /// </summary>
        private void DisableUpperCutoff()
        {
            labelUpperCutoff.Enabled = numericEditUpperCutoff.Enabled = false;
            labelUpperCutoff.Visible = numericEditUpperCutoff.Visible = false;
        }

        private void DisableAttenuation()
        {
            labelAttenuation.Enabled = numericEditAttenuation.Enabled = false;
        }

        private void DisableRipple()
        {
            labelRipple.Enabled = numericEditRipple.Enabled = false;
        }

        //Overcome warning form createing at the time UI is control is loaded by the main form
        private bool supressWarnings;

        private bool SupressWarnings { get { return supressWarnings; } set { supressWarnings = value; } }

        private void DisplayWarning(string WarningMessage)
        {
            // Shows a modal warning box unless SupressWarnings is set.
            if (!SupressWarnings)
            {
                MessageBox.Show(WarningMessage, "Filter Settings",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            }
        }

        #endregion

        #region UI Controls Bind List Section

        private void BindFilterDesignList()
        {
            // Items are cleared before DataSource is assigned, because once a combo has a
            // DataSource its Items collection can no longer be changed directly.
            comboBoxFilterDesign.Items.Clear();
            comboBoxFilterDesign.DisplayMember = "Key";
            // Key is the text the user sees; Value is what SelectedValue returns, which
            // SetParameterControlsLayout and UpdateSettings cast to FilterDesign.
            comboBoxFilterDesign.ValueMember = "Value";
            BindingSource binding = new BindingSource(FilterDescription.FilterDesignList(), null);
            comboBoxFilterDesign.DataSource = binding;
        }

        private void BindFilterTypeList()
        {
            comboBoxFilterType.Items.Clear();
            comboBoxFilterType.DisplayMember = "Key";
            comboBoxFilterType.ValueMember = "Value";
            // Same Key/Value pattern as the design list, with SelectedValue cast to FilterType.
            BindingSource binding = new BindingSource(FilterDescription.FilterTypeList(), null);
            comboBoxFilterType.DataSource = binding;
        }

        #endregion

        #region Control Events Handlers

        /// <summary>
        /// Load the proper form apperance and button layout
        /// </summary>
        private void FilterSetup_Enter(object sender, EventArgs e)
        {
            // Replaces the caption each time the form is entered, e.g. channel 3 gives "Channel 3
            // Options", and "Channel -1 Options" if Channel was never set.
            this.Text = "Channel " + _channel + " Options";
        }

        /// <summary>
        /// Execute changes on screen and update EEG stream. But leave open so that 
        /// the user can make adjustments before closing filter for that channel.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            // Validates only enabled editors, so disabled or hidden parameters cannot block Apply;
            // a failed check leaves everything as it was with the error icon shown.
            if (this.ValidateChildren(ValidationConstraints.Enabled))
            {
                if (!ChangePending)
                {
                    // Nothing to commit.
                    return;
                }
                else
                {
                    ChangePending = false;
                    // Assigns the field, not the FilterDescription property, so the binding source
                    // and the cutoff maxima are not touched.
                    filterDescription = UpdateSettings();


                    if (_IsFiltered)
                    {
                        // A fresh filter is built from the committed definition on each commit.
                        _Ifilter = this.filterDescription.GetNewFilter();
                        _applyFilter = true;
                    }
                    else
                    {
                        _Ifilter = null;
                        _applyFilter = false;
                        // Removing the filter also resets the controls and the committed
                        // definition to their defaults.
                        RestoreDefaultValues();
                    }

                    // Done after RestoreDefaultValues, whose control changes run the change
                    // handlers and can turn Apply back on.
                    buttonApply.Enabled = false;

                    // Raised after the state is updated, so listeners see the new filter or null.
                    FilterSetupEventArgs args = new FilterSetupEventArgs();
                    args.Event = FilterSetupEventArgs.Events.ApplyFilter;
                    OnEvent(args);
                }
            }
        }

        /// <summary>
        /// Execute all final changes, update EEG, and close form.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // If validation fails the form stays open; otherwise it closes whether or not anything
            // changed.
            if (this.ValidateChildren(ValidationConstraints.Enabled))
            {
                //Check for the case where the user has changed some values and pressed
                //the OK button instead of Apply
                if (ChangePending)
                {
                    // Commits pending edits the same way Apply does, except that the button is not
                    // disabled because the form closes next.
                    ChangePending = false;
                    filterDescription = UpdateSettings();

                    if (_IsFiltered)
                    {
                        _Ifilter = this.filterDescription.GetNewFilter();
                        _applyFilter = true;
                    }
                    else
                    {
                        _Ifilter = null;
                        _applyFilter = false;
                        RestoreDefaultValues();
                    }

                    FilterSetupEventArgs args = new FilterSetupEventArgs();
                    args.Event = FilterSetupEventArgs.Events.ApplyFilter;
                    OnEvent(args);
                }

                Close();
            }
        }

        /// <summary>
        /// Discard changes and close form.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Control values and filterDescription are not rolled back; because only Apply and OK
            // copy the controls into filterDescription, edits made since then are simply left
            // uncommitted.
            ChangePending = false;
            SetParameterControlsLayout();   //Restore parameter controls used by an existing filter description if any
            buttonApply.Enabled = false;    //Turn off apply button
            Close();
        }

        private FilterDefinition UpdateSettings()
        {

            // Starts from a clone of the committed definition and overwrites the seven edited
            // fields; every editor value is copied, including those of disabled editors.
            FilterDefinition definition = (FilterDefinition)FilterDescription.Clone();

            definition.Attenuation = (double)numericEditAttenuation.Value;
            definition.FilterDesign = (FilterDesign)comboBoxFilterDesign.SelectedValue;
            definition.FilterType = (FilterType)comboBoxFilterType.SelectedValue;
            definition.LowerCutoff = (double)numericEditLowerCutoff.Value;
            definition.Order = (int)numericEditOrder.Value;
            definition.Ripple = (double)numericEditRipple.Value;
            definition.UpperCutoff = (double)numericEditUpperCutoff.Value;
            return definition;
        }

        private void comboBoxFilterDesign_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-evaluates which editors apply before marking the change.
            SetParameterControlsLayout();
            ChangePending = true;
            SetButtonLayout();
        }

        private void comboBoxFilterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetParameterControlsLayout();

            // Index 0 of the type list is treated as no filter: the working copy and the design
            // combo are reset to None, and the design combo is locked.
            if (comboBoxFilterType.SelectedIndex == 0)
            {
                TempFilterDescription.FilterType = FilterType.None;
                TempFilterDescription.FilterDesign = FilterDesign.None;
                // Changing the design index raises its handler when the index actually changes,
                // which sets ChangePending; e.g. going from Butterworth to no filter this way
                // leaves Apply enabled.
                comboBoxFilterDesign.SelectedIndex = 0;
                comboBoxFilterDesign.Enabled = false;
                if (this.FilterDescription.FilterType != FilterType.None)
                {
                    // SetButtonLayout at the end sets Apply from ChangePending and so has the
                    // final say over this.
                    buttonApply.Enabled = true;
                }
            }
            else
            { 
                comboBoxFilterDesign.Enabled = true;
            }

            // A type change counts as pending only when a real design is selected; at design index
            // 0 it relies on the design handler above.
            if (comboBoxFilterDesign.SelectedIndex >=1 )
            {
                ChangePending = true;
            }
            SetButtonLayout();
        }

        /// <summary>
        /// Shared ValueChanged handler of all five numeric editors, as wired in the designer.
        /// </summary>
        private void numericEditRipple_ValueChanged(object sender, EventArgs e)
        {
            ChangePending = true;
            SetButtonLayout();
        }

        #endregion

        private void SetCaption()
        {
            this.Text = _caption;
        }

        private void RestoreDefaultValues()
        {
            // Resets the controls to the values the designer starts with (ripple 2, attenuation
            // 60, order 4, cutoffs 1 and 2), which runs the change handlers, then writes matching
            // values into the committed definition in place.
            comboBoxFilterDesign.SelectedIndex = 0;
            comboBoxFilterType.SelectedIndex = 0;
            numericEditRipple.Value = new decimal(2);
            numericEditAttenuation.Value = new decimal(60);
            numericEditOrder.Value = new decimal(4);
            numericEditLowerCutoff.Value = new decimal(1);
            numericEditUpperCutoff.Value = new decimal(2);

            filterDescription.Attenuation = 60;
            filterDescription.FilterDesign = FilterDesign.None;
            filterDescription.FilterType = FilterType.None;
            filterDescription.Ripple = 2;
            filterDescription.Order = 4;
            filterDescription.UpperCutoff = 2;
            filterDescription.LowerCutoff = 1;

        }

        #region Event Handlers

        private void numericEditLowerCutoff_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Skipped while the editor is disabled, so its error icon is left as it was.
            if (numericEditLowerCutoff.Enabled == true)
            {
                string errString = null;

                // Must be strictly below half the sampling rate: at 200 Hz sampling, 100 fails and
                // 99.99 passes.
                if ((double)numericEditLowerCutoff.Value >= (FilterDescription.SamplingRate / 2.0))
                {
                    errString = "Lower Cutoff must be less than 1/2 the Sampling Rate (" + FilterDescription.SamplingRate.ToString() + " Hz)";
                    // Setting Cancel makes ValidateChildren return false, which blocks Apply and
                    // OK; under the form's EnableAllowFocusChange setting it does not trap focus
                    // in the editor.
                    e.Cancel = true;
                }

                // Compared with the upper cutoff only when that editor is enabled; if both checks
                // fail, this later message is the one shown.
                if ((numericEditUpperCutoff.Enabled == true) && (numericEditLowerCutoff.Value >= numericEditUpperCutoff.Value))
                {
                    errString = "Lower Cutoff must be less than Upper Cutoff";
                    e.Cancel = true;
                }
                // A null message clears the icon, so a passing value removes an earlier error.
                LowerCutoffErrorProvider.SetError(numericEditLowerCutoff, errString);

            }
        }

        private void numericEditUpperCutoff_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (numericEditUpperCutoff.Enabled == true)
            {
                string errString = null;

                // Upper cutoff may equal half the sampling rate: at 200 Hz sampling 100 passes,
                // while with a lower cutoff of 30 an upper cutoff of 30 fails the next check.
                if ((double)numericEditUpperCutoff.Value > (FilterDescription.SamplingRate / 2.0))
                {
                    errString = "Upper Cutoff must be less than or equal to 1/2 the Sampling Rate (" + FilterDescription.SamplingRate.ToString() + " Hz)";
                    e.Cancel = true;
                }
                if ((numericEditLowerCutoff.Enabled == true) && (numericEditUpperCutoff.Value <= numericEditLowerCutoff.Value))
                {
                    errString = "Upper Cutoff must be greater than the Lower Cutoff";
                    e.Cancel = true;
                }
                UpperCuttoffErrorProvider.SetError(numericEditUpperCutoff, errString);

            }
        }

        /// <summary>
        /// Shared Validating handler of the ripple and attenuation editors, so the error lands on
        /// whichever editor raised it.
        /// </summary>
        private void numericEditRipple_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string errString = null;
            // Of the listed designs, both editors are enabled only for Butterworth with a type
            // other than None; e.g. ripple 60 with attenuation 60 fails, ripple 2 with attenuation
            // 60 passes.
            if ((numericEditAttenuation.Enabled == true) && (numericEditRipple.Enabled == true))
            {
                if (numericEditRipple.Value >= numericEditAttenuation.Value)
                {
                    errString = " Attenuation must be greater than the ripple amplitude.";
                    e.Cancel = true;
                }
            }
            RippleErrorProvider.SetError((Control)sender, errString);
        }

        #endregion
    }
}
