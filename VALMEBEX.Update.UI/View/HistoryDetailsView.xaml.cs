using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for HistoryDetailsView.xaml
    /// </summary>
    public partial class HistoryDetailsView : UserControl
    {
        public HistoryDetailsView()
        {
            // Loads the XAML; the Close button field is assigned only here.
            InitializeComponent();
        }
    }
}
