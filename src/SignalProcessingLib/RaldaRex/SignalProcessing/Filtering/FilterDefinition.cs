/*
 * Holds the settings that describe one digital filter and turns them into a working filter object
 * from the National Instruments DSP library. GetNewFilter reads the design and the type together
 * to pick one library filter class, builds it from the current settings, and wraps it in a
 * FilterWrapper behind the local IFilter interface. Each call builds a fresh filter, so changing
 * settings later leaves filters already handed out unchanged. When either the design or the type
 * is None, the wrapper holds no filter and passes data through untouched. FilterDesignList and
 * FilterTypeList offer name-to-value maps of the two enums, and Clone copies a whole definition.
 */
using System.Collections.Generic;

using NationalInstruments.Analysis.Dsp.Filters;
using System;
using System.Xml.Serialization;

namespace RaldaRex.SignalProcessing.Filtering
{
    /// <summary>
    /// Picks the filter family; None makes GetNewFilter return a pass-through wrapper whatever the
    /// type.
    /// </summary>
    public enum FilterDesign
    {
        None,
        Elliptic,
        Bessel,
        Butterworth,
        Chebyshev,
        InverseChebyshev
    }

    /// <summary>
    /// Picks the response shape; None gives a pass-through, and only Bandpass and Bandstop read the
    /// upper cutoff.
    /// </summary>
    public enum FilterType
    {
        None,
        Lowpass,
        Highpass,
        Bandpass,
        Bandstop
    }

    /// <summary>
    /// Stored with the settings and copied by Clone, but GetNewFilter never reads it.
    /// </summary>
    public enum FFTDisplayMode
    {
        Linear,
        Logarithmic,
    }

    /// <summary>
    /// Local filter contract, so callers work with FilterWrapper rather than the library's own
    /// interface.
    /// </summary>
    public interface IFilter
    {
        double[] FilterData(double[] data);
        void Reset();
    }

    /// <summary>
    /// Mutable bag of filter settings; only GetNewFilter reads them, and it reads the fields
    /// directly at call time.
    /// </summary>
    public class FilterDefinition : ICloneable
    {
        FilterDesign _FilterDesign;
        public FilterDesign FilterDesign { get { return _FilterDesign; } set { _FilterDesign = value; } }

        FilterType _FilterType;
        public FilterType FilterType { get { return _FilterType; } set { _FilterType = value; } }

        FFTDisplayMode _FFTDisplayMode;
        public FFTDisplayMode FFTDisplayMode { get { return _FFTDisplayMode; } set { _FFTDisplayMode = value; } }

        /// <summary>
        /// Default order 2; passed unchanged to every library constructor.
        /// </summary>
        int _Order = 2;
        public int Order { get { return _Order; } set { _Order = value; } }

        /// <summary>
        /// Default rate 128; the cutoffs are given to the library together with this rate.
        /// </summary>
        double _SamplingRate = 128;
        public double SamplingRate { get { return _SamplingRate; } set { _SamplingRate = value; } }

        /// <summary>
        /// The only cutoff used by Lowpass and Highpass; the lower band edge for Bandpass and
        /// Bandstop.
        /// </summary>
        double _LowerCutoff;
        public double LowerCutoff { get { return _LowerCutoff; } set { _LowerCutoff = value; } }

        /// <summary>
        /// Read only for Bandpass and Bandstop; ignored for Lowpass and Highpass.
        /// </summary>
        double _UpperCutoff;
        public double UpperCutoff { get { return _UpperCutoff; } set { _UpperCutoff = value; } }

        /// <summary>
        /// Default 2; passed only to the Elliptic and Chebyshev filters.
        /// </summary>
        double _Ripple = 2;
        public double Ripple { get { return _Ripple; } set { _Ripple = value; } }

        /// <summary>
        /// Default 60; passed only to the Elliptic and InverseChebyshev filters.
        /// </summary>
        double _Attenuation = 60;
        public double Attenuation { get { return _Attenuation; } set { _Attenuation = value; } }

