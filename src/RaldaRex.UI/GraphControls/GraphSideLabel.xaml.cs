/*
 * Shows a text label on a coloured grid, with Text and BackgroundColor passing straight through to
 * the elements declared in the XAML. Once the control is loaded, the window hosting it is switched
 * to software-only rendering.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RaldaRex.UI.GraphControls
{
    /// <summary>
    /// Interaction logic for GraphSideLabel.xaml
    /// </summary>
    public partial class GraphSideLabel : UserControl
    {
        public GraphSideLabel()
        {
            InitializeComponent();

            // The hook runs on Loaded because the control only has a PresentationSource once it
            // sits in a window's visual tree.
            Loaded += (sender, e) =>
                          {
                              var source = PresentationSource.FromVisual(this);
                              var hwndTarget = source.CompositionTarget as System.Windows.Interop.HwndTarget;
                              // RenderMode belongs to the window's HwndTarget, so the setting
                              // affects the whole hosting window.
                              if (hwndTarget != null) hwndTarget.RenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                          };
        }

        public string Text
        {
            get { return LabelText.Text; }
            set { LabelText.Text = value; }
        }

        public Color BackgroundColor
        {
            // Reading assumes Grid1's background is a SolidColorBrush, the type the setter always
            // assigns.
            get { return  ((SolidColorBrush)Grid1.Background).Color; }
            set { Grid1.Background = new SolidColorBrush(value); }
        }
    }
}
