/*
 * Console entry point; Main takes the command-line arguments and returns without doing anything.
 */
using NationalInstruments;
using RaldaRex.SignalProcessing.Filtering;


namespace SignalProcessingLib
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }

}
