/*
 * Shows a small dialog for picking a new minimum and maximum for a graph axis inside a given
 * range. The constructor builds the controls, sets both spin boxes' increments to the step size,
 * then bounds and seeds them through SetNumericRange. On OK, the code checks that maximum exceeds
 * minimum and exposes the pair as NewRange. A failed check sets a flag that FormClosing uses to
 * cancel the close the OK button's DialogResult triggers.
 */
using System;
using System.Windows.Forms;
using NationalInstruments.UI;

namespace RaldaRex.UI.GraphControls
{   
    public class FormSetAxisRange : Form
    {        
        public enum GraphAxis
        {
            XAxis,
            YAxis
        }

        /// <summary>
        /// Outer range that bounds both spin boxes; _newRange is assigned only when OK passes the
        /// min/max check.
        /// </summary>
        private Range _range;
        private Range _newRange;
        private double min;
        private double max;
        /// <summary>
        /// Set by a failed OK click so the next FormClosing is cancelled once.
        /// </summary>
        private bool _applyButtonError;

        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Button buttonApply;
        private Button buttonCancel;
        private NumericUpDown numericEditMinimum;
        private NumericUpDown numericEditMaximum;

        public Range NewRange
        {
            get { return _newRange; }
        }    

        public double DefaultMinimum
        {
            get { return min; }
            set { min = value; } 
        }

        public double DefaultMaximum
        {
            get { return max; }
            set { max = value; }    
        }
        
        public FormSetAxisRange(Range configRange, GraphAxis Axis, double defaultMinimum, double defaultMaximum, double stepSize)
        {
            InitializeComponent();               
            _range = configRange;            
            this.DefaultMinimum = defaultMinimum;
            this.DefaultMaximum = defaultMaximum;
            if (Axis == GraphAxis.XAxis)
            {
                this.Text = "Set X-Axis";
            } else
            {
                this.Text = "Set Y-Axis";
            }

            // Increments must be set before SetNumericRange, because the bounds it computes are
            // offset by them.
            this.numericEditMinimum.Increment = (decimal)stepSize;
            this.numericEditMaximum.Increment = (decimal)stepSize;
            
            SetNumericRange();
        }

        private void SetNumericRange()
        {
            numericEditMinimum.Minimum = (decimal)_range.Minimum;
            // Keeps one step between the two boxes: with range 0..10 and step 0.5, minimum allows
            // 0..9.5 and maximum allows 0.5..10.
            numericEditMinimum.Maximum = (decimal)_range.Maximum - numericEditMaximum.Increment;

            numericEditMaximum.Minimum = (decimal)_range.Minimum + numericEditMinimum.Increment;
            numericEditMaximum.Maximum = (decimal)_range.Maximum;

            // Defaults outside those bounds are clamped, so a default maximum of 12 shows as 10.
            SetOrCoerceValue(numericEditMaximum, (decimal)this.DefaultMaximum);
            SetOrCoerceValue(numericEditMinimum, (decimal)this.DefaultMinimum);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }
        
        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (CompareMinMax())
            {
                _newRange = new Range((double)this.numericEditMinimum.Value, (double)this.numericEditMaximum.Value);
                this.Close();
            }
            else
            {
                _applyButtonError = true;
            }
        }

        private bool CompareMinMax()
        {
            // Equal values are rejected as well as a maximum below the minimum.
            if (this.numericEditMaximum.Value <= this.numericEditMinimum.Value)
            {
                MessageBox.Show(this, "Y-Axis maximum must be greater than Y-Axis minimum.", "Invalid min/max entry");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clamps to the control's bounds, and only in-range values are rounded to four places,
        /// matching DecimalPlaces.
        /// </summary>
        private void SetOrCoerceValue(NumericUpDown numericUpDown, decimal value)
        {
            if (value > numericUpDown.Maximum)
            {
                numericUpDown.Value = numericUpDown.Maximum;
            }
            else if (value < numericUpDown.Minimum)
            {
                numericUpDown.Value = numericUpDown.Minimum;
            }
            else
            {
                numericUpDown.Value = decimal.Round(value, 4);
            }
        }

        private void FormSetAxisRange_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_applyButtonError)
            {
                // Cancels this one close and clears the flag, so a later Cancel or valid OK closes
                // normally.
                e.Cancel = _applyButtonError;
                _applyButtonError = !_applyButtonError;
            }
        }

        private void numericEditMaximum_ValueChanged(object sender, EventArgs e)
        {
            // Re-runs the clamp and four-place rounding on every change to the maximum box.
            SetOrCoerceValue(this.numericEditMaximum, this.numericEditMaximum.Value);            
        }

        private void numericEditMinimum_ValueChanged(object sender, EventArgs e)
        {
            // Re-runs the same clamp and four-place rounding on the minimum box.
            SetOrCoerceValue(this.numericEditMinimum, this.numericEditMinimum.Value);                        
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.buttonApply = new Button();
            this.buttonCancel = new Button();
            this.numericEditMinimum = new NumericUpDown();
            this.numericEditMaximum = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditMinimum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditMaximum)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Minimum:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 39);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(54, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Maximum:";
            // 
            // buttonApply
            // 
            this.buttonApply.DialogResult = DialogResult.OK;
            this.buttonApply.Location = new System.Drawing.Point(13, 76);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 2;
            this.buttonApply.Text = "OK";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(114, 76);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // numericEditMinimum
            // 
            this.numericEditMinimum.DecimalPlaces = 4;
            this.numericEditMinimum.Location = new System.Drawing.Point(69, 8);
            this.numericEditMinimum.Name = "numericEditMinimum";
            this.numericEditMinimum.Size = new System.Drawing.Size(120, 20);
            this.numericEditMinimum.TabIndex = 4;
            this.numericEditMinimum.ValueChanged += new EventHandler(this.numericEditMinimum_ValueChanged);
            // 
            // numericEditMaximum
            // 
            this.numericEditMaximum.DecimalPlaces = 4;
            this.numericEditMaximum.Location = new System.Drawing.Point(69, 37);
            this.numericEditMaximum.Name = "numericEditMaximum";
            this.numericEditMaximum.Size = new System.Drawing.Size(120, 20);
            this.numericEditMaximum.TabIndex = 5;
            this.numericEditMaximum.ValueChanged += new EventHandler(this.numericEditMaximum_ValueChanged);
            // 
            // FormSetAxisRange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(205, 113);
            this.Controls.Add(this.numericEditMaximum);
            this.Controls.Add(this.numericEditMinimum);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "FormSetAxisRange";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "FormSetYAxisRange";
            this.FormClosing += new FormClosingEventHandler(this.FormSetAxisRange_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numericEditMinimum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditMaximum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
