/*
 * Wraps slider1 in a WPF control that is driven by two TimeSpans. The recording's total length
 * sets the slider maximum in seconds, and the visible window length sets the tick spacing. Both
 * fields hold TimeSpan.MinValue until they are assigned. SliderValueChanged attaches subscribers
 * to key-up, drag-leave and preview mouse-up, so they run when an interaction ends rather than on
 * every value change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BioCapture.Controls
{
    /// <summary>
    /// Interaction logic for GraphTimeSlider.xaml
    /// </summary>
    public partial class GraphTimeSlider : UserControl
    {
        private TimeSpan totalTime = TimeSpan.MinValue;
        private TimeSpan currentViewSpan = TimeSpan.MinValue;

        public GraphTimeSlider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A handler can run once for each of the three routed events, so it should read the
        /// slider's value itself instead of relying on the event arguments. Removing it takes the
        /// same delegate instance.
        /// </summary>
        public event RoutedEventHandler SliderValueChanged
        {
            add
            {
                AddHandler(KeyUpEvent, value);
                AddHandler(DragLeaveEvent, value);
                AddHandler(PreviewMouseUpEvent, value);
            }
            remove
            {
                RemoveHandler(KeyUpEvent, value);
                RemoveHandler(DragLeaveEvent, value);
                RemoveHandler(PreviewMouseUpEvent, value);
            }
        }


        public TimeSpan TotalTime
        {
            get { return totalTime; }
            set
            {
                totalTime = value;
                // For example, a two-minute recording gives a maximum of 120.
                slider1.Maximum = value.TotalSeconds;
            }
        }


        public TimeSpan CurrentViewSpan
        {
            get { return currentViewSpan; }
            set
            {
                currentViewSpan = value;
                // Ticks fall at half the view span, e.g. every 5 seconds for a 10-second view.
                slider1.TickFrequency = currentViewSpan.TotalSeconds / 2;
            }
        }

        public bool ShouldUseRealTime
        {
            set { slider1.ShouldUseRealTime = value; }
        }

        public DateTime ToolTipRecordingStartTime
        {
            set { slider1.RecordingStartTime = value; }
        }
        /// <summary>
        /// Chains to the parameterless constructor, so slider1 exists before the setters use it.
        /// </summary>
        public GraphTimeSlider(TimeSpan totalTime, TimeSpan currentViewTimeSpan)
            : this()
        {
            this.TotalTime = totalTime;
            this.CurrentViewSpan = currentViewTimeSpan;
        }
    }
}
