using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View
{
    /// <summary>
    /// Interaction logic for StatusView.xaml
    /// </summary>
    public partial class StatusView : UserControl
    {
        public StatusView()
        {
            // Creates the status action buttons; their fields are null before this.
            InitializeComponent();
        }
    }
}
