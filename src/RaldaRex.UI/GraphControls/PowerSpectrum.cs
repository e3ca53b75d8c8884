/*
 * A Windows Forms user control that plots power against frequency on one scatter graph, with a
 * sample-size dropdown above it and a right-click menu for display settings. The controls come
 * from InitializeComponent; the handlers here each act on the first X axis, first Y axis or first
 * plot of scatterGraphMagnitude. Axis menu handlers change the axis range or mode, then call
 * SetYAxisCheckMark or SetXAxisCheckMark so that only the clicked item in that submenu is checked.
 * The dropdown is filled in OnLoad, so it stays empty until the control is loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;


namespace RaldaRex.UI.GraphControls
{
    public partial class PowerSpectrum : UserControl
    {
        /// <summary>
        /// Pixels by which OffsetGraph has narrowed the graph and moved it right: 0 when not
        /// shifted, 4 when shifted. Because the value is tested before each change, the shift is
        /// applied once and undone once.
        /// </summary>
        private int graphOffset;

        #region Constructors

        public PowerSpectrum()
        {
            InitializeComponent();
        }

        public PowerSpectrum(int width)
        {
            InitializeComponent();
            this.Width = width;
            this.scatterGraphMagnitude.Width = width;
            this.tableLayoutPanel1.Width = width;
        }

        /// <summary>
        /// Stores the maximum before SetXAxisRange runs, so the first X axis spans 0 to this value.
        /// For example, 32 gives 0–32 in place of the 0–64 set in InitializeComponent.
        /// XAxisRangeMaximum then reports the stored value.
        /// </summary>
        public PowerSpectrum(double XAxisRangeMaximum)
        {
            InitializeComponent();
            _xAxisRangeMaximum = XAxisRangeMaximum;
            SetXAxisRange();
        }

        #endregion Constructors

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Because LoadSampleCountDropDown is virtual, a derived control can bind a different
            // set of sample counts here.
            LoadSampleCountDropDown();
        }

        #endregion Overrides

        #region Methods

        private void SetXAxisRange()
        {
            scatterGraphMagnitude.XAxes[0].Range = new NationalInstruments.UI.Range(0, _xAxisRangeMaximum);
        }

        /// <summary>
        /// Binds the dictionary through a BindingSource, because a ComboBox DataSource needs a list
        /// and a Dictionary is not one. The label ("Value") is shown and the count ("Key") becomes
        /// SelectedValue, so choosing "4 sec" yields 512. Each label is the count divided by 128.
        /// </summary>
        protected virtual void LoadSampleCountDropDown()
        {
            Dictionary<int, string> sampleCounts = new Dictionary<int, string>();
            sampleCounts.Add(128, "1 sec");
            sampleCounts.Add(256, "2 sec");
            sampleCounts.Add(512, "4 sec");
            sampleCounts.Add(1024, "8 sec");
            sampleCounts.Add(2048, "16 sec");

            comboBoxSampleCount.DisplayMember = "Value";
            comboBoxSampleCount.ValueMember = "Key";
            comboBoxSampleCount.DataSource =
                new BindingSource(sampleCounts, null);
        }

        #endregion Methods

        #region Graph Setting Events

        /// <summary>
        /// With CheckOnClick set, Checked already holds the new state when Click fires. That state
        /// drives both major and minor gridlines on both axes.
        /// </summary>
        private void gridlinesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            scatterGraphMagnitude.XAxes[0].MinorDivisions.GridVisible = gridlinesToolStripMenuItem.Checked;
            scatterGraphMagnitude.YAxes[0].MinorDivisions.GridVisible = gridlinesToolStripMenuItem.Checked;
            scatterGraphMagnitude.XAxes[0].MajorDivisions.GridVisible = gridlinesToolStripMenuItem.Checked;
            scatterGraphMagnitude.YAxes[0].MajorDivisions.GridVisible = gridlinesToolStripMenuItem.Checked;
        }

        private void plotLineColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog dlgSelectLineColor = new ColorDialog();
            if (dlgSelectLineColor.ShowDialog() == DialogResult.OK)
            {
                scatterGraphMagnitude.Plots[0].LineColor = dlgSelectLineColor.Color;
            }
        }

        private void plotAreaColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog dlgSelectLineColor = new ColorDialog();
            if (dlgSelectLineColor.ShowDialog() == DialogResult.OK)
            {
                scatterGraphMagnitude.PlotAreaColor = dlgSelectLineColor.Color;
            }
        }

        /// <summary>
        /// Seeds the dialog with ConfigurableRange (0–10000) and the current Y limits. If the
        /// dialog is cancelled or returns a null range, the axis is left unchanged.
        /// </summary>
        private void minMaxYAxis_Click(object sender, EventArgs e)
        {
            FormSetAxisRange dlgSetYAxisRange =
                new FormSetAxisRange(ConfigurableRange, FormSetAxisRange.GraphAxis.YAxis,
                            scatterGraphMagnitude.YAxes[0].Range.Minimum,
                            scatterGraphMagnitude.YAxes[0].Range.Maximum, 1);
            dlgSetYAxisRange.Location = MousePosition;
            if (dlgSetYAxisRange.ShowDialog() == DialogResult.OK)
            {
                if (dlgSetYAxisRange.NewRange != null)
                {
                    scatterGraphMagnitude.YAxes[0].Range = dlgSetYAxisRange.NewRange;
                    // Fixed mode keeps the chosen range from being replaced by autoscaling.
                    scatterGraphMagnitude.YAxes[0].Mode =
                        AxisMode.Fixed;

                    SetYAxisCheckMark(sender);
                }
            }
        }

        private void autoScaleYAxisContinuous_Click(object sender, EventArgs e)
        {
            scatterGraphMagnitude.YAxes[0].Mode =
                (NationalInstruments.UI.AxisMode.AutoScaleExactFitContinuous);

            SetYAxisCheckMark(sender);
        }

        /// <summary>
        /// A minimum above -0.1, such as 0, shifts an unshifted graph 4 px right and 4 px narrower.
        /// A minimum below 0 undoes an existing shift. A minimum between -0.1 and 0, such as -0.05,
        /// passes both tests: an unshifted graph is shifted by the first block and restored by the
        /// second, so it always ends unshifted.
        /// </summary>
        private void OffsetGraph(double RangeMinimum)
        {
            if (RangeMinimum > -.1)
            {
                if (graphOffset == 0)
                {
                    graphOffset = 4;
                    scatterGraphMagnitude.Width = scatterGraphMagnitude.Width - graphOffset;
                    scatterGraphMagnitude.Left = scatterGraphMagnitude.Left + graphOffset;
                }
            }
            if (RangeMinimum < 0)
            {
                if (graphOffset != 0)
                {
                    scatterGraphMagnitude.Width = scatterGraphMagnitude.Width + graphOffset;
                    scatterGraphMagnitude.Left = scatterGraphMagnitude.Left - graphOffset;
                    graphOffset = 0;
                }
            }
        }
        #endregion Graph Setting Events

        /// <summary>
        /// Left clicks do nothing. A right click opens the menu at the screen position of the
        /// mouse.
        /// </summary>
        private void scatterGraphMagnitude_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Left:
                    break;
                case MouseButtons.Right:
                    contextMenuStrip1.Show(MousePosition);
                    break;
            }
        }

        private void setMinMaxXAxis_Click(object sender, EventArgs e)
        {
            // The dialog's allowed span is a fixed 0–64, not ConfigurableRange or
            // _xAxisRangeMaximum, and its step argument is .1 where the Y dialog uses 1.
            FormSetAxisRange dlgSetXAxisRange =
    new FormSetAxisRange(new NationalInstruments.UI.Range(0, 64), FormSetAxisRange.GraphAxis.XAxis,
                scatterGraphMagnitude.XAxes[0].Range.Minimum,
                scatterGraphMagnitude.XAxes[0].Range.Maximum, .1);
            dlgSetXAxisRange.Location = MousePosition;
            if (dlgSetXAxisRange.ShowDialog() == DialogResult.OK)
            {
                if (dlgSetXAxisRange.NewRange != null)
                {
                    scatterGraphMagnitude.XAxes[0].Range = dlgSetXAxisRange.NewRange;
                    scatterGraphMagnitude.XAxes[0].Mode =
                        NationalInstruments.UI.AxisMode.Fixed;
                    // OffsetGraph runs after the new range is applied, so the shift follows the
                    // new minimum.
                    OffsetGraph(dlgSetXAxisRange.NewRange.Minimum);
                    SetXAxisCheckMark(sender);
                }
            }
        }

        /// <summary>
        /// The brief switch to exact-fit autoscale fits the axis to the current data, and setting
        /// Fixed afterwards stops any further rescaling.
        /// </summary>
        private void autoScaleYAxisQuick_Click(object sender, EventArgs e)
        {
            scatterGraphMagnitude.YAxes[0].Mode =
                NationalInstruments.UI.AxisMode.AutoScaleExactFitContinuous;
            scatterGraphMagnitude.YAxes[0].Mode =
        NationalInstruments.UI.AxisMode.Fixed;

            SetYAxisCheckMark(sender);
        }

        /// <summary>
        /// Finds the sender's index by its Name with IndexOfKey, checks that item and unchecks
        /// every other one. If the name is not found, the index is -1 and every item is unchecked.
        /// Every item in the submenu must be a ToolStripMenuItem, because the as-cast gives null
        /// for any other kind of item.
        /// </summary>
        private void SetYAxisCheckMark(object sender)
        {
            String menuName = ((ToolStripMenuItem)sender).Name;
            int position = yAxisRangeToolStripMenuItem.DropDownItems.IndexOfKey(menuName);

            for (int i = 0; i < yAxisRangeToolStripMenuItem.DropDownItems.Count; i++)
            {
                ToolStripMenuItem t = yAxisRangeToolStripMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (i == position)
                {
                    t.CheckState = CheckState.Checked;
                }
                else
                {
                    t.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Works the same way as SetYAxisCheckMark, but on the X-Axis submenu.
        /// </summary>
        private void SetXAxisCheckMark(object sender)
        {
            String menuName = ((ToolStripMenuItem)sender).Name;
            int position = xAxisToolStripMenuItem.DropDownItems.IndexOfKey(menuName);

            for (int i = 0; i < xAxisToolStripMenuItem.DropDownItems.Count; i++)
            {
                ToolStripMenuItem t = xAxisToolStripMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (i == position)
                {
                    t.CheckState = CheckState.Checked;
                }
                else
                {
                    t.CheckState = CheckState.Unchecked;
                }
            }
        }

        private void autoScaleXAxisContinuous_Click(object sender, EventArgs e)
        {
            scatterGraphMagnitude.XAxes[0].Mode =
                NationalInstruments.UI.AxisMode.AutoScaleExactFitContinuous;

            SetXAxisCheckMark(sender);
        }

        private void autoScaleXAxisQuick_Click(object sender, EventArgs e)
        {
            scatterGraphMagnitude.XAxes[0].Mode =
                NationalInstruments.UI.AxisMode.AutoScaleExactFitContinuous;
            scatterGraphMagnitude.XAxes[0].Mode =
                NationalInstruments.UI.AxisMode.Fixed;

            SetXAxisCheckMark(sender);
        }

        /// <summary>
        /// CheckOnClick has already flipped Checked by the time this runs. The cursor starts
        /// hidden, so the first click shows it.
        /// </summary>
        private void graphCursor_Click(object sender, EventArgs e)
        {
            xyCursor1.Visible = graphCursor.Checked;
        }


    }
}
