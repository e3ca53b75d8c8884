// Stand-in for the vendor's analysis library (NationalInstruments.Analysis.Dsp.Filters): the IIR
// filter classes that FilterDefinition builds. Each one takes its design from NWaves and runs it
// as second-order sections in double precision, keeping its state between FilterData calls until
// Reset, as a stream filter does.
using System;
using System.Linq;
using System.Numerics;
using NWaves.Filters.Base;
using NWaves.Filters.Fda;

namespace NationalInstruments.Analysis.Dsp.Filters
{
    public interface IFilter
    {
        double[] FilterData(double[] data);
        void Reset();
    }

    /// <summary>
    /// A cascade of biquads (transposed direct form II) made from an NWaves design.
    /// </summary>
    public abstract class SectionFilter : IFilter
    {
        readonly double[][] _b, _a, _z;

        protected SectionFilter(TransferFunction design)
        {
            TransferFunction[] sections = DesignFilter.TfToSos(design);
            _b = new double[sections.Length][];
            _a = new double[sections.Length][];
            _z = new double[sections.Length][];
            for (int s = 0; s < sections.Length; s++)
            {
                _b[s] = Pad(sections[s].Numerator, sections[s].Denominator[0]);
                _a[s] = Pad(sections[s].Denominator, sections[s].Denominator[0]);
                _z[s] = new double[2];
            }
        }

        static double[] Pad(double[] coefficients, double a0)
        {
            double[] padded = new double[3];
            for (int i = 0; i < coefficients.Length && i < 3; i++)
                padded[i] = coefficients[i] / a0;
            return padded;
        }

        public double[] FilterData(double[] data)
        {
            double[] output = new double[data.Length];
            for (int n = 0; n < data.Length; n++)
            {
                double x = data[n];
                for (int s = 0; s < _b.Length; s++)
                {
                    double[] b = _b[s], a = _a[s], z = _z[s];
                    double y = b[0] * x + z[0];
                    z[0] = b[1] * x - a[1] * y + z[1];
                    z[1] = b[2] * x - a[2] * y;
                    x = y;
                }
                output[n] = x;
            }
            return output;
        }

        public void Reset()
        {
            foreach (double[] z in _z)
                Array.Clear(z, 0, z.Length);
        }
    }

    public class ButterworthLowpassFilter : SectionFilter
    {
        public ButterworthLowpassFilter(int order, double samplingRate, double cutoff)
            : base(new NWaves.Filters.Butterworth.LowPassFilter(cutoff / samplingRate, order).Tf) { }
    }

    public class ButterworthHighpassFilter : SectionFilter
    {
        public ButterworthHighpassFilter(int order, double samplingRate, double cutoff)
            : base(new NWaves.Filters.Butterworth.HighPassFilter(cutoff / samplingRate, order).Tf) { }
    }

