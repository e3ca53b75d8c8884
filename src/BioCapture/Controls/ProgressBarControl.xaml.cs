using System.Windows.Controls;

namespace BioCapture.Controls
{
    /// <summary>
    /// Progress bar that ExportDialog hosts; Progress sets the bar's value.
    /// </summary>
    public partial class ProgressBarControl : UserControl
    {
        public ProgressBarControl()
        {
            InitializeComponent();
        }

        public int Progress
        {
            get { return (int)theProgressBar.Value; }
            set { theProgressBar.Value = value; }
        }
    }
}
