/*
 * Wraps a National Instruments waveform graph in a user control with an optional WPF side-label
 * column on the left and a right-click menu for filters, grid lines, colours, Y-axis range modes
 * and a cursor. Public properties store a backing field and then push it to the graph, while the
 * menu handlers change the graph directly and raise the matching events. Event markers are added
 * as point annotations, from any thread through Invoke, and are trimmed before each plot draw once
 * the X axis has scrolled past them. Y-range changes re-anchor those markers and refresh the
 * min/max labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RaldaRex.UI.FilterControls;                     // Dialog Form w/ Options

using RaldaRex.SignalProcessing;

using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace RaldaRex.UI.GraphControls
{
    public partial class GraphControl : UserControl
    {
        // Graph Side Label
        private Color graphLabelBackgroundColor = Color.AliceBlue;      // Background color for Side Label
        /// <summary>
        /// Stored by the GraphLabelColumnWidth setter; the getter reads the live column style
        /// rather than this field.
        /// </summary>
        private float graphLabelColumnWidth = 25.0F;                    // Width of Side Label Column

        #region Plot Areas/Lines

        /// <summary>
        /// Backing fields for the public properties below; each setter writes the field first and
        /// then applies it to the graph through a Set... helper.
        /// </summary>
        private Color plotAreaColor;
        private Color plotLineColor;
        private bool gridVisible;
        private bool xaxisVisible;

        // Graph Label
        private int graphOffset = 0;                            // graph left-offset to fit Gridlines inside graph area
        private string graphLabel;                              // Label for Graph Label (Eg. Proband Y, Proband T)

        #endregion

        /// <summary>
        /// Raised by SetGridLines whenever grid visibility is applied.
        /// </summary>
        public EventHandler GridVisibilityChanged;
        public event EventHandler PlotLineColorChanged;
        private FilterForm filterDialog;
        public event EventHandler PlotAreaColorChanged;

        /// <summary>
        /// Setting this recolours the plot area right away, which in turn raises
        /// PlotAreaColorChanged through waveformGraph1_PlotAreaColorChanged.
        /// </summary>
        public Color PlotAreaColor
        {
            get { return plotAreaColor; }
            set
            {
                plotAreaColor = value;
                SetPlotAreaColor();
            }
        }
        public Color PlotLineColor
        {
            get { return plotLineColor; }
            set
            {
                plotLineColor = value;
                SetPlotLineColor();
            }
        }
        /// <summary>
        /// Applies one flag to minor and major grid lines on both axes, so they are always shown or
        /// hidden together.
        /// </summary>
        public bool GridVisible
        {
            get { return gridVisible; }
            set
            {
                gridVisible = value;
                SetGridLines();
            }
        }
        public bool XAxisVisible
        {
            get { return xaxisVisible; }
            set
            {
                xaxisVisible = value;
                SetXAxisVisible();
            }
        }
        /// <summary>
        /// Read-only view of the first Y axis's current range; whether it moves depends on the mode
        /// chosen in the Y-Axis menu.
        /// </summary>
        public NationalInstruments.UI.Range YAxisRange
        {
            get { return this.waveformGraph1.YAxes[0].Range; }
        }

        public GraphControl()
        {
            InitializeComponent();
            // Double buffering with AllPaintingInWmPaint paints the control off-screen in one
            // pass, which cuts flicker when the graph redraws often.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        /// <summary>
        /// The WPF side label in its host. Where WPF can't run (Mono) an empty panel holds its place.
        /// </summary>
        private static Control CreateSideLabelHost()
        {
            try
            {
                return NewSideLabelHost();
            }
            catch (System.IO.FileNotFoundException)
            {
                return new Panel();
            }
        }

        /// <summary>
        /// NoInlining keeps the ElementHost and GraphSideLabel types out of CreateSideLabelHost's
        /// own compiled code, so a missing WPF assembly fails only when this method is compiled,
        /// which happens inside the try and is caught there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Control NewSideLabelHost()
        {
            return new System.Windows.Forms.Integration.ElementHost { Child = new GraphSideLabel() };
        }

        /// <summary>
        /// The step size is later handed to the Set Min / Max dialog as its smallest increment.
        /// </summary>
        public GraphControl(double stepSize)
            : this()
        {
            this.StepSize = stepSize;
        }
        // Graph Side Label
        public string GraphLabel
        {
            get { return graphLabel; }
            // A null or empty label hides the side-label host; any other label shows it.
            set
            {
                graphLabel = value;

                // The host is created in InitializeComponent through CreateSideLabelHost and is
                // expected to hold a GraphSideLabel.
                RaldaRex.UI.GraphControls.GraphSideLabel glabel = (RaldaRex.UI.GraphControls.GraphSideLabel)((System.Windows.Forms.Integration.ElementHost)this.elementHost2).Child;
                glabel.Text = value;

                elementHost2.Visible = !String.IsNullOrEmpty(value);
            }
        }
        // Graph Label BG-Color
        public Color GraphLabelBackgroundColor
        {
            get { return graphLabelBackgroundColor; }
            set
            {
                graphLabelBackgroundColor = value;
                GraphSideLabel glabel = (GraphSideLabel)((System.Windows.Forms.Integration.ElementHost)this.elementHost2).Child;
                // WPF uses its own colour type, so the System.Drawing colour is copied channel by
                // channel with alpha first, e.g. ARGB (255, 240, 248, 255) passes through
                // unchanged.
                glabel.BackgroundColor = System.Windows.Media.Color.FromArgb(graphLabelBackgroundColor.A, graphLabelBackgroundColor.R, graphLabelBackgroundColor.G, graphLabelBackgroundColor.B);
            }
        }
        // Graph Label Column Width
        public float GraphLabelColumnWidth
        {
            get { return tableLayoutPanel1.ColumnStyles[0].Width; }
            set
            {
                graphLabelColumnWidth = value;
                // Column 0 is the side-label column; replacing its style with a new absolute width
                // resizes it, and the graph column takes the remaining 100 percent.
                tableLayoutPanel1.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, graphLabelColumnWidth);
            }
        }
        // Graph Caption Left Margin
        public int CaptionMargin
        {
            get { return waveformGraph1.Margin.Left; }
            set
            {
                // Padding is a value type, so the margin is rebuilt with the new left value while
                // the other three sides are kept.
                System.Windows.Forms.Padding mrgn = waveformGraph1.Margin;
                waveformGraph1.Margin = new System.Windows.Forms.Padding(value, mrgn.Top, mrgn.Right, mrgn.Bottom);
            }
        }
        private void SetGridLines()
        {
            this.waveformGraph1.XAxes[0].MinorDivisions.GridVisible = gridVisible;
            this.waveformGraph1.YAxes[0].MinorDivisions.GridVisible = gridVisible;
            this.waveformGraph1.XAxes[0].MajorDivisions.GridVisible = gridVisible;
            this.waveformGraph1.YAxes[0].MajorDivisions.GridVisible = gridVisible;

            // Listeners are notified even when the value did not change, since no comparison is
            // made.
            OnGridVisibilityChanged();
        }
        private void OnGridVisibilityChanged()
        {
            if (GridVisibilityChanged != null)
            {
                GridVisibilityChanged(this, new EventArgs());
            }
        }
        private void SetPlotAreaColor()
        {
            this.waveformGraph1.PlotAreaColor = plotAreaColor;
        }
        private void SetPlotLineColor()
        {
            this.waveformGraph1.Plots[0].LineColor = plotLineColor;
        }
        private void SetXAxisVisible()
        {
            this.waveformGraph1.XAxes[0].Visible = xaxisVisible;
        }
        public void SetXAxisRange(double min, double max)
        {
            NationalInstruments.UI.Range newRange = new NationalInstruments.UI.Range(min, max);
        }
        public void SetXAxisRange(DateTime min, TimeSpan ts)
        {
            NationalInstruments.UI.Range newRange = new NationalInstruments.UI.Range(min, ts);
        }

        #region Properties associated with the graph context menu strip

        /// <summary>
        /// Only a right click on an enabled control opens the menu, shown at the screen position of
        /// the mouse pointer.
        /// </summary>
        private void waveformGraph1_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.Enabled)
            {
                switch (e.Button)
                {
                    case MouseButtons.Right:
                        MenuStrip.Show(Control.MousePosition);
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// The item has CheckOnClick set, so Checked already holds the toggled state when Click
        /// runs.
        /// </summary>
        private void gridlinesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.GridVisible = this.gridlinesToolStripMenuItem.Checked;
            this.SetGridLines();
        }
        private void plotLineColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog opens preset to the current line colour; on OK both the backing field and
            // the plot are updated and PlotLineColorChanged is raised with the original click
            // arguments.
            using (ColorDialog plotLineColorDialog = new ColorDialog())
            {
                plotLineColorDialog.Color = this.waveformGraph1.Plots[0].LineColor;

                if (plotLineColorDialog.ShowDialog() == DialogResult.OK)
                {
                    plotLineColor = plotLineColorDialog.Color;
                    this.waveformGraph1.Plots[0].LineColor = plotLineColorDialog.Color;
                    if (PlotLineColorChanged != null)
                        PlotLineColorChanged(this, e);
                }
            }
        }
        private void plotAreaColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (ColorDialog plotAreaColorDialog = new ColorDialog())
            {
                // Unlike the line colour, no event is raised here directly; changing the graph's
                // PlotAreaColor fires waveformGraph1_PlotAreaColorChanged, which forwards it.
                plotAreaColorDialog.Color = this.waveformGraph1.PlotAreaColor;

                if (plotAreaColorDialog.ShowDialog() == DialogResult.OK)
                {
                    plotAreaColor = plotAreaColorDialog.Color;
                    this.waveformGraph1.PlotAreaColor = plotAreaColorDialog.Color;
                }
            }
        }
        public FilterForm FilterDialog
        {
            get { return filterDialog; }
            set { filterDialog = value; }
        }
        /// <summary>
        /// Does nothing until a FilterForm has been assigned through FilterDialog.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FilterDialog != null)
                FilterDialog.ShowDialog();
        }
        private void gridLinesminorDivisionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.gridlinesToolStripMenuItem.PerformClick();
        }

        #endregion

        [Category("Configuration")]
        public NationalInstruments.UI.Range ConfigurableRange
        {
            get { return configurableRange; }
            set { configurableRange = value; }
        }
        public double StepSize
        {
            get { return stepSize; }
            set { stepSize = value; }
        }
        /// <summary>
        /// Default bounds offered by the Set Min / Max dialog, from -10 to 10.
        /// </summary>
        private NationalInstruments.UI.Range configurableRange = new NationalInstruments.UI.Range(-10.0, 10.0);
        private double stepSize = 0.1;                                       // Smallest step that set min/max form will step by

        /// <summary>
        /// The dialog gets the configurable bounds, the current Y minimum and maximum, and the step
        /// size; the new range is applied only on OK with a non-null result, after which the axis
        /// is fixed so incoming data cannot rescale it.
        /// </summary>
        private void setMinMax_Click(object sender, EventArgs e)
        {
            // Bring up user input on min and max for graph
            using (FormSetAxisRange form = new FormSetAxisRange(
                this.ConfigurableRange,
                FormSetAxisRange.GraphAxis.YAxis,
                this.waveformGraph1.YAxes[0].Range.Minimum,
                this.waveformGraph1.YAxes[0].Range.Maximum,
                this.StepSize
            ))
            {
                if (form.ShowDialog() == DialogResult.OK && form.NewRange != null)
                {
                    this.waveformGraph1.YAxes[0].Range = form.NewRange;
                    this.waveformGraph1.YAxes[0].Mode = AxisMode.Fixed;

                    // Check current check mark
                    SetCheckMark(sender);
                }
            }
        }

        /// <summary>
        /// With a minimum of 0.0 and no offset, the graph is narrowed by 4 pixels and moved right
        /// by 4; a later minimum such as -2.0 widens it back and clears the offset, so the shift is
        /// applied at most once.
        /// </summary>
        private void OffsetGraph(double RangeMinimum)
        {
            if (RangeMinimum > -0.1 && graphOffset == 0)
            {
                graphOffset = 4;
                this.waveformGraph1.Width -= graphOffset;
                this.waveformGraph1.Left += graphOffset;
            }

            if (RangeMinimum < 0.0 && graphOffset != 0)
            {
                this.waveformGraph1.Width += graphOffset;
                this.waveformGraph1.Left -= graphOffset;
                graphOffset = 0;
            }
        }
        private void autoScaleQuick_Click(object sender, EventArgs e)
        {
            SetAutoScaleQuick();
        }
        /// <summary>
        /// Autoscaling to the visible data and then fixing the axis takes a single snapshot of the
        /// range; later data no longer changes it until another mode is chosen.
        /// </summary>
        public void SetAutoScaleQuick()
        {
            this.waveformGraph1.YAxes[0].Mode = AxisMode.AutoScaleVisibleExact;     // Update values
            this.waveformGraph1.YAxes[0].Mode = AxisMode.Fixed;                 // Fix Values

            SetCheckMark(autoScaleQuick);
        }
        private void autoScaleContinuous_Click(object sender, EventArgs e)
        {
            SetAutoScaleContinuous();
        }
        /// <summary>
        /// Leaves the axis autoscaling, so the range keeps following the data; the offset check
        /// here runs only against the range at the time of the call.
        /// </summary>
        public void SetAutoScaleContinuous()
        {
            this.waveformGraph1.YAxes[0].Mode = AxisMode.AutoScaleVisibleExact;    // Update values            
            OffsetGraph(this.waveformGraph1.YAxes[0].Range.Minimum);

            SetCheckMark(autoScaleContinuous);
        }
        /// <summary>
        /// Finds the chosen item in the Y-Axis submenu by its Name and checks it while unchecking
        /// all others, so the three range modes behave like radio buttons; a name not found gives
        /// index -1 and leaves all unchecked.
        /// </summary>
        private void SetCheckMark(object sender)
        {
            string currState = ((ToolStripMenuItem)sender).Name;
            int index = this.yAxisRangeToolStripMenuItem.DropDownItems.IndexOfKey(currState);


            // Reset Checkmarks
            for (int i = 0; i < this.yAxisRangeToolStripMenuItem.DropDownItems.Count; i++)
            {
                ToolStripMenuItem item = yAxisRangeToolStripMenuItem.DropDownItems[i] as ToolStripMenuItem;
                if (i == index)
                    item.CheckState = CheckState.Checked;
                else
                    item.CheckState = CheckState.Unchecked;
            }
        }
        public void SetDefaultPlotAreaColor()
        {
            this.waveformGraph1.PlotAreaColor = Color.WhiteSmoke;
        }
        /// <summary>
        /// The cursor is placed at the centre of both axis ranges, e.g. X from 100 to 160 and Y
        /// from 0 to 10 puts it at (130, 5), and its visibility follows the item's toggled check
        /// state.
        /// </summary>
        void cursorAdd_Click(object sender, EventArgs e)
        {
            double xPos, yPos;
            xPos = (this.waveformGraph1.XAxes[0].Range.Maximum - this.waveformGraph1.XAxes[0].Range.Minimum) / 2 + this.waveformGraph1.XAxes[0].Range.Minimum;
            yPos = (this.waveformGraph1.YAxes[0].Range.Maximum - this.waveformGraph1.YAxes[0].Range.Minimum) / 2 + this.waveformGraph1.YAxes[0].Range.Minimum;

            this.xyCursor1.MoveCursor(xPos, yPos);
            this.xyCursor1.Visible = this.cursorAdd.Checked;
        }
        /// <summary>
        /// Hides the cursor and unchecks the menu item so the next click shows it again.
        /// </summary>
        public void RemoveXYCursor()
        {
            this.xyCursor1.Visible = false;
            this.cursorAdd.CheckState = CheckState.Unchecked;
        }
        public void XYCursorOptionEnabled(bool Enable)
        {
            this.cursorAdd.Enabled = Enable;
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares the same child controls, graph
        /// and event handlers.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Every annotation is pinned to the new Y minimum so markers stay attached to the bottom
        /// of the visible range, and the labels show the new bounds as text.
        /// </summary>
        private void waveformGraph1_YAxisRangeChanged(object sender, YAxisEventArgs e)
        {
             if (this.waveformGraph1.Annotations.Count > 0)
            {
                for (int i = 0; i < this.waveformGraph1.Annotations.Count; i++)
                {
                    NationalInstruments.UI.XYPointAnnotation xyPointAnnotation = this.waveformGraph1.Annotations[i] as NationalInstruments.UI.XYPointAnnotation;
                    xyPointAnnotation.YPosition = this.waveformGraph1.YAxes[0].Range.Minimum;
                }
            }
            this.minYLabel.Text = this.waveformGraph1.Plots[0].YAxis.Range.Minimum.ToString();
            this.maxYLabel.Text = this.waveformGraph1.Plots[0].YAxis.Range.Maximum.ToString();
        }
        private void waveformGraph1_DoubleClick(object sender, EventArgs e)
        {
            // Re-raises the inner graph's double click as this control's own DoubleClick event so
            // handlers attached to the control receive it.
            this.OnDoubleClick(e);
        }

        private void waveformGraph1_PlotAreaColorChanged(object sender, EventArgs e)
        {
            if (PlotAreaColorChanged != null)
                PlotAreaColorChanged(sender, e);
        }
        /// <summary>
        /// Guards changes to the annotation collection, shared by AddAnnotation and
        /// RemoveExpiredAnnotations.
        /// </summary>
        private object _annotationLockObject = new Object();
        /// <summary>
        /// The shorter overloads fill in an empty name and a solid line style before calling the
        /// full overload.
        /// </summary>
        public void AddAnnotation(double XPos, Color EventColor)
        {
            AddAnnotation(XPos, String.Empty, EventColor, LineStyle.Solid);
        }
        public void AddAnnotation(double XPos, Color EventColor, LineStyle EventLineStyle)
        {
            AddAnnotation(XPos, String.Empty, EventColor, EventLineStyle);
        }
        public void AddAnnotation(double XPos, string EventName, Color EventColor)
        {
            AddAnnotation(XPos, EventName, EventColor, LineStyle.Solid);
        }
        public void AddAnnotation(double XPos, string EventName, Color EventColor, LineStyle EventLineStyle)
        {
            // When called from a worker thread the call is marshalled to the UI thread with
            // Invoke, which waits for it to finish, and then returns so the annotation is added
            // only once.
            if(this.InvokeRequired)
            {
                this.Invoke(new Action(() => AddAnnotation(XPos, EventName, EventColor, EventLineStyle)));
                return;
            }
            NationalInstruments.UI.XYPointAnnotation point = this.CreateBaseAnnotation(XPos, EventColor);
            point.ShapeLineStyle = EventLineStyle;
            lock (_annotationLockObject)
            {
                this.waveformGraph1.Annotations.Add(point);
            }
        }

        /// <summary>
        /// The marker starts at the vertical middle of the Y range, e.g. range 0 to 10 gives 5, and
        /// its line length is twice the plot area's height; AutoHide hides it when its point leaves
        /// the plot area.
        /// </summary>
        private XYPointAnnotation CreateBaseAnnotation(double XPos, Color Linecolor)
        {
            NationalInstruments.UI.Range r = this.waveformGraph1.YAxes[0].Range;
            double yPos = (r.Maximum - r.Minimum) / 2 + r.Minimum;

            NationalInstruments.UI.XYPointAnnotation xyPointAnnotation =
                new NationalInstruments.UI.XYPointAnnotation()
                {
                    ShapeStyle = ShapeStyle.CreateLine(90),
                    XAxis = this.waveformGraph1.XAxes[0],
                    YAxis = this.waveformGraph1.YAxes[0],
                    ShapeLineColor = Linecolor,
                    ShapeSize = new Size(1, this.waveformGraph1.PlotAreaBounds.Height * 2),
                    ShapeLineWidth = 2,
                    YPosition = yPos,
                    XPosition = XPos,
                    ArrowVisible = false,
                    AutoHide = true
                };
            return xyPointAnnotation;
        }
        public void RemoveExpiredAnnotations()
        {
            double min = this.waveformGraph1.XAxes[0].Range.Minimum;
            int index;
            XYPointAnnotation point;
            // Annotations.Count is read again on every pass because removing an item shrinks the
            // collection during the loop; the index steps back after a removal so the item moved
            // into its place is checked next.
            for(index = 0; index < this.waveformGraph1.Annotations.Count; index++)
            {
                point = this.waveformGraph1.Annotations[index] as XYPointAnnotation;
                // Only the leading run of annotations at or left of the X minimum is removed; the
                // loop stops at the first one still in view, so entries after it are not checked.
                if (!(point.XPosition <= min))
                    break;

                lock (_annotationLockObject)
                {
                    this.waveformGraph1.Annotations.Remove(point);
                }
                index--;
            }
        }

        /// <summary>
        /// Runs before each plot draw, so expired markers are dropped as the scope chart scrolls,
        /// without a timer.
        /// </summary>
        private void waveformGraph1_BeforeDrawPlot(object sender, BeforeDrawXYPlotEventArgs e)
        {
            RemoveExpiredAnnotations();
        }
    }
}
