// Example of the RaldaRex.UI PowerSpectrum control: the power spectrum of a test signal (one second
// of a 10 Hz tone with some noise, sampled at 128 Hz, as the control's "Spectrum Sample Size" box
// shows), computed with NWaves and plotted with PlotXY.
using System;
using System.Linq;
using System.Windows.Forms;
using NWaves.Transforms;
using RaldaRex.UI.GraphControls;

namespace PowerSpectrumExample
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            const int rate = 128, size = rate;
            const double tone = 10;
            var random = new Random(1);
            float[] signal = Enumerable.Range(0, size)
                .Select(n => (float)(Math.Sin(2 * Math.PI * tone * n / rate) + 0.5 * (random.NextDouble() - 0.5)))
                .ToArray();

            var power = new float[size / 2 + 1];
            new RealFft(size).PowerSpectrum(signal, power, true);
            double[] frequencies = Enumerable.Range(0, power.Length).Select(k => (double)k * rate / size).ToArray();

            var spectrum = new PowerSpectrum { Dock = DockStyle.Fill };
            spectrum.scatterGraphMagnitude.PlotXY(frequencies, power.Select(p => (double)p).ToArray());

            var form = new Form { Text = "Power spectrum of a 10 Hz test tone", Width = 800, Height = 450 };
            form.Controls.Add(spectrum);
            Application.Run(form);
        }
    }
}
