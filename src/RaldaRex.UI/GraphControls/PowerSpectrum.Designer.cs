using System.Collections.Generic;
using System.Windows.Forms;

namespace RaldaRex.UI.GraphControls
{
    partial class PowerSpectrum
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private double _xAxisRangeMaximum = 64;

        public double XAxisRangeMaximum
        {
            get { return _xAxisRangeMaximum; }
        }

        private NationalInstruments.UI.Range configurableRange =
            new NationalInstruments.UI.Range(0, 10000);

        private NationalInstruments.UI.Range ConfigurableRange
        {
            get { return configurableRange; }
            set { configurableRange = value; }
        }

        private bool dropdownVisible = true;

        public bool DropdownVisible
        {
            get { return dropdownVisible; }
            set
            {
                dropdownVisible = value;
                if (dropdownVisible)
                    tableLayoutPanel1.RowStyles[0].Height = 35;
                else
                    tableLayoutPanel1.RowStyles[0].Height = 0;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.scatterPlot1 = new NationalInstruments.UI.ScatterPlot();
            this.xAxis2 = new NationalInstruments.UI.XAxis();
            this.yAxis2 = new NationalInstruments.UI.YAxis();
            this.scatterGraphMagnitude = new NationalInstruments.UI.WindowsForms.ScatterGraph();
            this.xyCursor1 = new NationalInstruments.UI.XYCursor();
            this.scatterPlot2 = new NationalInstruments.UI.ScatterPlot();
            this.xAxis1 = new NationalInstruments.UI.XAxis();
            this.yAxis1 = new NationalInstruments.UI.YAxis();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxSampleCount = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.gridlinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotLineColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotAreaColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yAxisRangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minMaxY = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleContinuous = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleYAxisQuick = new System.Windows.Forms.ToolStripMenuItem();
            this.xAxisToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minMaxXAxis = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleXAxisContinuous = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleXAxisQuick = new System.Windows.Forms.ToolStripMenuItem();
            this.graphCursor = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.scatterGraphMagnitude)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // scatterPlot1
            // 
            this.scatterPlot1.HistoryCapacity = 1;
            this.scatterPlot1.LineColor = System.Drawing.Color.DarkBlue;
            this.scatterPlot1.XAxis = this.xAxis2;
            this.scatterPlot1.YAxis = this.yAxis2;
            // 
            // xAxis2
            // 
            this.xAxis2.Caption = "Frequency (Hz)";
            this.xAxis2.Mode = NationalInstruments.UI.AxisMode.Fixed;
            this.xAxis2.Range = new NationalInstruments.UI.Range(0, 32);
            // 
            // yAxis2
            // 
            this.yAxis2.Caption = "Power";
            this.yAxis2.Range = new NationalInstruments.UI.Range(0D, 1D);
            // 
            // scatterGraphMagnitude
            // 
            this.scatterGraphMagnitude.Border = NationalInstruments.UI.Border.None;
            this.scatterGraphMagnitude.CaptionBackColor = System.Drawing.Color.Transparent;
            this.scatterGraphMagnitude.Cursors.AddRange(new NationalInstruments.UI.XYCursor[] {
            this.xyCursor1});
            this.scatterGraphMagnitude.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scatterGraphMagnitude.InteractionMode = ((NationalInstruments.UI.GraphInteractionModes)((((((((NationalInstruments.UI.GraphInteractionModes.ZoomX | NationalInstruments.UI.GraphInteractionModes.ZoomY)
                        | NationalInstruments.UI.GraphInteractionModes.ZoomAroundPoint)
                        | NationalInstruments.UI.GraphInteractionModes.PanX)
                        | NationalInstruments.UI.GraphInteractionModes.PanY)
                        | NationalInstruments.UI.GraphInteractionModes.DragCursor)
                        | NationalInstruments.UI.GraphInteractionModes.DragAnnotationCaption)
                        | NationalInstruments.UI.GraphInteractionModes.EditRange)));
            this.scatterGraphMagnitude.Location = new System.Drawing.Point(11, 38);
            this.scatterGraphMagnitude.Margin = new System.Windows.Forms.Padding(0);
            this.scatterGraphMagnitude.Name = "scatterGraphMagnitude";
            this.scatterGraphMagnitude.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.scatterGraphMagnitude.PlotAreaBorder = NationalInstruments.UI.Border.Dashed;
            this.scatterGraphMagnitude.PlotAreaColor = System.Drawing.Color.WhiteSmoke;
            this.scatterGraphMagnitude.Plots.AddRange(new NationalInstruments.UI.ScatterPlot[] {
            this.scatterPlot2});
            this.scatterGraphMagnitude.Size = new System.Drawing.Size(618, 186);
            this.scatterGraphMagnitude.TabIndex = 10;
            this.scatterGraphMagnitude.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xAxis1});
            this.scatterGraphMagnitude.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yAxis1});
            this.scatterGraphMagnitude.MouseClick += new System.Windows.Forms.MouseEventHandler(this.scatterGraphMagnitude_MouseClick);
            // 
            // xyCursor1
            // 
            this.xyCursor1.Color = System.Drawing.Color.Black;
            this.xyCursor1.LabelVisible = true;
            this.xyCursor1.LabelXFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.### Hz");
            this.xyCursor1.LineStyle = NationalInstruments.UI.LineStyle.Dash;
            this.xyCursor1.Plot = this.scatterPlot2;
            this.xyCursor1.Visible = false;
            // 
            // scatterPlot2
            // 
            this.scatterPlot2.HistoryCapacity = 1;
            this.scatterPlot2.LineColor = System.Drawing.Color.DarkBlue;
            this.scatterPlot2.XAxis = this.xAxis1;
            this.scatterPlot2.YAxis = this.yAxis1;
            // 
            // xAxis1
            // 
            this.xAxis1.Caption = "Frequency (Hz)";
            this.xAxis1.InteractionMode = NationalInstruments.UI.ScaleInteractionMode.None;
            this.xAxis1.Mode = NationalInstruments.UI.AxisMode.Fixed;
            this.xAxis1.Range = new NationalInstruments.UI.Range(0, 64);
            // 
            // yAxis1
            // 
            this.yAxis1.Caption = "Power";
            this.yAxis1.CaptionBackColor = System.Drawing.Color.Transparent;
            this.yAxis1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.yAxis1.InteractionMode = NationalInstruments.UI.ScaleInteractionMode.None;
            this.yAxis1.MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "000.0e+0");
            this.yAxis1.Mode = NationalInstruments.UI.AxisMode.AutoScaleExactFitContinuous;
            this.yAxis1.Range = new NationalInstruments.UI.Range(0D, 1D);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(396, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Spectrum Sample Size:";
            // 
            // comboBoxSampleCount
            // 
            this.comboBoxSampleCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSampleCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSampleCount.FormattingEnabled = true;
            this.comboBoxSampleCount.Location = new System.Drawing.Point(518, 3);
            this.comboBoxSampleCount.Name = "comboBoxSampleCount";
            this.comboBoxSampleCount.Size = new System.Drawing.Size(86, 21);
            this.comboBoxSampleCount.TabIndex = 13;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.gridlinesToolStripMenuItem,
            this.plotLineColorToolStripMenuItem,
            this.plotAreaColorToolStripMenuItem,
            this.yAxisRangeToolStripMenuItem,
            this.xAxisToolStripMenuItem,
            this.graphCursor});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(155, 136);
            this.contextMenuStrip1.Text = "Waveform";
            // 
            // gridlinesToolStripMenuItem
            // 
            this.gridlinesToolStripMenuItem.CheckOnClick = true;
            this.gridlinesToolStripMenuItem.Name = "gridlinesToolStripMenuItem";
            this.gridlinesToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.gridlinesToolStripMenuItem.Text = "Grid Lines";
            this.gridlinesToolStripMenuItem.Click += new System.EventHandler(this.gridlinesToolStripMenuItem_Click);
            // 
            // plotLineColorToolStripMenuItem
            // 
            this.plotLineColorToolStripMenuItem.Name = "plotLineColorToolStripMenuItem";
            this.plotLineColorToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.plotLineColorToolStripMenuItem.Text = "Plot Line Color";
            this.plotLineColorToolStripMenuItem.Click += new System.EventHandler(this.plotLineColorToolStripMenuItem_Click);
            // 
            // plotAreaColorToolStripMenuItem
            // 
            this.plotAreaColorToolStripMenuItem.Name = "plotAreaColorToolStripMenuItem";
            this.plotAreaColorToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.plotAreaColorToolStripMenuItem.Text = "Plot Area Color";
            this.plotAreaColorToolStripMenuItem.Click += new System.EventHandler(this.plotAreaColorToolStripMenuItem_Click);
            // 
            // yAxisRangeToolStripMenuItem
            // 
            this.yAxisRangeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.minMaxY,
            this.autoScaleContinuous,
            this.autoScaleYAxisQuick});
            this.yAxisRangeToolStripMenuItem.Name = "yAxisRangeToolStripMenuItem";
            this.yAxisRangeToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.yAxisRangeToolStripMenuItem.Text = "Y-Axis";
            // 
            // minMaxY
            // 
            this.minMaxY.Name = "minMaxY";
            this.minMaxY.Size = new System.Drawing.Size(195, 22);
            this.minMaxY.Tag = "0";
            this.minMaxY.Text = "Set Min / Max";
            this.minMaxY.Visible = false;
            this.minMaxY.Click += new System.EventHandler(this.minMaxYAxis_Click);
            // 
            // autoScaleContinuous
            // 
            this.autoScaleContinuous.Checked = true;
            this.autoScaleContinuous.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoScaleContinuous.Name = "autoScaleContinuous";
            this.autoScaleContinuous.Size = new System.Drawing.Size(195, 22);
            this.autoScaleContinuous.Tag = "1";
            this.autoScaleContinuous.Text = "Auto Scale Continuous";
            this.autoScaleContinuous.Click += new System.EventHandler(this.autoScaleYAxisContinuous_Click);
            // 
            // autoScaleYAxisQuick
            // 
            this.autoScaleYAxisQuick.Name = "autoScaleYAxisQuick";
            this.autoScaleYAxisQuick.Size = new System.Drawing.Size(195, 22);
            this.autoScaleYAxisQuick.Tag = "2";
            this.autoScaleYAxisQuick.Text = "Auto Scale Quick";
            this.autoScaleYAxisQuick.Click += new System.EventHandler(this.autoScaleYAxisQuick_Click);
            // 
            // xAxisToolStripMenuItem
            // 
            this.xAxisToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.minMaxXAxis,
            this.autoScaleXAxisContinuous,
            this.autoScaleXAxisQuick});
            this.xAxisToolStripMenuItem.Name = "xAxisToolStripMenuItem";
            this.xAxisToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.xAxisToolStripMenuItem.Text = "X-Axis";
            this.xAxisToolStripMenuItem.Visible = false;
            // 
            // minMaxXAxis
            // 
            this.minMaxXAxis.Checked = true;
            this.minMaxXAxis.CheckState = System.Windows.Forms.CheckState.Checked;
            this.minMaxXAxis.Name = "minMaxXAxis";
            this.minMaxXAxis.Size = new System.Drawing.Size(195, 22);
            this.minMaxXAxis.Text = "Set Min / Max";
            this.minMaxXAxis.Click += new System.EventHandler(this.setMinMaxXAxis_Click);
            // 
            // autoScaleXAxisContinuous
            // 
            this.autoScaleXAxisContinuous.Name = "autoScaleXAxisContinuous";
            this.autoScaleXAxisContinuous.Size = new System.Drawing.Size(195, 22);
            this.autoScaleXAxisContinuous.Text = "Auto Scale Continuous";
            this.autoScaleXAxisContinuous.Visible = false;
            this.autoScaleXAxisContinuous.Click += new System.EventHandler(this.autoScaleXAxisContinuous_Click);
            // 
            // autoScaleXAxisQuick
            // 
            this.autoScaleXAxisQuick.Name = "autoScaleXAxisQuick";
            this.autoScaleXAxisQuick.Size = new System.Drawing.Size(195, 22);
            this.autoScaleXAxisQuick.Text = "Auto Scale Quick";
            this.autoScaleXAxisQuick.Visible = false;
            this.autoScaleXAxisQuick.Click += new System.EventHandler(this.autoScaleXAxisQuick_Click);
            // 
            // graphCursor
            // 
            this.graphCursor.CheckOnClick = true;
            this.graphCursor.Name = "graphCursor";
            this.graphCursor.Size = new System.Drawing.Size(154, 22);
            this.graphCursor.Text = "Cursor";
            this.graphCursor.Click += new System.EventHandler(this.graphCursor_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.scatterGraphMagnitude, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(632, 227);
            this.tableLayoutPanel1.TabIndex = 15;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBoxSampleCount);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(14, 6);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.panel1.Size = new System.Drawing.Size(612, 29);
            this.panel1.TabIndex = 16;
            // 
            // PowerSpectrum
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0, 25, 3, 3);
            this.Name = "PowerSpectrum";
            this.Size = new System.Drawing.Size(632, 227);
            ((System.ComponentModel.ISupportInitialize)(this.scatterGraphMagnitude)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private NationalInstruments.UI.ScatterPlot scatterPlot1;
        private NationalInstruments.UI.XAxis xAxis2;
        private NationalInstruments.UI.YAxis yAxis2;
        private NationalInstruments.UI.ScatterPlot scatterPlot2;
        private NationalInstruments.UI.XAxis xAxis1;
        private NationalInstruments.UI.YAxis yAxis1;
        public NationalInstruments.UI.WindowsForms.ScatterGraph scatterGraphMagnitude;
        private Label label1;
        public ComboBox comboBoxSampleCount;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem gridlinesToolStripMenuItem;
        private ToolStripMenuItem plotLineColorToolStripMenuItem;
        private ToolStripMenuItem plotAreaColorToolStripMenuItem;
        private ToolStripMenuItem yAxisRangeToolStripMenuItem;
        private ToolStripMenuItem minMaxY;
        private ToolStripMenuItem autoScaleContinuous;
        private ToolStripMenuItem autoScaleYAxisQuick;
        private ToolStripMenuItem xAxisToolStripMenuItem;
        private ToolStripMenuItem minMaxXAxis;
        private ToolStripMenuItem autoScaleXAxisContinuous;
        private ToolStripMenuItem autoScaleXAxisQuick;
        private NationalInstruments.UI.XYCursor xyCursor1;
        private ToolStripMenuItem graphCursor;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;


    }
}
