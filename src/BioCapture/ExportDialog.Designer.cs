using BioCapture.Controls;
using System.Windows;

namespace BioCapture
{
    partial class ExportDialog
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
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ExportButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ExportFilteredRadioButton = new System.Windows.Forms.RadioButton();
            this.ExportRawRadioButton = new System.Windows.Forms.RadioButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.ExportProgressBar = new BioCapture.Controls.ProgressBarControl();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.TabRadioButton = new System.Windows.Forms.RadioButton();
            this.CommaRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new System.Drawing.Point(268, 181);
            this.ExportButton.Margin = new System.Windows.Forms.Padding(2);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(51, 24);
            this.ExportButton.TabIndex = 2;
            this.ExportButton.Text = "Export to .CSV File...";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.CausesValidation = false;
            this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton.Location = new System.Drawing.Point(195, 181);
            this.CancelButton.Margin = new System.Windows.Forms.Padding(2);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(51, 24);
            this.CancelButton.TabIndex = 3;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "Comma Separated Value files|*.csv|All files|*.*";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ExportFilteredRadioButton);
            this.groupBox1.Controls.Add(this.ExportRawRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(9, 10);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(310, 70);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data Format";
            // 
            // ExportFilteredRadioButton
            // 
            this.ExportFilteredRadioButton.AutoSize = true;
            this.ExportFilteredRadioButton.Checked = true;
            this.ExportFilteredRadioButton.Location = new System.Drawing.Point(152, 31);
            this.ExportFilteredRadioButton.Name = "ExportFilteredRadioButton";
            this.ExportFilteredRadioButton.Size = new System.Drawing.Size(59, 17);
            this.ExportFilteredRadioButton.TabIndex = 1;
            this.ExportFilteredRadioButton.TabStop = true;
            this.ExportFilteredRadioButton.Text = "Filtered";
            this.ExportFilteredRadioButton.UseVisualStyleBackColor = true;
            // 
            // ExportRawRadioButton
            // 
            this.ExportRawRadioButton.AutoSize = true;
            this.ExportRawRadioButton.Location = new System.Drawing.Point(18, 31);
            this.ExportRawRadioButton.Name = "ExportRawRadioButton";
            this.ExportRawRadioButton.Size = new System.Drawing.Size(47, 17);
            this.ExportRawRadioButton.TabIndex = 0;
            this.ExportRawRadioButton.Text = "Raw";
            this.ExportRawRadioButton.UseVisualStyleBackColor = true;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(11, 181);
            this.elementHost1.Margin = new System.Windows.Forms.Padding(2);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(170, 24);
            this.elementHost1.TabIndex = 8;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.ExportProgressBar;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.TabRadioButton);
            this.groupBox2.Controls.Add(this.CommaRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(11, 94);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(310, 70);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Delimiter";
            // 
            // TabRadioButton
            // 
            this.TabRadioButton.AutoSize = true;
            this.TabRadioButton.Location = new System.Drawing.Point(152, 31);
            this.TabRadioButton.Name = "TabRadioButton";
            this.TabRadioButton.Size = new System.Drawing.Size(44, 17);
            this.TabRadioButton.TabIndex = 1;
            this.TabRadioButton.Text = "Tab";
            this.TabRadioButton.UseVisualStyleBackColor = true;
            // 
            // CommaRadioButton
            // 
            this.CommaRadioButton.AutoSize = true;
            this.CommaRadioButton.Checked = true;
            this.CommaRadioButton.Location = new System.Drawing.Point(18, 31);
            this.CommaRadioButton.Name = "CommaRadioButton";
            this.CommaRadioButton.Size = new System.Drawing.Size(60, 17);
            this.CommaRadioButton.TabIndex = 0;
            this.CommaRadioButton.TabStop = true;
            this.CommaRadioButton.Text = "Comma";
            this.CommaRadioButton.UseVisualStyleBackColor = true;
            // 
            // ExportDialog
            // 
            this.AcceptButton = this.ExportButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 216);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.ExportButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportDialog";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Text = "Export to CSV";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button ExportButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private ProgressBarControl ExportProgressBar;
        private System.Windows.Forms.RadioButton ExportFilteredRadioButton;
        private System.Windows.Forms.RadioButton ExportRawRadioButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton TabRadioButton;
        private System.Windows.Forms.RadioButton CommaRadioButton;
    }
}
