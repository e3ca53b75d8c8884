using RaldaRex.Devices.Common;
using RaldaRex.Devices.BioRadio.Signals;
using System.Xml.Serialization;

namespace RaldaRex.Devices.BioRadio.Configuration
{
    public enum BioPotentialChannelMode
    {
        /// <summary>
        /// Members after Normal are implicit, running 1 to 3.
        /// </summary>
        Normal=0,
        GSR,
        TestSignal,
        RIP
    }

    public enum BioPotentialTermination
    {
        /// <summary>
        /// Signal is connected in a single-ended fashion.
        /// </summary>
        SingleEnded = 0,
        /// <summary>
        /// Signal is connected differentially
        /// </summary>
        Differential = 1,
    }
}
