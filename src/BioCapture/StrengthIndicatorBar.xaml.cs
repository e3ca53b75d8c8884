/*
 * Puts a WPF strength bar inside Windows Forms tool strips: the tool strip item wraps an
 * ElementHost, which holds the bar. Setting Value clamps it to 0–100 and sizes rectangle1 to the
 * unfilled share of the width. Below 25 it starts an endless black-to-red blink on that
 * rectangle's fill, and it stops the blink once the value is 25 or more.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace BioCapture
{
    internal class StrengthBarHost : System.Windows.Forms.Integration.ElementHost
    {
        private StrengthIndicatorBar strengthBar;
        /// <summary>
        /// The bar is fixed at 100 units wide, and its height is taken from the host during
        /// construction.
        /// </summary>
        public StrengthBarHost()
            : base()
        {
            strengthBar = new StrengthIndicatorBar();
            this.Child = strengthBar;
            strengthBar.Width = 100;
            strengthBar.Height = this.Height;
        }



        protected override System.Drawing.Size DefaultSize
        {
            get
            {
                // A host given no explicit size is 100 by 15 pixels.
                return new System.Drawing.Size(100, 15);
            }
        }
    }

    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.All)]
    public class StrengthBarToolStripItem : ToolStripControlHost
    {
        public StrengthIndicatorBar StrengthBar
        {
            get
            {
                // The cast expects Control to be the StrengthBarHost passed to the base
                // constructor.
                return (this.Control as StrengthBarHost).Child as StrengthIndicatorBar;
            }
        }

        public StrengthBarToolStripItem()
            : base(new StrengthBarHost())
        {

        }
    }
    /// <summary>
    /// Interaction logic for StrengthIndicatorBar.xaml
    /// </summary>
    public partial class StrengthIndicatorBar : System.Windows.Controls.UserControl
    {
        private ColorAnimation warningAnimation;
        private ColorAnimation WarningAnimation
        {
            get
            {
                return warningAnimation;
            }
            set
            {
                warningAnimation = value;
            }
        }
        /// <summary>
        /// Stays true while the warning animation runs, so that repeated low values do not restart
        /// it.
        /// </summary>
        private bool isBlinking = false;
        private double value = 0;
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                if (value > 100.0)
                    this.value = 100.0;
                if (value < 0)
                    this.value = 0;

                // For example, ActualWidth 200 and Value 70 give a width of 200 × 30 / 100 = 60.
                // Before layout ActualWidth is 0, so the width is 0.
                rectangle1.Width = this.ActualWidth * (100 - Value) / 100;
                // This tests the unclamped argument, but clamping never moves a value across 25,
                // so the result is the same.
                if (value < 25)
                {
                    if (!isBlinking)
                    {
                        // A frozen brush cannot be animated, so a modifiable copy replaces it
                        // first.
                        if (rectangle1.Fill.IsFrozen)
                        {
                            rectangle1.Fill = rectangle1.Fill.CloneCurrentValue();
                        }
                        rectangle1.Fill.BeginAnimation(SolidColorBrush.ColorProperty, WarningAnimation);
                        isBlinking = true;
                    }
                }
                else
                {
                    if (rectangle1.Fill.IsFrozen)
                    {
                        rectangle1.Fill = rectangle1.Fill.CloneCurrentValue();
                    }
                    // Passing null removes any running animation from the color property.
                    rectangle1.Fill.BeginAnimation(SolidColorBrush.ColorProperty, null);
                    isBlinking = false;
                }
            }
        }
        public StrengthIndicatorBar()
        {
            InitializeComponent();

            // Each direction takes half a second, and AutoReverse with Forever makes it cycle
            // between black and red without end.
            WarningAnimation = new ColorAnimation(Colors.Black, Colors.Red, new Duration(TimeSpan.Parse("0:0:0.5")));
            WarningAnimation.RepeatBehavior = RepeatBehavior.Forever;
            WarningAnimation.AutoReverse = true;
        }
    }
}
