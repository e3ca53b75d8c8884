/*
 * Lets the user edit a signal definition's units, gain and offset as text in the current culture.
 * The constructor fills the boxes from the definition, and the OK handler parses both numbers
 * before writing anything back.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace BioCapture
{
    /// <summary>
    /// Edits a CustomSignalDefinition's Units, Gain and Offset; the values are written back only on OK.
    /// </summary>
    public partial class CustomSignalDefinitionForm : Form
    {
        private CustomSignalDefinition signalDefinition;

        public CustomSignalDefinitionForm(CustomSignalDefinition signalDefinition)
        {
            InitializeComponent();

            this.signalDefinition = signalDefinition;
            Text = "Signal Properties - " + signalDefinition.Signal.Name;
            unitsTextBox.Text = signalDefinition.Units;
            gainTextBox.Text = signalDefinition.Gain.ToString(CultureInfo.CurrentCulture);
            offsetTextBox.Text = signalDefinition.Offset.ToString(CultureInfo.CurrentCulture);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            double gain, offset;
            // Both numbers must parse before any field is written, so one bad entry leaves the
            // whole definition unchanged; NumberStyles.Float accepts forms such as 1e-3 but no
            // thousands separators.
            if (!double.TryParse(gainTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out gain)
                || !double.TryParse(offsetTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out offset))
            {
                MessageBox.Show("Gain and offset must be numbers.", "Signal Properties", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Returning without setting DialogResult keeps the modal dialog open, because the
                // OK button carries no DialogResult of its own.
                return;
            }

            signalDefinition.Units = unitsTextBox.Text;
            signalDefinition.Gain = gain;
            signalDefinition.Offset = offset;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
