using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            // Cancel and Close fields stay null until the XAML is loaded here.
            InitializeComponent();
        }
    }
}
