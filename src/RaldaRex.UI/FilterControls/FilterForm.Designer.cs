using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RaldaRex.UI.FilterControls
{
    public partial class FilterForm
    {
        #region IDisposable Protocol Members 
        /// <summary> 
        /// Clean up any resources being used. 
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                {
                    components.Dispose();
                };
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code 
        /// <summary> 
        /// Required method for Designer support - do not modify the 
        /// contents of this method with the code editor. 
        /// </summary> 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterForm));
            this.comboBoxFilterType = new System.Windows.Forms.ComboBox();
            this.filterDefinitionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.labelOrder = new System.Windows.Forms.Label();
            this.labelLowerCutoff = new System.Windows.Forms.Label();
            this.labelUpperCutoff = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxFilterDesign = new System.Windows.Forms.ComboBox();
            this.labelRipple = new System.Windows.Forms.Label();
            this.labelAttenuation = new System.Windows.Forms.Label();
            this.labelSampleRate = new System.Windows.Forms.Label();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.numericEditRipple = new System.Windows.Forms.NumericUpDown();
            this.numericEditAttenuation = new System.Windows.Forms.NumericUpDown();
            this.numericEditOrder = new System.Windows.Forms.NumericUpDown();
            this.numericEditLowerCutoff = new System.Windows.Forms.NumericUpDown();
            this.numericEditUpperCutoff = new System.Windows.Forms.NumericUpDown();
            this.LowerCutoffErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.UpperCuttoffErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.RippleErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.filterDefinitionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditRipple)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditAttenuation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditOrder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditLowerCutoff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditUpperCutoff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowerCutoffErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpperCuttoffErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RippleErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxFilterType
            // 
            this.comboBoxFilterType.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filterDefinitionBindingSource, "FilterType", true));
            this.comboBoxFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFilterType.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxFilterType.FormattingEnabled = true;
            this.comboBoxFilterType.Location = new System.Drawing.Point(68, 3);
            this.comboBoxFilterType.Name = "comboBoxFilterType";
            this.comboBoxFilterType.Size = new System.Drawing.Size(119, 20);
            this.comboBoxFilterType.TabIndex = 1;
            this.comboBoxFilterType.SelectedIndexChanged += new System.EventHandler(this.comboBoxFilterType_SelectedIndexChanged);
            // 
            // filterDefinitionBindingSource
            // 
            this.filterDefinitionBindingSource.DataSource = typeof(RaldaRex.SignalProcessing.Filtering.FilterDefinition);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(5, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "Filter Type:";
            // 
            // labelOrder
            // 
            this.labelOrder.AutoSize = true;
            this.labelOrder.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOrder.Location = new System.Drawing.Point(5, 86);
            this.labelOrder.Name = "labelOrder";
            this.labelOrder.Size = new System.Drawing.Size(31, 12);
            this.labelOrder.TabIndex = 3;
            this.labelOrder.Text = "Order:";
            // 
            // labelLowerCutoff
            // 
            this.labelLowerCutoff.AutoSize = true;
            this.labelLowerCutoff.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLowerCutoff.Location = new System.Drawing.Point(5, 106);
            this.labelLowerCutoff.Name = "labelLowerCutoff";
            this.labelLowerCutoff.Size = new System.Drawing.Size(62, 12);
            this.labelLowerCutoff.TabIndex = 5;
            this.labelLowerCutoff.Text = "Lower Cutoff:";
            // 
            // labelUpperCutoff
            // 
            this.labelUpperCutoff.AutoSize = true;
            this.labelUpperCutoff.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUpperCutoff.Location = new System.Drawing.Point(5, 126);
            this.labelUpperCutoff.Name = "labelUpperCutoff";
            this.labelUpperCutoff.Size = new System.Drawing.Size(61, 12);
            this.labelUpperCutoff.TabIndex = 7;
            this.labelUpperCutoff.Text = "Upper Cutoff:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(5, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "Filter Design:";
            // 
            // comboBoxFilterDesign
            // 
            this.comboBoxFilterDesign.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.filterDefinitionBindingSource, "FilterDesign", true));
            this.comboBoxFilterDesign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFilterDesign.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxFilterDesign.FormattingEnabled = true;
            this.comboBoxFilterDesign.Location = new System.Drawing.Point(68, 23);
            this.comboBoxFilterDesign.Name = "comboBoxFilterDesign";
            this.comboBoxFilterDesign.Size = new System.Drawing.Size(119, 20);
            this.comboBoxFilterDesign.TabIndex = 2;
            this.comboBoxFilterDesign.SelectedIndexChanged += new System.EventHandler(this.comboBoxFilterDesign_SelectedIndexChanged);
            // 
            // labelRipple
            // 
            this.labelRipple.AutoSize = true;
            this.labelRipple.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelRipple.Location = new System.Drawing.Point(5, 46);
            this.labelRipple.Name = "labelRipple";
            this.labelRipple.Size = new System.Drawing.Size(34, 12);
            this.labelRipple.TabIndex = 12;
            this.labelRipple.Text = "Ripple:";
            // 
            // labelAttenuation
            // 
            this.labelAttenuation.AutoSize = true;
            this.labelAttenuation.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAttenuation.Location = new System.Drawing.Point(5, 66);
            this.labelAttenuation.Name = "labelAttenuation";
            this.labelAttenuation.Size = new System.Drawing.Size(56, 12);
            this.labelAttenuation.TabIndex = 14;
            this.labelAttenuation.Text = "Attenuation:";
            // 
            // labelSampleRate
            // 
            this.labelSampleRate.AutoSize = true;
            this.labelSampleRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSampleRate.Location = new System.Drawing.Point(64, 141);
            this.labelSampleRate.Name = "labelSampleRate";
            this.labelSampleRate.Size = new System.Drawing.Size(0, 12);
            this.labelSampleRate.TabIndex = 18;
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(36, 149);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(51, 23);
            this.buttonApply.TabIndex = 24;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(93, 149);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(51, 23);
            this.buttonCancel.TabIndex = 25;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(150, 149);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(51, 23);
            this.buttonOK.TabIndex = 26;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // numericEditRipple
            // 
            this.numericEditRipple.Location = new System.Drawing.Point(68, 43);
            this.numericEditRipple.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericEditRipple.Name = "numericEditRipple";
            this.numericEditRipple.Size = new System.Drawing.Size(119, 20);
            this.numericEditRipple.TabIndex = 27;
            this.numericEditRipple.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericEditRipple.ValueChanged += new System.EventHandler(this.numericEditRipple_ValueChanged);
            this.numericEditRipple.Validating += new System.ComponentModel.CancelEventHandler(this.numericEditRipple_Validating);
            // 
            // numericEditAttenuation
            // 
            this.numericEditAttenuation.Location = new System.Drawing.Point(68, 63);
            this.numericEditAttenuation.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericEditAttenuation.Name = "numericEditAttenuation";
            this.numericEditAttenuation.Size = new System.Drawing.Size(119, 20);
            this.numericEditAttenuation.TabIndex = 28;
            this.numericEditAttenuation.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericEditAttenuation.ValueChanged += new System.EventHandler(this.numericEditRipple_ValueChanged);
            this.numericEditAttenuation.Validating += new System.ComponentModel.CancelEventHandler(this.numericEditRipple_Validating);
            // 
            // numericEditOrder
            // 
            this.numericEditOrder.Location = new System.Drawing.Point(68, 83);
            this.numericEditOrder.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericEditOrder.Name = "numericEditOrder";
            this.numericEditOrder.Size = new System.Drawing.Size(119, 20);
            this.numericEditOrder.TabIndex = 29;
            this.numericEditOrder.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.numericEditOrder.ValueChanged += new System.EventHandler(this.numericEditRipple_ValueChanged);
            // 
            // numericEditLowerCutoff
            // 
            this.numericEditLowerCutoff.DecimalPlaces = 2;
            this.numericEditLowerCutoff.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericEditLowerCutoff.Location = new System.Drawing.Point(68, 103);
            this.numericEditLowerCutoff.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericEditLowerCutoff.Name = "numericEditLowerCutoff";
            this.numericEditLowerCutoff.Size = new System.Drawing.Size(119, 20);
            this.numericEditLowerCutoff.TabIndex = 30;
            this.numericEditLowerCutoff.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericEditLowerCutoff.ValueChanged += new System.EventHandler(this.numericEditRipple_ValueChanged);
            this.numericEditLowerCutoff.Validating += new System.ComponentModel.CancelEventHandler(this.numericEditLowerCutoff_Validating);
            // 
            // numericEditUpperCutoff
            // 
            this.numericEditUpperCutoff.DecimalPlaces = 2;
            this.numericEditUpperCutoff.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericEditUpperCutoff.Location = new System.Drawing.Point(68, 123);
            this.numericEditUpperCutoff.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericEditUpperCutoff.Name = "numericEditUpperCutoff";
            this.numericEditUpperCutoff.Size = new System.Drawing.Size(119, 20);
            this.numericEditUpperCutoff.TabIndex = 31;
            this.numericEditUpperCutoff.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numericEditUpperCutoff.ValueChanged += new System.EventHandler(this.numericEditRipple_ValueChanged);
            this.numericEditUpperCutoff.Validating += new System.ComponentModel.CancelEventHandler(this.numericEditUpperCutoff_Validating);
            // 
            // LowerCutoffErrorProvider
            // 
            this.LowerCutoffErrorProvider.ContainerControl = this;
            // 
            // UpperCuttoffErrorProvider
            // 
            this.UpperCuttoffErrorProvider.ContainerControl = this;
            // 
            // RippleErrorProvider
            // 
            this.RippleErrorProvider.ContainerControl = this;
            // 
            // FilterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(213, 178);
            this.Controls.Add(this.numericEditUpperCutoff);
            this.Controls.Add(this.numericEditLowerCutoff);
            this.Controls.Add(this.numericEditOrder);
            this.Controls.Add(this.numericEditAttenuation);
            this.Controls.Add(this.numericEditRipple);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.labelSampleRate);
            this.Controls.Add(this.labelAttenuation);
            this.Controls.Add(this.labelRipple);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxFilterDesign);
            this.Controls.Add(this.labelUpperCutoff);
            this.Controls.Add(this.labelLowerCutoff);
            this.Controls.Add(this.labelOrder);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxFilterType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.FilterSetup_Load);
            this.Enter += new System.EventHandler(this.FilterSetup_Enter);
            ((System.ComponentModel.ISupportInitialize)(this.filterDefinitionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditRipple)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditAttenuation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditLowerCutoff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditUpperCutoff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowerCutoffErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpperCuttoffErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RippleErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Windows Form Designer generated fields 

        private Label label1;
        private Label labelOrder;
        private Label labelLowerCutoff;
        private Label labelUpperCutoff;
        private Label label5;
        private Label labelRipple;
        private Label labelAttenuation;
        private Label labelSampleRate;
        public ComboBox comboBoxFilterType;
        public ComboBox comboBoxFilterDesign;
        private System.ComponentModel.IContainer components;
        private Button buttonApply;
        private Button buttonCancel;
        private Button buttonOK;
        private BindingSource filterDefinitionBindingSource;
        private NumericUpDown numericEditRipple;
        private NumericUpDown numericEditAttenuation;
        private NumericUpDown numericEditOrder;
        private NumericUpDown numericEditLowerCutoff;
        private NumericUpDown numericEditUpperCutoff;
        private ErrorProvider LowerCutoffErrorProvider;
        private ErrorProvider UpperCuttoffErrorProvider;
        private ErrorProvider RippleErrorProvider;
        #endregion
    }
}
