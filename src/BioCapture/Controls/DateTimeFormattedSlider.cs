/*
 * A WPF slider that shows its value, read as seconds, as a clock time in its auto tooltip while
 * the thumb is dragged. On drag start and on each drag step, the base handler runs first and its
 * tooltip text is then overwritten. ShouldUseRealTime chooses between an offset from
 * RecordingStartTime and a time counted from zero.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BioCapture.Controls
{
    public class DateTimeFormattedSlider : Slider
    {
        private ToolTip _autoToolTip;

        public bool ShouldUseRealTime
        {
            get
            {
                return shouldUseRealTime;
            }
            set
            {
                shouldUseRealTime = value;
            }
        }

        public DateTime RecordingStartTime
        {
            get
            {
                return recordingStartTime;
            }
            set
            {
                recordingStartTime = value;
            }
        }

        protected override void OnThumbDragStarted(DragStartedEventArgs e)
        {
            base.OnThumbDragStarted(e);
            // Workaround for format issue when dragging outside of slider
            FormatAutoToolTipContent();
        }

        protected override void OnThumbDragDelta(DragDeltaEventArgs e)
        {
            base.OnThumbDragDelta(e);
            // Codeplex issue: http://wpftoolkit.codeplex.com/workitem/18074
            FormatAutoToolTipContent();
        }

        private void FormatAutoToolTipContent()
        {
            if (shouldUseRealTime)
            {
                // Example: Value 2.5 with a start of 10:00:00 adds 25,000,000 ticks and shows
                // 10:00:02.5.
                AutoToolTip.Content = recordingStartTime.AddTicks((long)(Value * TimeSpan.TicksPerSecond)).ToString("HH:mm:ss.FF");
            }
            else
            {
                // Value is treated as seconds counted from tick zero, so HH wraps after 24 hours.
                AutoToolTip.Content = new DateTime((long)(Value * TimeSpan.TicksPerSecond)).ToString("HH:mm:ss.FF");
            }
        }

        private ToolTip AutoToolTip
        {
            get
            {
                if (_autoToolTip == null)
                {
                    // The base Slider keeps its tooltip in a private field, which is read here.
                    FieldInfo autoToolTipFieldInfo = typeof(Slider).GetField("_autoToolTip", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The result is cached only when the field holds a ToolTip, so the lookup
                    // repeats until one exists.
                    _autoToolTip = autoToolTipFieldInfo.GetValue(this) as ToolTip;
                }

                return _autoToolTip;
            }
        }

        private DateTime recordingStartTime = new DateTime(0);
        private bool shouldUseRealTime;
    }
}