    public class ButterworthBandpassFilter : SectionFilter
    {
        public ButterworthBandpassFilter(int order, double samplingRate, double lowCutoff, double highCutoff)
            : base(new NWaves.Filters.Butterworth.BandPassFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order).Tf) { }
    }

    public class ButterworthBandstopFilter : SectionFilter
    {
        public ButterworthBandstopFilter(int order, double samplingRate, double lowCutoff, double highCutoff)
            : base(new NWaves.Filters.Butterworth.BandStopFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order).Tf) { }
    }

    public class BesselLowpassFilter : SectionFilter
    {
        public BesselLowpassFilter(int order, double samplingRate, double cutoff)
            : base(new NWaves.Filters.Bessel.LowPassFilter(cutoff / samplingRate, order).Tf) { }
    }

    public class BesselHighpassFilter : SectionFilter
    {
        public BesselHighpassFilter(int order, double samplingRate, double cutoff)
            : base(new NWaves.Filters.Bessel.HighPassFilter(cutoff / samplingRate, order).Tf) { }
    }

    public class BesselBandpassFilter : SectionFilter
    {
        public BesselBandpassFilter(int order, double samplingRate, double lowCutoff, double highCutoff)
            : base(new NWaves.Filters.Bessel.BandPassFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order).Tf) { }
    }

    public class BesselBandstopFilter : SectionFilter
    {
        public BesselBandstopFilter(int order, double samplingRate, double lowCutoff, double highCutoff)
            : base(new NWaves.Filters.Bessel.BandStopFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order).Tf) { }
    }

    /// <summary>Chebyshev (type I): ripple is the pass band ripple in dB.</summary>
    public class ChebyshevLowpassFilter : SectionFilter
    {
        public ChebyshevLowpassFilter(int order, double samplingRate, double cutoff, double ripple)
            : base(new NWaves.Filters.ChebyshevI.LowPassFilter(cutoff / samplingRate, order, ripple).Tf) { }
    }

    public class ChebyshevHighpassFilter : SectionFilter
    {
        public ChebyshevHighpassFilter(int order, double samplingRate, double cutoff, double ripple)
            : base(new NWaves.Filters.ChebyshevI.HighPassFilter(cutoff / samplingRate, order, ripple).Tf) { }
    }

    public class ChebyshevBandpassFilter : SectionFilter
    {
        public ChebyshevBandpassFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double ripple)
            : base(new NWaves.Filters.ChebyshevI.BandPassFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order, ripple).Tf) { }
    }

    public class ChebyshevBandstopFilter : SectionFilter
    {
        public ChebyshevBandstopFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double ripple)
            : base(new NWaves.Filters.ChebyshevI.BandStopFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order, ripple).Tf) { }
    }

    /// <summary>
    /// Analog prototype of the inverse Chebyshev (type II) design, stop band edge at 1 rad/s with
    /// the given attenuation in dB. NWaves transforms it; its own type II prototype puts the poles
    /// on the imaginary axis.
    /// </summary>
    static class InverseChebyshev
    {
        static double Angle(int k, int order) { return (2 * k + 1) * Math.PI / (2 * order); }

        public static Complex[] Poles(int order, double attenuation)
        {
            double epsilon = 1 / Math.Sqrt(Math.Pow(10, attenuation / 10) - 1);
            double mu = Math.Log(1 / epsilon + Math.Sqrt(1 / (epsilon * epsilon) + 1)) / order;
            return Enumerable.Range(0, order)
                .Select(k => 1 / new Complex(-Math.Sinh(mu) * Math.Sin(Angle(k, order)), Math.Cosh(mu) * Math.Cos(Angle(k, order))))
                .ToArray();
        }

        public static Complex[] Zeros(int order)
        {
            return Enumerable.Range(0, order)
                .Where(k => 2 * k + 1 != order)
                .Select(k => new Complex(0, 1 / Math.Cos(Angle(k, order))))
                .ToArray();
        }
    }

    /// <summary>Inverse Chebyshev (type II): attenuation is the stop band attenuation in dB, reached at the cutoff.</summary>
    public class InverseChebyshevLowpassFilter : SectionFilter
    {
        public InverseChebyshevLowpassFilter(int order, double samplingRate, double cutoff, double attenuation)
            : base(DesignFilter.IirLpTf(cutoff / samplingRate, InverseChebyshev.Poles(order, attenuation), InverseChebyshev.Zeros(order))) { }
    }

    public class InverseChebyshevHighpassFilter : SectionFilter
    {
        public InverseChebyshevHighpassFilter(int order, double samplingRate, double cutoff, double attenuation)
            : base(DesignFilter.IirHpTf(cutoff / samplingRate, InverseChebyshev.Poles(order, attenuation), InverseChebyshev.Zeros(order))) { }
    }

    public class InverseChebyshevBandpassFilter : SectionFilter
    {
        public InverseChebyshevBandpassFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double attenuation)
            : base(DesignFilter.IirBpTf(lowCutoff / samplingRate, highCutoff / samplingRate, InverseChebyshev.Poles(order, attenuation), InverseChebyshev.Zeros(order))) { }
    }

    public class InverseChebyshevBandstopFilter : SectionFilter
    {
        public InverseChebyshevBandstopFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double attenuation)
            : base(DesignFilter.IirBsTf(lowCutoff / samplingRate, highCutoff / samplingRate, InverseChebyshev.Poles(order, attenuation), InverseChebyshev.Zeros(order))) { }
    }

    /// <summary>Elliptic: ripple in the pass band and attenuation in the stop band, both in dB.</summary>
    public class EllipticLowpassFilter : SectionFilter
    {
        public EllipticLowpassFilter(int order, double samplingRate, double cutoff, double ripple, double attenuation)
            : base(new NWaves.Filters.Elliptic.LowPassFilter(cutoff / samplingRate, order, ripple, attenuation).Tf) { }
    }

    public class EllipticHighpassFilter : SectionFilter
    {
        public EllipticHighpassFilter(int order, double samplingRate, double cutoff, double ripple, double attenuation)
            : base(new NWaves.Filters.Elliptic.HighPassFilter(cutoff / samplingRate, order, ripple, attenuation).Tf) { }
    }

    public class EllipticBandpassFilter : SectionFilter
    {
        public EllipticBandpassFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double ripple, double attenuation)
            : base(new NWaves.Filters.Elliptic.BandPassFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order, ripple, attenuation).Tf) { }
    }

    public class EllipticBandstopFilter : SectionFilter
    {
        public EllipticBandstopFilter(int order, double samplingRate, double lowCutoff, double highCutoff, double ripple, double attenuation)
            : base(new NWaves.Filters.Elliptic.BandStopFilter(lowCutoff / samplingRate, highCutoff / samplingRate, order, ripple, attenuation).Tf) { }
    }
}
