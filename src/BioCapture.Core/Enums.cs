using RaldaRex.SignalProcessing.Filtering;

namespace BioCapture
{
    /// <summary>
    /// An enum for the available notch options.
    /// </summary>
    public enum NotchFilterOption
    {
        /// <summary>
        /// No notch filtering.
        /// </summary>
        None,
        /// <summary>
        /// Notch for 50 Hz mains.
        /// </summary>
        FiftyHz,
        /// <summary>
        /// Notch for 60 Hz mains.
        /// </summary>
        SixtyHz
    }

    public enum SignalPresets
    {
        Custom,
        EEG,
        ECG,
        EMG,
        EOG,
        GSR,
        TEST,
        RIP,
        Coreg_EKG,
        Coreg_EMG,
        Coreg_EOG,
        Coreg_EEG,
        EEGEMG
    }
}
