/*
 * Tests the filter library by passing pure sine tones through filters built from a
 * FilterDefinition and measuring output RMS once the start-up transient is skipped. A unit sine
 * has RMS 1/√2 ≈ 0.707, so a passed tone lands near that value and a stopped one near zero. Tone
 * takes a start index so that consecutive blocks continue one sine without a phase jump.
 */
using System;
using System.Linq;
using RaldaRex.SignalProcessing.Filtering;
using Xunit;

namespace BioCapture.Tests
{
    public class FilterTests
    {
        static double[] Tone(double frequency, double rate, int start, int count)
        {
            return Enumerable.Range(start, count).Select(n => Math.Sin(2 * Math.PI * frequency * n / rate)).ToArray();
        }

        static double Rms(double[] data, int skip)
        {
            // skip drops the leading samples where the filter is still settling.
            return Math.Sqrt(data.Skip(skip).Average(x => x * x));
        }

        [Theory]
        [InlineData(FilterDesign.Butterworth)]
        [InlineData(FilterDesign.Bessel)]
        [InlineData(FilterDesign.Chebyshev)]
        [InlineData(FilterDesign.InverseChebyshev)]
        [InlineData(FilterDesign.Elliptic)]
        public void EachDesignAsLowpassKeepsPassBandAndCutsStopBand(FilterDesign design)
        {
            var definition = new FilterDefinition { FilterDesign = design, FilterType = FilterType.Lowpass, Order = 6, SamplingRate = 1000, LowerCutoff = 50, Ripple = 1, Attenuation = 60 };

            // 5 Hz is far below the 50 Hz cutoff and 300 Hz far above it; the first 1000 of 4000
            // samples are ignored, and the 0.5 to 0.8 pass range around 0.707 leaves room for
            // ripple in the designs that have it.
            double passed = Rms(definition.GetNewFilter().FilterData(Tone(5, 1000, 0, 4000)), 1000);
            double stopped = Rms(definition.GetNewFilter().FilterData(Tone(300, 1000, 0, 4000)), 1000);

            Assert.InRange(passed, 0.5, 0.8);
            Assert.True(stopped < 0.02, design + " lets " + stopped + " of the stop band through");
        }

        [Fact]
        public void TypeNoneBuildsAFilterThatPassesTheDataThrough()
        {
            var definition = new FilterDefinition { FilterDesign = FilterDesign.Butterworth, FilterType = FilterType.None, Order = 6, SamplingRate = 1000, LowerCutoff = 50 };
            double[] data = Tone(300, 1000, 0, 100);

            // Type None must return the input unchanged, value for value.
            Assert.Equal(data, definition.GetNewFilter().FilterData(data));
        }

        [Fact]
        public void NotchBandstopRemoves50HzAcrossCallsAndPasses10Hz()
        {
            // The notch CustomSignalDefinition builds: Butterworth bandstop, order 8, 49.5-50.5 Hz.
            var definition = new FilterDefinition { FilterDesign = FilterDesign.Butterworth, FilterType = FilterType.Bandstop, Order = 8, SamplingRate = 250, LowerCutoff = 49.5, UpperCutoff = 50.5 };
            IFilter notch = definition.GetNewFilter();
            // A second filter from the same definition carries the 10 Hz tone, so its state never
            // mixes with the 50 Hz run.
            IFilter reference = definition.GetNewFilter();

            var output = new System.Collections.Generic.List<double>();
            var tenHzOut = new System.Collections.Generic.List<double>();
            for (int block = 0; block < 60; block++)
            {
                // Each call gets the next 100 samples of one continuous tone, so the filter must
                // keep its state between calls; 60 blocks give 6000 samples, of which the last
                // 3000 are measured.
                output.AddRange(notch.FilterData(Tone(50, 250, block * 100, 100)));
                tenHzOut.AddRange(reference.FilterData(Tone(10, 250, block * 100, 100)));
            }

            // A narrow order-8 band at this rate is checked for numerical blow-up: any NaN or
            // infinity fails.
            Assert.All(output.Concat(tenHzOut), x => Assert.False(double.IsNaN(x) || double.IsInfinity(x)));
            Assert.True(Rms(output.ToArray(), 3000) < 0.01);
            Assert.InRange(Rms(tenHzOut.ToArray(), 3000), 0.69, 0.72);
        }
    }
}
