using NationalInstruments.Analysis.Dsp.SpectralMeasurements;
using NationalInstruments;
using NationalInstruments.Analysis.SpectralMeasurements;
using RaldaRex.SignalProcessing.Filtering;


namespace SignalProcessingLib
{
    /// <summary>
    /// Empty entry point for the library project.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
        }
    }

}
