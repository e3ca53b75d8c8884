/*
 * Describes how one BioRadio signal is scaled and shown: gain and offset for raw values, units,
 * plot colours, a grid flag, a main filter and an optional mains notch filter. Every setter raises
 * PropertyChanged with its property's name so bound views refresh. Colours are kept as HTML
 * strings so XML serialization stores them, and the Color properties convert on access. Neither
 * filter object is serialized; they are built from FilterInfo and NotchOption.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using RaldaRex.Devices.BioRadio;
using RaldaRex.SignalProcessing.Filtering;
using System.ComponentModel;
using System.Drawing;

namespace BioCapture
{
    public class CustomSignalDefinition : ICloneable, INotifyPropertyChanged
    {
        private BioRadioSignal signal;
        public BioRadioSignal Signal
        {
            get { return signal; }
            // Setting Signal also replaces Units with the signal's units, so a Units value set
            // earlier is lost. A null signal throws here.
            set
            {
                signal = value;
                Units = signal.Units;
                OnPropertyChanged("Signal");
            }
        }

        private double gain;
        public double Gain
        {
            get { return gain; }
            set
            {
                gain = value;
                OnPropertyChanged("Gain");
            }
        }

        private double offset;
        public double Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                OnPropertyChanged("Offset");
            }
        }

        private string units;
        public string Units
        {
            get { return units; }
            set
            {
                units = value;
                OnPropertyChanged("Units");
            }
        }

        private string lineColorHtmlString = System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.Black);
        public string LineColorHtmlString
        {
            get { return lineColorHtmlString; }
            set
            {
                lineColorHtmlString = value;
                OnPropertyChanged("LineColorHtmlString");
            }
        }

        private bool gridVisible;
        public bool GridVisible
        {
            get { return gridVisible; }
            set
            {
                gridVisible = value;
                OnPropertyChanged("GridVisible");
            }
        }

        [XmlIgnore]
        public Color PlotLineColor
        {
            // Reads and writes the same string field as LineColorHtmlString, but raises only the
            // PlotLineColor notification.
            get { return ColorTranslator.FromHtml(lineColorHtmlString); }
            set
            {
                lineColorHtmlString = ColorTranslator.ToHtml(value);
                OnPropertyChanged("PlotLineColor");
            }
        }

        private string plotAreaColorHtmlString = ColorTranslator.ToHtml(Color.White);
        public string PlotAreaColorHtmlString
        {
            get { return plotAreaColorHtmlString; }
            set
            {
                plotAreaColorHtmlString = value;
                OnPropertyChanged("PlotAreaColorHtmlString");
            }
        }

        [XmlIgnore]
        public Color PlotAreaColor
        {
            get { return ColorTranslator.FromHtml(plotAreaColorHtmlString); }
            set
            {
                plotAreaColorHtmlString = ColorTranslator.ToHtml(value);
                OnPropertyChanged("PlotAreaColor");
            }
        }

        private FilterDefinition filterInfo;
        public FilterDefinition FilterInfo
        {
            get { return filterInfo; }
            // Builds a new filter at once, discarding any earlier filter state; the value must not
            // be null.
            set
            {
                filterInfo = value;
                filter = filterInfo.GetNewFilter();
                OnPropertyChanged("FilterInfo");
            }
        }

        // We don't want to store the actual IFilter in the parameter xml file,
        // just its type. Thus, xml serialization of the IFilter object is disabled,
        // and instead it is generated from the concrete type of the FilterInfo.
        [XmlIgnore]
        private IFilter filter;
        [XmlIgnore]
        public IFilter Filter
        {
            // Builds the filter on first use when none exists. If GetNewFilter throws, the
            // exception is dropped, null is returned and the next access tries again. With
            // FilterInfo unset it also returns null.
            get
            {
                if (filter == null)
                {
                    try
                    {
                        if (FilterInfo != null)
                        {
                            filter = FilterInfo.GetNewFilter();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                return filter;
            }
        }

        private NotchFilterOption notchOption;
        public  NotchFilterOption NotchOption
        {
            get { return notchOption; }
            set
            {
                // Rebuilds the notch filter only when the option actually changes.
                if (notchOption != value)
                {
                    notchOption = value;
                    CreateNotchFilter();
                }
            }
        }

        private IFilter notchFilter;
        [XmlIgnore]
        public IFilter NotchFilter
        {
            // When the option asks for no notch, CreateNotchFilter leaves the field null, so every
            // access repeats the attempt and returns null.
            get
            {
                if (notchFilter == null)
                {
                    CreateNotchFilter();
                }
                return notchFilter;
            }
        }

        private void CreateNotchFilter()
        {
            double upperCutoff, lowerCutoff;
            notchFilter = null;
            // Any option other than 50 or 60 Hz leaves no notch filter. For 50 Hz the result is an
            // 8th-order Butterworth bandstop from 49.5 to 50.5 at the signal's sample rate, so
            // Signal must be set first.
            switch (NotchOption)
            {
                default:
                    return;
                case NotchFilterOption.FiftyHz:
                    upperCutoff = 50.5;
                    lowerCutoff = 49.5;
                    break;
                case NotchFilterOption.SixtyHz:
                    upperCutoff = 60.5;
                    lowerCutoff = 59.5;
                    break;
            }

            var filterData = new FilterDefinition()
            {
                SamplingRate = Signal.SamplesPerSecond,
                FilterDesign = FilterDesign.Butterworth,
                FilterType = FilterType.Bandstop,
                Order = 8,
                UpperCutoff = upperCutoff,
                LowerCutoff = lowerCutoff
            };

            notchFilter = filterData.GetNewFilter();
        }

        /// <summary>
        /// Leaves Signal null, so ToString and notch creation need Signal assigned before use.
        /// </summary>
        public CustomSignalDefinition()
        {
            // Only needed for serialization
        }

        public CustomSignalDefinition(BioRadioSignal signal)
        {
            Signal = signal;
            Units = signal.Units;
            Gain = 1.0;
            Offset = 0.0;
        }

        public override string ToString()
        {
            return Signal.Name;
        }

        /// <summary>
        /// Linear scaling: with Gain 1000 and Offset 0, a raw 0.002 gives 2.
        /// </summary>
        public double GetScaledValue(double rawValue)
        {
            return (rawValue * Gain) + Offset;
        }

        /// <summary>
        /// Shallow: the copy shares Signal, FilterInfo and both filter objects with the original,
        /// and also its current PropertyChanged subscribers.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