        /// <summary>
        /// Builds a new map on each call; every key spells its enum member's name, so a chosen key
        /// maps back to the matching value.
        /// </summary>
        public Dictionary<string, FilterDesign> FilterDesignList()
        {
            Dictionary<string, FilterDesign> map = new Dictionary<string, FilterDesign>();
            map.Add("None", FilterDesign.None);
            map.Add("Elliptic", FilterDesign.Elliptic);
            map.Add("Bessel", FilterDesign.Bessel);
            map.Add("Butterworth", FilterDesign.Butterworth);
            map.Add("Chebyshev", FilterDesign.Chebyshev);
            map.Add("InverseChebyshev", FilterDesign.InverseChebyshev);
            return map;
        }

        /// <summary>
        /// Same pattern as FilterDesignList, one entry per FilterType member.
        /// </summary>
        public Dictionary<string, FilterType> FilterTypeList()
        {
            Dictionary<string, FilterType> map = new Dictionary<string, FilterType>();
            map.Add("None", FilterType.None);
            map.Add("Lowpass", FilterType.Lowpass);
            map.Add("Highpass", FilterType.Highpass);
            map.Add("Bandpass", FilterType.Bandpass);
            map.Add("Bandstop", FilterType.Bandstop);
            return map;
        }

        /// <summary>
        /// Example: Butterworth, Bandpass, order 2, rate 128, cutoffs 1 and 10 builds
        /// ButterworthBandpassFilter(2, 128, 1, 10), with Ripple and Attenuation ignored.
        /// </summary>
        public IFilter GetNewFilter()
        {
            // Stays null unless both design and type name a real filter; a null here becomes a
            // pass-through below.
            NationalInstruments.Analysis.Dsp.Filters.IFilter filter = null;

            switch (_FilterDesign)
            {
                // No design means no filter for any type, so every inner case leaves filter null.
                case FilterDesign.None:
                    switch (_FilterType)
                    {                        
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            break;
                        case FilterType.Highpass:
                            break;
                        case FilterType.Bandpass:
                            break;
                        case FilterType.Bandstop:
                            break;
                    }
                    break;
                case FilterDesign.Elliptic:
                    switch (_FilterType)
                    {
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            // Elliptic is the only family given both Ripple and Attenuation.
                            EllipticLowpassFilter elpf = new EllipticLowpassFilter(_Order, _SamplingRate, _LowerCutoff, _Ripple, _Attenuation);
                            filter = elpf;
                            break;
                        case FilterType.Highpass:
                            EllipticHighpassFilter ehpf = new EllipticHighpassFilter(_Order, _SamplingRate, _LowerCutoff, _Ripple, _Attenuation);
                            filter = ehpf;
                            break;
                        case FilterType.Bandpass:
                            EllipticBandpassFilter ebpf = new EllipticBandpassFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Ripple, _Attenuation);
                            filter = ebpf;
                            break;
                        case FilterType.Bandstop:
                            EllipticBandstopFilter ebsf = new EllipticBandstopFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Ripple, _Attenuation);
                            filter = ebsf;
                            break;
                    }
                    break;
                case FilterDesign.Bessel:
                    switch (_FilterType)
                    {                        
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            // Bessel takes only order, rate and cutoffs.
                            BesselLowpassFilter blpf = new BesselLowpassFilter(_Order, _SamplingRate, _LowerCutoff);
                            filter = blpf;
                            break;
                        case FilterType.Highpass:
                            BesselHighpassFilter bhpf = new BesselHighpassFilter(_Order, _SamplingRate, _LowerCutoff);
                            filter = bhpf;
                            break;
                        case FilterType.Bandpass:
                            BesselBandpassFilter bbpf = new BesselBandpassFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff);
                            filter = bbpf;
                            break;
                        case FilterType.Bandstop:
                            BesselBandstopFilter bbsf = new BesselBandstopFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff);
                            filter = bbsf;
                            break;
                    }
                    break;
                case FilterDesign.Butterworth:
                    switch (_FilterType)
                    {
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            ButterworthLowpassFilter butlpf = new ButterworthLowpassFilter(_Order, _SamplingRate, _LowerCutoff);
                            filter = butlpf;
                            break;
                        case FilterType.Highpass:
                            ButterworthHighpassFilter buthpf = new ButterworthHighpassFilter(_Order, _SamplingRate, _LowerCutoff);
                            filter = buthpf;
                            break;
                        case FilterType.Bandpass:
                            ButterworthBandpassFilter butbpf = new ButterworthBandpassFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff);
                            filter = butbpf;
                            break;
                        case FilterType.Bandstop:
                            ButterworthBandstopFilter butbsf = new ButterworthBandstopFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff);
                            filter = butbsf;
                            break;
                    }
                    break;
                case FilterDesign.Chebyshev:
                    switch (_FilterType)
                    {
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            // Chebyshev adds Ripple but not Attenuation.
                            ChebyshevLowpassFilter cheblpf = new ChebyshevLowpassFilter(_Order, _SamplingRate, _LowerCutoff, _Ripple);
                            filter = cheblpf;
                            break;
                        case FilterType.Highpass:
                            ChebyshevHighpassFilter chebhpf = new ChebyshevHighpassFilter(_Order, _SamplingRate, _LowerCutoff, _Ripple);
                            filter = chebhpf;
                            break;
                        case FilterType.Bandpass:
                            ChebyshevBandpassFilter chebbpf = new ChebyshevBandpassFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Ripple);
                            filter = chebbpf;
                            break;
                        case FilterType.Bandstop:
                            ChebyshevBandstopFilter chebbsf = new ChebyshevBandstopFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Ripple);
                            filter = chebbsf;
                            break;
                    }
                    break;
                case FilterDesign.InverseChebyshev:
                    switch (_FilterType)
                    {
                        case FilterType.None:
                            break;
                        case FilterType.Lowpass:
                            // InverseChebyshev adds Attenuation but not Ripple.
                            InverseChebyshevLowpassFilter invlpf = new InverseChebyshevLowpassFilter(_Order, _SamplingRate, _LowerCutoff, _Attenuation);
                            filter = invlpf;
                            break;
                        case FilterType.Highpass:
                            InverseChebyshevHighpassFilter invhpf = new InverseChebyshevHighpassFilter(_Order, _SamplingRate, _LowerCutoff, _Attenuation);
                            filter = invhpf;
                            break;
                        case FilterType.Bandpass:
                            InverseChebyshevBandpassFilter invbpf = new InverseChebyshevBandpassFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Attenuation);
                            filter = invbpf;
                            break;
                        case FilterType.Bandstop:
                            InverseChebyshevBandstopFilter invbsf = new InverseChebyshevBandstopFilter(_Order, _SamplingRate, _LowerCutoff, _UpperCutoff, _Attenuation);
                            filter = invbsf;
                            break;
                    }
                    break;
            }

            // Always returns a non-null wrapper, even when filter is still null, so callers need
            // no null check.
            return new FilterWrapper(filter);
        }

        /// <summary>
        /// Shallow copy; every field is an enum or a number, so the clone can be edited without
        /// affecting the original.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Adapts a library filter, or null for no filtering, to the local IFilter.
    /// </summary>
    public class FilterWrapper : IFilter
    {
        NationalInstruments.Analysis.Dsp.Filters.IFilter _filter;

        /// <summary>
        /// Returns the data unchanged when no inner filter was built.
        /// </summary>
        public double[] FilterData(double[] data)
        {
            // In the pass-through case the caller gets back the same array it passed in, not a
            // copy.
            return _filter == null ? data : _filter.FilterData(data);
        }

        public void Reset()
        {
            // Does nothing when there is no inner filter.
            if (_filter != null)
                _filter.Reset();
        }

        /// <summary>
        /// Accepts null, which is what GetNewFilter passes when no filter was chosen.
        /// </summary>
        public FilterWrapper(NationalInstruments.Analysis.Dsp.Filters.IFilter filter)
        {
            _filter = filter;
        }
    }
}
