namespace RaldaRex.UI.GraphControls
{
    partial class GraphControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.waveformGraph1 = new NationalInstruments.UI.WindowsForms.WaveformGraph();
            this.xyCursor1 = new NationalInstruments.UI.XYCursor();
            this.waveformPlot1 = new NationalInstruments.UI.WaveformPlot();
            this.xAxis1 = new NationalInstruments.UI.XAxis();
            this.yAxis1 = new NationalInstruments.UI.YAxis();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gridlinesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotLineColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotAreaColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.yAxisRangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setMinMaxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleContinuous = new System.Windows.Forms.ToolStripMenuItem();
            this.autoScaleQuick = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cursorAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.elementHost2 = CreateSideLabelHost();
            this.minYLabel = new System.Windows.Forms.Label();
            this.maxYLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.waveformGraph1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).BeginInit();
            this.MenuStrip.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // waveformGraph1
            // 
            this.waveformGraph1.Border = NationalInstruments.UI.Border.None;
            this.waveformGraph1.CaptionForeColor = System.Drawing.Color.Black;
            this.waveformGraph1.Cursors.AddRange(new NationalInstruments.UI.XYCursor[] {
            this.xyCursor1});
            this.waveformGraph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.waveformGraph1.InteractionMode = NationalInstruments.UI.GraphInteractionModes.DragCursor;
            this.waveformGraph1.Location = new System.Drawing.Point(25, 0);
            this.waveformGraph1.Margin = new System.Windows.Forms.Padding(0);
            this.waveformGraph1.Name = "waveformGraph1";
            this.waveformGraph1.PlotAreaBorder = NationalInstruments.UI.Border.Dashed;
            this.waveformGraph1.PlotAreaColor = System.Drawing.Color.WhiteSmoke;
            this.waveformGraph1.Plots.AddRange(new NationalInstruments.UI.WaveformPlot[] {
            this.waveformPlot1});
            this.waveformGraph1.Size = new System.Drawing.Size(867, 150);
            this.waveformGraph1.TabIndex = 0;
            this.waveformGraph1.XAxes.AddRange(new NationalInstruments.UI.XAxis[] {
            this.xAxis1});
            this.waveformGraph1.YAxes.AddRange(new NationalInstruments.UI.YAxis[] {
            this.yAxis1});
            this.waveformGraph1.YAxisRangeChanged += new NationalInstruments.UI.YAxisEventHandler(this.waveformGraph1_YAxisRangeChanged);
            this.waveformGraph1.BeforeDrawPlot += new NationalInstruments.UI.BeforeDrawXYPlotEventHandler(this.waveformGraph1_BeforeDrawPlot);
            this.waveformGraph1.PlotAreaColorChanged += new System.EventHandler(this.waveformGraph1_PlotAreaColorChanged);
            this.waveformGraph1.DoubleClick += new System.EventHandler(this.waveformGraph1_DoubleClick);
            this.waveformGraph1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.waveformGraph1_MouseClick);
            // 
            // xyCursor1
            // 
            this.xyCursor1.Color = System.Drawing.Color.Black;
            this.xyCursor1.LabelVisible = true;
            this.xyCursor1.LineStyle = NationalInstruments.UI.LineStyle.Dash;
            this.xyCursor1.Plot = this.waveformPlot1;
            this.xyCursor1.Visible = false;
            this.xyCursor1.YPosition = 0D;
            // 
            // waveformPlot1
            // 
            this.waveformPlot1.ProcessSpecialValues = true;
            this.waveformPlot1.ToolTipsEnabled = true;
            this.waveformPlot1.XAxis = this.xAxis1;
            this.waveformPlot1.YAxis = this.yAxis1;
            // 
            // xAxis1
            // 
            this.xAxis1.Caption = "Time (H:MM:SS)";
            this.xAxis1.MajorDivisions.GridColor = System.Drawing.Color.WhiteSmoke;
            this.xAxis1.MajorDivisions.GridLineStyle = NationalInstruments.UI.LineStyle.DashDot;
            this.xAxis1.MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.DateTime, "HH:mm:ss");
            this.xAxis1.Mode = NationalInstruments.UI.AxisMode.ScopeChart;
            this.xAxis1.Visible = false;
            // 
            // yAxis1
            // 
            this.yAxis1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.yAxis1.EditRangeNumericFormatMode = NationalInstruments.UI.NumericFormatMode.CreateGenericMode("F0");
            this.yAxis1.MajorDivisions.LabelFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.yAxis1.MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.#0");
            this.yAxis1.Mode = NationalInstruments.UI.AxisMode.Fixed;
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.optionsToolStripMenuItem.Text = "Custom Filters...";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // gridlinesToolStripMenuItem
            // 
            this.gridlinesToolStripMenuItem.CheckOnClick = true;
            this.gridlinesToolStripMenuItem.Name = "gridlinesToolStripMenuItem";
            this.gridlinesToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.gridlinesToolStripMenuItem.Text = "Grid Lines";
            this.gridlinesToolStripMenuItem.Click += new System.EventHandler(this.gridlinesToolStripMenuItem_Click);
            // 
            // plotLineColorToolStripMenuItem
            // 
            this.plotLineColorToolStripMenuItem.Name = "plotLineColorToolStripMenuItem";
            this.plotLineColorToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.plotLineColorToolStripMenuItem.Text = "Plot Line Color";
            this.plotLineColorToolStripMenuItem.Click += new System.EventHandler(this.plotLineColorToolStripMenuItem_Click);
            // 
            // plotAreaColorToolStripMenuItem
            // 
            this.plotAreaColorToolStripMenuItem.Name = "plotAreaColorToolStripMenuItem";
            this.plotAreaColorToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.plotAreaColorToolStripMenuItem.Text = "Plot Area Color";
            this.plotAreaColorToolStripMenuItem.Click += new System.EventHandler(this.plotAreaColorToolStripMenuItem_Click);
            // 
            // yAxisRangeToolStripMenuItem
            // 
            this.yAxisRangeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setMinMaxToolStripMenuItem,
            this.autoScaleContinuous,
            this.autoScaleQuick});
            this.yAxisRangeToolStripMenuItem.Name = "yAxisRangeToolStripMenuItem";
            this.yAxisRangeToolStripMenuItem.Size = new System.Drawing.Size(134, 22);
            this.yAxisRangeToolStripMenuItem.Text = "Y-Axis";
            // 
            // setMinMaxToolStripMenuItem
            // 
            this.setMinMaxToolStripMenuItem.Checked = true;
            this.setMinMaxToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.setMinMaxToolStripMenuItem.Name = "setMinMaxToolStripMenuItem";
            this.setMinMaxToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            this.setMinMaxToolStripMenuItem.Text = "Set Min / Max";
            this.setMinMaxToolStripMenuItem.Click += new System.EventHandler(this.setMinMax_Click);
            // 
            // autoScaleContinuous
            // 
            this.autoScaleContinuous.Name = "autoScaleContinuous";
            this.autoScaleContinuous.Size = new System.Drawing.Size(195, 22);
            this.autoScaleContinuous.Text = "Auto Scale Continuous";
            this.autoScaleContinuous.Click += new System.EventHandler(this.autoScaleContinuous_Click);
            // 
            // autoScaleQuick
            // 
            this.autoScaleQuick.Name = "autoScaleQuick";
            this.autoScaleQuick.Size = new System.Drawing.Size(195, 22);
            this.autoScaleQuick.Text = "Auto Scale Quick";
            this.autoScaleQuick.Click += new System.EventHandler(this.autoScaleQuick_Click);
            // 
            // MenuStrip
            // 
            this.MenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.gridlinesToolStripMenuItem,
            this.plotLineColorToolStripMenuItem,
            this.plotAreaColorToolStripMenuItem,
            this.yAxisRangeToolStripMenuItem,
            this.cursorAdd});
            this.MenuStrip.Name = "contextMenuStrip1";
            this.MenuStrip.ShowImageMargin = false;
            this.MenuStrip.Size = new System.Drawing.Size(135, 136);
            this.MenuStrip.Text = "Options";
            // 
            // cursorAdd
            // 
            this.cursorAdd.CheckOnClick = true;
            this.cursorAdd.Name = "cursorAdd";
            this.cursorAdd.Size = new System.Drawing.Size(134, 22);
            this.cursorAdd.Text = "Cursor";
            this.cursorAdd.Click += new System.EventHandler(this.cursorAdd_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.elementHost2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.waveformGraph1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(892, 150);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // elementHost2
            // 
            this.elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(3, 3);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(19, 144);
            this.elementHost2.TabIndex = 3;
            this.elementHost2.Text = "elementHost2";
            // 
            // minYLabel
            // 
            this.minYLabel.AutoSize = true;
            this.minYLabel.Location = new System.Drawing.Point(4, 18);
            this.minYLabel.Name = "minYLabel";
            this.minYLabel.Size = new System.Drawing.Size(35, 13);
            this.minYLabel.TabIndex = 3;
            this.minYLabel.Text = "label1";
            // 
            // maxYLabel
            // 
            this.maxYLabel.AutoSize = true;
            this.maxYLabel.Location = new System.Drawing.Point(7, 35);
            this.maxYLabel.Name = "maxYLabel";
            this.maxYLabel.Size = new System.Drawing.Size(35, 13);
            this.maxYLabel.TabIndex = 4;
            this.maxYLabel.Text = "label2";
            // 
            // GraphControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.maxYLabel);
            this.Controls.Add(this.minYLabel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GraphControl";
            this.Size = new System.Drawing.Size(892, 150);
            ((System.ComponentModel.ISupportInitialize)(this.waveformGraph1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xyCursor1)).EndInit();
            this.MenuStrip.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Graph Control
        /// </summary>
        public NationalInstruments.UI.WindowsForms.WaveformGraph waveformGraph1;
        private NationalInstruments.UI.WaveformPlot waveformPlot1;
        private NationalInstruments.UI.XAxis xAxis1;
        private NationalInstruments.UI.YAxis yAxis1;
        private System.Windows.Forms.ToolStripMenuItem setMinMaxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoScaleContinuous;
        private System.Windows.Forms.ToolStripMenuItem autoScaleQuick;
        protected System.Windows.Forms.ContextMenuStrip MenuStrip;
        protected NationalInstruments.UI.XYCursor xyCursor1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem gridlinesToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem plotLineColorToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem plotAreaColorToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem yAxisRangeToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem cursorAdd;
        private System.Windows.Forms.Control elementHost2;
        private System.Windows.Forms.Label minYLabel;
        private System.Windows.Forms.Label maxYLabel;
    }
}
