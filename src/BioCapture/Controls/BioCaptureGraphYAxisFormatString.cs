/*
 * Y-axis values above 10E6 (ten million) are shown in scientific notation with four decimals; all
 * other values use the base formatting.
 */
using NationalInstruments.UI;

namespace BioCapture.Controls
{
    class BioCaptureGraphYAxisFormatString : FormatString
    {

        public BioCaptureGraphYAxisFormatString()
            : base() { }

        public override string  FormatDouble(double value)
        {
            if (value > 10E6)
            {
                return value.ToString("e4");
            }
            else
            {
                return base.FormatDouble(value);
            }
        }
    }
}
